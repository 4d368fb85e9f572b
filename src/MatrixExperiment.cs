/*
 * Scales the parent along y while scaling the first child by the inverse, then hands the child's
 * lossyScale to Print. The aim is to check whether the combined world scale drifts away from 1
 * after many such pairs. The child needs at least one child transform, or GetChild(0) throws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 实验矩阵叠加问题
public class MatrixExperiment : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(LossyLoop());
    }

    private void Update()
    {

    }

    private Vector3 Mul(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    private void Print(Vector3 vec)
    {
    }

    private void Print(Matrix4x4 mat)
    {
        Debug.Log(mat.ToString());
    }

    private IEnumerator LossyLoop()
    {
        Transform child = transform.GetChild(0);
        // Runs 29 passes, each sweeping the scale from 1.5^0 up toward 1.5^1 and back down in
        // float steps of 0.1, so the end points may not be hit exactly.
        for (int i = 1; i < 30; i++)
        {
            for (float j = 0f; j <= 1f; j += 0.1f)
                SetOnce(transform, child, Mathf.Pow(1.5f, j));
            for (float j = 1f; j >= 0f; j -= 0.1f)
                SetOnce(transform, child, Mathf.Pow(1.5f, j));
        }
        // After one frame, scale 1 resets both parent and child y-scale to 1.
        yield return 0;
        SetOnce(transform, child, 1f);
    }

    /// <summary>
    /// For example, scale 1.5 sets the parent y to 1.5 and the child y to 0.6667, so the ideal
    /// product is 1. The child's x and z are kept, and its position and rotation are zeroed during
    /// the change, then restored.
    /// </summary>
    private void SetOnce(Transform parent, Transform child, float scale)
    {
        Vector3 localCPos = child.localPosition;
        Quaternion localCRot = child.localRotation;
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;
        Vector3 localCScale = child.localScale;

        parent.localScale = new Vector3(1f, 1f * scale, 1f);
        localCScale = new Vector3(localCScale.x, 1f / scale, localCScale.z);

        child.localScale = localCScale;
        child.localPosition = localCPos;
        child.localRotation = localCRot;
        Print(child.lossyScale);
    }
}
