using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

/// <summary>
/// A list whose entries come from a config text loaded by address; subclasses build one item per
/// entry under mContent.
/// </summary>
public abstract class UIItemScrollView : MonoBehaviour
{
    public string mConfigAddress;
    public GameObject mItemPrefab;
    public Transform mContent;

    protected List<GameObject> mItems = new List<GameObject>();

    private void Start()
    {
        Addressables.LoadAssetAsync<TextAsset>(mConfigAddress).Completed += OnLoadConfigDone;
    }

    protected void Clear()
    {
        foreach (var item in mItems)
        {
            Destroy(item);
        }
        mItems.Clear();
    }

    protected abstract void OnLoadConfigDone(AsyncOperationHandle<TextAsset> obj);
}
