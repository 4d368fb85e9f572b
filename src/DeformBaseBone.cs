using UnityEngine;

/// <summary>
/// A face bone moved by the deform sliders: its place is its default position relative to the head
/// plus mOffset (head space), which DeformUI sets from the sliders.
/// </summary>
public abstract class DeformBaseBone : MonoBehaviour
{
    public Transform mHead;
    public Vector3 mOffset;
    public Vector3 mDefaultPositionToHead;

    protected void Awake()
    {
        mDefaultPositionToHead = mHead != null ? mHead.InverseTransformPoint(transform.position) : transform.position;
    }

    public abstract void Calculate();

    protected void CalculatePosition()
    {
        Vector3 local = mDefaultPositionToHead + mOffset;
        transform.position = mHead != null ? mHead.TransformPoint(local) : local;
    }
}
