using UnityEngine;

/// <summary>
/// The edited model: the low geometry template (with its face bones) and the combined blend shape
/// model shown while an expression plays.
/// </summary>
public class ModelDataManager : MonoBehaviour
{
    public static ModelDataManager Instance;
    public GameObject mLowGeometryTemplate;
    public GameObject mCombineMeshObject;
    public Renderer mModelRenderer;     // 接收皮肤/妆容贴图

    private void Awake()
    {
        Instance = this;
    }

    public void Makeup(string property, Texture2D tex)
    {
        mModelRenderer.material.SetTexture(property, tex);
    }

    public void ShowCombineMesh(bool show)
    {
        mCombineMeshObject.SetActive(show);
        mLowGeometryTemplate.SetActive(!show);
    }
}
