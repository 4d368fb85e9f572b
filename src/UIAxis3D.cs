using UnityEngine;

/// <summary>
/// Joystick axis gizmo: holds the X/Y/Z values (-1..1) and moves each axis handle by value * mRange.
/// The horizontal handle is X in the XY view and Z in the ZY view.
/// </summary>
public class UIAxis3D : MonoBehaviour
{
    public RectTransform mAxisX;
    public RectTransform mAxisY;
    public RectTransform mAxisZ;
    public float mRange = 50f;

    private float mValueX;
    private float mValueY;
    private float mValueZ;

    public void SetValueX(float value)
    {
        mValueX = value;
        MoveHandle(mAxisX, new Vector2(value * mRange, 0f));
    }

    public void SetValueY(float value)
    {
        mValueY = value;
        MoveHandle(mAxisY, new Vector2(0f, value * mRange));
    }

    public void SetValueZ(float value)
    {
        mValueZ = value;
        MoveHandle(mAxisZ, new Vector2(value * mRange, 0f));
    }

    public float GetValueX()
    {
        return mValueX;
    }

    /// <summary>
    /// xy true shows the X handle, false the Z handle.
    /// </summary>
    public void SetXorZ(bool xy)
    {
        if (mAxisX != null) mAxisX.gameObject.SetActive(xy);
        if (mAxisZ != null) mAxisZ.gameObject.SetActive(!xy);
    }

    private void MoveHandle(RectTransform handle, Vector2 pos)
    {
        if (handle != null)
        {
            handle.anchoredPosition = pos;
        }
    }
}
