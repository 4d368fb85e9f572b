/*
 * Keeps one live instance per avatar part in mAvatars. StartLoadAvatar asks Addressables for the
 * prefab at the address, and OnLoadAvatarDone runs when the load completes. A null result is
 * logged and nothing changes. Otherwise the part's previous instance is destroyed and the new copy
 * is parented under ActiveScene's Stage, or under this object when there is no ActiveScene, then
 * recorded for that part.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

/// <summary>
/// Loads a part's model by address and puts it on the stage, replacing that part's previous model.
/// </summary>
public class AvatarManager : MonoBehaviour
{
    public static AvatarManager Instance;

    private Dictionary<AVATARPART, GameObject> mAvatars = new Dictionary<AVATARPART, GameObject>();

    private void Awake()
    {
        Instance = this;
    }

    public void StartLoadAvatar(AVATARPART part, string address)
    {
        Addressables.LoadAssetAsync<GameObject>(address).Completed += (handle) => OnLoadAvatarDone(part, address, handle);
    }

    private void OnLoadAvatarDone(AVATARPART part, string address, AsyncOperationHandle<GameObject> handle)
    {
        if (handle.Result == null)
        {
            Debug.LogError("加载模型失败: " + address);
            return;
        }
        GameObject old;
        if (mAvatars.TryGetValue(part, out old) && old != null)
        {
            Destroy(old);
        }
        Transform parent = ActiveScene.Instance != null ? ActiveScene.Instance.Stage.transform : transform;
        GameObject avatar = Instantiate(handle.Result);
        // false keeps the prefab's own local position, rotation and scale under the new parent.
        avatar.transform.SetParent(parent, false);
        mAvatars[part] = avatar;
    }
}
