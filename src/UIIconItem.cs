using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;

/// <summary>
/// A list item: its icon is loaded by address into mIcon, and the Button on the same object calls
/// OnClick.
/// </summary>
[RequireComponent(typeof(Button))]
public abstract class UIIconItem : MonoBehaviour
{
    public RawImage mIcon;
    protected string mIconAddress;

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
        if (!string.IsNullOrEmpty(mIconAddress))
        {
            Addressables.LoadAssetAsync<Texture2D>(mIconAddress).Completed += OnLoadIconDone;
        }
    }

    private void OnLoadIconDone(AsyncOperationHandle<Texture2D> obj)
    {
        if (obj.Result != null)
        {
            mIcon.texture = obj.Result;
        }
    }

    protected abstract void OnClick();
}
