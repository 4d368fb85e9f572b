/*
 * Turns a dragged on-screen knob into values from -1 to 1 and writes them to a UIAxis3D and to up
 * to four sliders bound from the face or body editor. The y angle of YawTransform decides which
 * axis the horizontal drag drives: X near front or back, Z when turned to a side. Pointer down and
 * up bracket each drag with DeformUI start and end calls for the bound sliders, while an
 * EventSlider feeds the fourth value. Update watches for a change of view mode and eases the knob
 * toward the bound sliders' values.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class JoyStickRect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public delegate void JoyStickTouchBegin(Vector2 vec);
    public event JoyStickTouchBegin OnJoyStickTouchBegin;   // 开始触碰

    public delegate void JoyStickTouchMove(Vector2 vec);
    public event JoyStickTouchMove OnJoyStickTouchMove;     // 触碰移动

    public delegate void JoyStickTouchEnd();
    public event JoyStickTouchEnd OnJoyStickTouchEnd;       // 结束触碰

    public static JoyStickRect Instance;
    public Transform YawTransform;
    public UIAxis3D Axis;
    public EventSlider Slider;

    [Range(10f, 500f)]
    public float JoyStickRange = 50f;    // 摇杆触碰的范围

    [Range(0f, 100f)]
    public float JoyStickResetSpeed = 5f;   // 摇杆被松开后的复位速度

    RectTransform selfTransform;
    bool isTouched = false;     // 是否被触碰了
    Vector2 originPosition;     // 原始坐标位置
    Vector2 touchedAxis;        // 触摸位置坐标轴

    /// <summary>
    /// Returns the normalised knob offset: with range 50, an offset of (75, -25) clamps to (50,
    /// -25) and yields (1, -0.5).
    /// </summary>
    public Vector2 TouchedAxis
    {
        get
        {
            Vector2 axis = selfTransform.anchoredPosition - originPosition;
            axis.x = Mathf.Clamp(axis.x, -JoyStickRange, JoyStickRange) / JoyStickRange;
            axis.y = Mathf.Clamp(axis.y, -JoyStickRange, JoyStickRange) / JoyStickRange;
            return axis;
        }
    }

    /// <summary>
    /// Bound by SetFaceSlider or SetBodySlider; any of them may be null, so every use is checked
    /// first.
    /// </summary>
    Slider SliderX;
    Slider SliderY;
    Slider SliderZ;
    Slider SliderW;

    /// <summary>
    /// Fraction of the remaining gap closed each frame while easing.
    /// </summary>
    public float mLerpRate = 0.2f;

    /// <summary>
    /// Last mode seen by Update, true for XY; a change triggers OnXYorZYChanged.
    /// </summary>
    private bool mPreXYorZY = true;

    /// <summary>
    /// Easing state: the current values are where the knob is drawn, and the targets are the bound
    /// sliders' values. The X pair stands for Z in ZY mode.
    /// </summary>
    private bool mXLerping = false;
    private float mCurXValue = 0;
    private float mTargetXValue = 0;

    private bool mYLerping = false;
    private float mCurYValue = 0;
    private float mTargetYValue = 0;

    void Awake()
    {
        Instance = this;
        selfTransform = GetComponent<RectTransform>();
        originPosition = selfTransform.anchoredPosition;
    }

    void Start()
    {
        // The side slider mirrors into SliderW, and its press and release are reported to DeformUI
        // as a drag of SliderW.
        Slider.onValueChanged.AddListener(OnWValueChange);
        Slider.onPointerDown = OnSliderPointDown;
        Slider.onPointerUp = OnSliderPointUp;
    }

    void OnWValueChange(float v)
    {
        if(SliderW)
        {
            SliderW.value = v;
        }
    }

    public void OnSliderPointDown(PointerEventData eventData)
    {
        if (SliderW)
        {
            DeformUI.Instance.OnItemStartDrag(SliderW);
        }
    }

    public void OnSliderPointUp(PointerEventData eventData)
    {
        if (SliderW)
        {
            DeformUI.Instance.OnItemEndDrag(SliderW);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isTouched = true;   // 表示当前摇杆被触碰了


        if (OnJoyStickTouchBegin != null)
        {
            OnJoyStickTouchBegin(TouchedAxis);
        }

        // 对识别点进行赋值
        if (SliderX)
        {
            DeformUI.Instance.OnItemStartDrag(SliderX);
        }
        if (SliderY)
        {
            DeformUI.Instance.OnItemStartDrag(SliderY);
        }
        if (SliderZ)
        {
            DeformUI.Instance.OnItemStartDrag(SliderZ);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isTouched = false;  // 设置为未被触碰

        // Records the final values as the easing start, so a later view change eases from where
        // the drag left off. The X slot takes SliderX in XY mode and SliderZ in ZY mode.
        if(SliderX)
        {
            DeformUI.Instance.OnItemEndDrag(SliderX);
            if(IsXYorZY())
            {
                mCurXValue = SliderX.value;
            }
        }
        if (SliderY)
        {
            DeformUI.Instance.OnItemEndDrag(SliderY);
            mCurYValue = SliderY.value;
        }
        if(SliderZ)
        {
            DeformUI.Instance.OnItemEndDrag(SliderZ);
            if (!IsXYorZY())
            {
                mCurXValue = SliderZ.value;
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // GetJoyStickAxis also moves the knob under the pointer, so touchedAxis comes back already
        // clamped per component.
        touchedAxis = GetJoyStickAxis(eventData);

        if (OnJoyStickTouchMove != null)
        {
            OnJoyStickTouchMove(TouchedAxis);
        }

        //由于慢反射正负刚好相反，所以将xz的滑动参数交换
        float horizontal = Mathf.Clamp(touchedAxis.x, -JoyStickRange, JoyStickRange) / JoyStickRange;
        float vertical = Mathf.Clamp(touchedAxis.y, -JoyStickRange, JoyStickRange) / JoyStickRange;
        // Between 45 and 135 degrees, or 225 and 315, the horizontal drag drives Z; otherwise it
        // drives X, and vertical always drives Y. With range 50, yaw 90 and an offset of (25, 50),
        // Z gets 0.5 and Y gets 1.
        float xzRange = YawTransform.eulerAngles.y;
        xzRange = xzRange % 360;
        if ((xzRange >= 45 && xzRange < 135) || (xzRange >= 225 && xzRange < 315))
        {
            Axis.SetValueZ(horizontal);
            Axis.SetValueY(vertical);
            if (SliderZ)
            {
                SliderZ.value = horizontal;
            }
            if (SliderY)
            {
                SliderY.value = vertical;
            }
        }
        else if ((xzRange >= 0 && xzRange < 45) || (xzRange >= 135 && xzRange < 225) || (xzRange >= 315 && xzRange < 360))
        {
            Axis.SetValueX(horizontal);
            Axis.SetValueY(vertical);
            if (SliderX)
            {
                SliderX.value = horizontal;
            }
            if (SliderY)
            {
                SliderY.value = vertical;
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

    }

    public void OnPointerExit(PointerEventData eventData)
    {

    }

    /// <summary>
    /// Clears all four slots, then assigns each slider by the first of _x, _y, _z, _w found in its
    /// name. A later match for the same slot replaces an earlier one, and unmatched sliders are
    /// ignored.
    /// </summary>
    public void SetFaceSlider(List<Slider> sliders)
    {
        SliderX = SliderY = SliderZ = SliderW = null;
        foreach (var slider in sliders)
        {
            if (slider.name.Contains("_x"))
            {
                SliderX = slider;
            }
            else if (slider.name.Contains("_y"))
            {
                SliderY = slider;
            }
            else if (slider.name.Contains("_z"))
            {
                SliderZ = slider;
            }
            else if (slider.name.Contains("_w"))
            {
                SliderW = slider;
            }
        }
        UpdateUI();
    }

    /// <summary>
    /// A body slider whose name ends in two axes (_xy, _yz, _xz) fills both the X and Z slots, and
    /// a single-axis one fills Y. SliderW keeps whatever was bound before.
    /// </summary>
    public void SetBodySlider(List<Slider> sliders)
    {
        SliderX = SliderY = SliderZ = null;
        foreach (var slider in sliders)
        {
            if (slider.name.EndsWith("_xy"))
            {
                SliderX = SliderZ = slider;
            }
            if (slider.name.EndsWith("_yz"))
            {
                SliderX = SliderZ = slider;
            }
            if (slider.name.EndsWith("_xz"))
            {
                SliderX = SliderZ = slider;
            }
            if (slider.name.EndsWith("_x"))
            {
                SliderY = slider;
            }
            if (slider.name.EndsWith("_y"))
            {
                SliderY = slider;
            }
            if (slider.name.EndsWith("_z"))
            {
                SliderY = slider;
            }
        }
        UpdateUI();
    }

    /// <summary>
    /// Reapplies the current view mode, which sets new easing targets and places the knob, then
    /// copies SliderW into the side slider.
    /// </summary>
    public void UpdateUI()
    {
        float x = 0;
        float y = 0;
        float z = 0;
        float w = 0;

        if (SliderX)
        {
            x = SliderX.value;
        }
        if (SliderY)
        {
            y = SliderY.value;
        }
        if (SliderZ)
        {
            z = SliderZ.value;
        }
        if (SliderW)
        {
            w = SliderW.value;
        }
        //判断xy还是zy
        bool xyoryz = IsXYorZY();
        OnXYorZYChanged(xyoryz);
        SetValueW(w);
    }

    /// <summary>
    /// Places the knob at value times range in the active plane, so x 0.4 and y -1 with range 50
    /// give (20, -50). Axis is written only when setAxisValue is true, which easing leaves off.
    /// </summary>
    void SetValue(bool xyoryz, float x, float y, float z, bool setAxisValue = true)
    {
        if(xyoryz)//xy
        {
            Vector2 pos = Vector2.zero;
            pos.x = x * JoyStickRange;
            pos.y = y * JoyStickRange;
            selfTransform.anchoredPosition = pos;
            if (setAxisValue)
            {
                Axis.SetValueX(x);
                Axis.SetValueY(y);
            }
        }
        else //zy
        {
            Vector2 pos = Vector2.zero;
            pos.x = z * JoyStickRange;
            pos.y = y * JoyStickRange;
            selfTransform.anchoredPosition = pos;
            if (setAxisValue)
            {
                Axis.SetValueZ(z);
                Axis.SetValueY(y);
            }
        }
    }

    //右边滑块dragslider显示同步
    private void SetValueW(float w)
    {
        if (Slider != null)
        {
            Slider.value = w;
        }
    }

    void Update()
    {
        if (isTouched)
        {
            // While the knob is held at or past the range distance, for example at (50, 0) or (40,
            // 30), the move event repeats every frame even without pointer motion.
            if (touchedAxis.magnitude >= JoyStickRange)
            {
                if (OnJoyStickTouchMove != null)
                {
                    OnJoyStickTouchMove(TouchedAxis);
                }
            }
        }
        bool bXyorZY = IsXYorZY();
        if(bXyorZY  != mPreXYorZY)
        {
            mPreXYorZY = bXyorZY;
            OnXYorZYChanged(bXyorZY);
        }
        if(mXLerping || mYLerping)
        {
            //x Lerp
            mCurXValue = Mathf.Lerp(mCurXValue, mTargetXValue, mLerpRate);
            if (Mathf.Abs(mCurXValue - mTargetXValue) < 0.001f)
            {
                mCurXValue = mTargetXValue;
                mXLerping = false;
            }
            SetValue(bXyorZY, mCurXValue, mTargetYValue, mCurXValue, false);
            //y Lerp
            mCurYValue = Mathf.Lerp(mCurYValue, mTargetYValue, mLerpRate);
            if (Mathf.Abs(mCurYValue - mTargetYValue) < 0.001f)
            {
                mCurYValue = mTargetYValue;
                mYLerping = false;
            }
            SetValue(bXyorZY, mCurXValue, mCurYValue, mCurXValue, false);
        }
    }

    Vector2 GetJoyStickAxis(PointerEventData eventData)
    {
        Vector3 globalMousePos;
        // 将当前屏幕触碰点转为局部坐标点
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(selfTransform, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            selfTransform.position = globalMousePos;    // 更新世界坐标点为当前触碰点
        }

        Vector2 axis = selfTransform.anchoredPosition - originPosition; // 获取当前摇杆的坐标
        axis.x = Mathf.Clamp(axis.x, -JoyStickRange, JoyStickRange);    // 对摇杆的可移动范围进行钳制
        axis.y = Mathf.Clamp(axis.y, -JoyStickRange, JoyStickRange);
        // Each component is clamped on its own, so the knob can reach a corner such as (50, 50),
        // farther out than the range.
        selfTransform.anchoredPosition = axis;  // 更新摇杆的坐标

        return axis;
    }

    /// <summary>
    /// Returns true, meaning X is driven, from 0 to 45, 135 to 225 and 315 upward; it returns false
    /// in the two side quarters, such as 90 or 270.
    /// </summary>
    public bool IsXYorZY()
    {
        float xzRange = YawTransform.eulerAngles.y;
        xzRange = xzRange % 360;
        if ((xzRange >= 45 && xzRange < 135) || (xzRange >= 225 && xzRange < 315))
        {
            return false;
        }
        else if ((xzRange >= 0 && xzRange < 45) || (xzRange >= 135 && xzRange < 225) || (xzRange >= 315))
        {
            return true;
        }
        return true;
    }

    /// <summary>
    /// Tells Axis which horizontal axis is live and sets the easing targets from the bound sliders.
    /// The immediate SetValue writes those values to Axis, after which Update moves the knob back
    /// to the last recorded values and eases it toward the targets.
    /// </summary>
    private void OnXYorZYChanged(bool bXyorZY)
    {
        Axis.SetXorZ(bXyorZY);

        mXLerping = true;
        mYLerping = true;
        float x = 0;
        float y = 0;
        float z = 0;
        float w = 0;
        if (SliderX)
        {
            x = SliderX.value;
        }
        if (SliderY)
        {
            y = SliderY.value;
        }
        if (SliderZ)
        {
            z = SliderZ.value;
        }
        if (SliderW)
        {
            w = SliderW.value;
        }
        if(bXyorZY)
        {
            mTargetXValue = x;
        }
        else
        {
            mTargetXValue = z; 
        }
        mTargetYValue = y;
        SetValue(bXyorZY, x, y, z, true);
    }

    /// <summary>
    /// Reads the value back from Axis, not from a slider.
    /// </summary>
    public float GetXValue()
    {
        return Axis.GetValueX();
    }
}
