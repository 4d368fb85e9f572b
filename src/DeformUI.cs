using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Brings slider drags to the deform bones: while a slider is dragged, and when the drag ends, its
/// value goes to the axis of mOffset named by its suffix (_x, _y, _z) on every bone in m_Bones.
/// </summary>
public class DeformUI : MonoBehaviour
{
    public static DeformUI Instance;
    public Camera m_RemajiAfterCamera;
    public List<DeformBaseBone> m_Bones = new List<DeformBaseBone>();

    private List<Slider> m_dragSliders = new List<Slider>();

    private void Awake()
    {
        Instance = this;
    }

    public void OnItemStartDrag(Slider slider)
    {
        if (!m_dragSliders.Contains(slider))
        {
            m_dragSliders.Add(slider);
        }
    }

    public void OnItemEndDrag(Slider slider)
    {
        m_dragSliders.Remove(slider);
        ApplySlider(slider);
    }

    private void Update()
    {
        foreach (var slider in m_dragSliders)
        {
            ApplySlider(slider);
        }
    }

    private void ApplySlider(Slider slider)
    {
        foreach (var bone in m_Bones)
        {
            Vector3 offset = bone.mOffset;
            if (slider.name.EndsWith("_x"))
                offset.x = slider.value;
            else if (slider.name.EndsWith("_y"))
                offset.y = slider.value;
            else if (slider.name.EndsWith("_z"))
                offset.z = slider.value;
            bone.mOffset = offset;
            bone.Calculate();
        }
    }
}
