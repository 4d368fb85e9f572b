/*
 * Sets skin and makeup shader parameters on the main plane's material, captures that plane through
 * a RenderTextureSaver, and hands the result to ModelDataManager as the model's _MainTex. Skin
 * sliders under mSkinSliderParent, and the double-eye and eyebrow sliders, report through
 * SliderDrag end-drag events. Each handler writes the material, then starts its capture coroutine
 * unless one of that kind is already running. Start must run first, because it fetches the
 * material the other methods write.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using System.Linq;
using UnityEngine.Events;

public class GenerateSkin : MonoBehaviour 
{
    public static GenerateSkin Instance;
    public MeshRenderer mainPlane;
    Material mainMaterial;

    public RenderTextureSaver mainSaver;
    Texture2D skinTexture;

    public Transform mSkinSliderParent;
    public Toggle mToggleMakeup;
    public Toggle mToggleSkin;

    public Toggle mToggleDoubleEye;
    public Toggle mToggleEyebrow;
    public Slider mSliderDoubleEye;
    public Slider mSliderEyebrow;

    /// <summary>
    /// Guard flags for the makeup and skin captures: each is set before its coroutine starts and
    /// cleared at that coroutine's end.
    /// </summary>
    public bool bChangingPaint = false;
    bool bChanging = false;

    void Awake()
    {
        Instance = this;
    }

    void Start ()
    {
        mainMaterial = mainPlane.material;

        // Includes inactive sliders, and adds a SliderDrag where one is missing so every skin
        // slider reports the end of a drag.
        var sliders = mSkinSliderParent.GetComponentsInChildren<Slider>(true);
        foreach (var slider in sliders)
        {
            SliderDrag sd = slider.gameObject.GetComponent<SliderDrag>();
            if (sd == null)
            {
                sd = slider.gameObject.AddComponent<SliderDrag>();
            }
            sd.onEndDrag.AddListener(OnSliderEndDrag);
        }

        // Turning the makeup toggle on recaptures the plane so the current makeup parameters reach
        // the model; turning it off does nothing.
        mToggleMakeup.onValueChanged.AddListener((bool select) =>
        {
            if (select && !bChangingPaint)
            {
                bChangingPaint = true;
                StartCoroutine(TakePhotoInPaint());
            }
        });
        mToggleSkin.onValueChanged.AddListener((bool select) =>
        {
        });
        mToggleDoubleEye.onValueChanged.AddListener((bool show) =>
        {
            OnToggleMakeupChanged(show, "doubleeye");
        });
        mToggleEyebrow.onValueChanged.AddListener((bool show) =>
        {
            OnToggleMakeupChanged(show, "eyebrow");
        });
        var doubleEyeSD = mSliderDoubleEye.gameObject.GetComponent<SliderDrag>();
        if (doubleEyeSD == null)
        {
            doubleEyeSD = mSliderDoubleEye.gameObject.AddComponent<SliderDrag>();
        }
        doubleEyeSD.onEndDrag.AddListener(OnMakeupSliderEndDrag);
        var eyebrowSD = mSliderEyebrow.gameObject.GetComponent<SliderDrag>();
        if (eyebrowSD == null)
        {
            eyebrowSD = mSliderEyebrow.gameObject.AddComponent<SliderDrag>();
        }
        eyebrowSD.onEndDrag.AddListener(OnMakeupSliderEndDrag);
    }

    public Material MainMaterial
    {
        get { return mainMaterial; }
    }

    public Texture2D SkinTexture
    {
        get { return skinTexture; }
    }

    public void Clear()
    {
        // Only forgets the captured texture and zeroes the sliders; the material parameters and
        // the model's texture keep their current values.
        skinTexture = null;

        var sliders = mSkinSliderParent.GetComponentsInChildren<Slider>(true);
        foreach(var slider in sliders)
        {
            slider.value = 0f;
        }
    }

    public void InitModelSkin(Texture2D tex, Texture2D blurTex, Vector3 rgb)
    {
        mainMaterial.SetTexture("_MainTex", tex);
        if (blurTex == null)
        {
            mainMaterial.SetTexture("_SecondTex", tex);
        }
        else
        {
            mainMaterial.SetTexture("_SecondTex", blurTex);
        }

        mainMaterial.SetInt("_IsSmooth", 0);
        mainMaterial.SetFloat("_eyebrowMask_Blend", 0);
        mainMaterial.SetFloat("_DoubleeyeMask_Blend", 0);

        // Setting value alone doesn't write the material here, so OnSliderEndDrag is called for
        // each Dermabrasion slider; its first call also starts one skin capture.
        var sliders = mSkinSliderParent.GetComponentsInChildren<Slider>(true);
        foreach (var slider in sliders)
        {
            if (slider.name.Contains("Dermabrasion"))
            {
                slider.value = 1f;
                OnSliderEndDrag(slider);
            }
        }
    }

    /// <summary>
    /// Zeroes every skin slider and pushes each value to the material, which leads to a fresh
    /// capture.
    /// </summary>
    public void ResetModelSkin()
    {
        var sliders = mSkinSliderParent.GetComponentsInChildren<Slider>(true);
        foreach (var slider in sliders)
        {
            slider.value = 0f;
            OnSliderEndDrag(slider);
        }
    }

    void OnToggleMakeupChanged(bool show, string maskName)
    {
        
    }

    public void OnMakeupSliderEndDrag(Slider slider)
    {
        // The parameter is chosen by the slider's name containing DoubleEye or EyeBrow, with that
        // exact casing; any other name only triggers a capture.
        if (slider.name.Contains("DoubleEye"))
        {
            mainMaterial.SetFloat("_DoubleeyeMask_Blend", slider.value);
        }
        else if (slider.name.Contains("EyeBrow"))
        {
            mainMaterial.SetFloat("_eyebrowMask_Blend", slider.value);
        }

        if (!bChangingPaint)
        {
            bChangingPaint = true;
            StartCoroutine(TakePhotoInPaint());
        }
    }

    IEnumerator TakePhotoInPaint()
    {
        yield return mainSaver.TakePhoto(TextureFormat.RGBA32);
        // If ToTexture2D yields null, the model keeps its previous texture, but the flag is still
        // cleared.
        Texture2D tex2d = mainSaver.GetTexture().ToTexture2D();
        if (tex2d != null)
        {
            ModelDataManager.Instance.Makeup("_MainTex", tex2d);
        }

        bChangingPaint = false;
    }

    void OnSliderEndDrag(Slider slider)
    {
        // The parameter comes from the lowercased parent name: a Dermabrasion slider under a
        // parent named Face sets _face_Blend, and a Brightening one sets _face_Light.
        string sliderName = slider.name.ToLower();
        string parentName = slider.transform.parent.name.ToLower();

        if (sliderName.Contains("dermabrasion"))
        {
            mainMaterial.SetFloat("_" + parentName + "_Blend", slider.value);
        }
        else if (sliderName.Contains("brightening"))
        {
            // Brightening is scaled by a tenth, so a slider value of 0.5 gives 0.05.
            mainMaterial.SetFloat("_" + parentName + "_Light", slider.value * 0.1f);
        }

        if (!bChanging)
        {
            bChanging = true;
            StartCoroutine(TakePhoto());
        }
    }

    IEnumerator TakePhoto()
    {
        yield return mainSaver.TakePhoto(TextureFormat.ARGB32);
        skinTexture = mainSaver.GetTexture().ToTexture2D();
        if (skinTexture != null)
        {
            ModelDataManager.Instance.Makeup("_MainTex", skinTexture);
        }

        bChanging = false;
    }
}
