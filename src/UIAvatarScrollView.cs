/*
 * Works like the action list but parses an AvatarConfig. Every created item receives this view's
 * mPart together with its own entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.ResourceManagement.AsyncOperations;

[RequireComponent(typeof(ScrollRect))]
[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Mask))]
public class UIAvatarScrollView:UIItemScrollView
{
    /// <summary>
    /// Set per view, and the same value is handed to every item the view creates.
    /// </summary>
    public AVATARPART mPart;

	protected override void OnLoadConfigDone(AsyncOperationHandle<TextAsset> obj)
	{
		Clear();
        var config = new AvatarConfig();
        config.Load(obj.Result.text);
        foreach (var info in config.list)
		{
			var item = Object.Instantiate<GameObject>(mItemPrefab);
			item.transform.parent = mContent;
			item.transform.localScale = Vector3.one;
            item.GetComponent<UIAvatarItem>().SetItemData(info, mPart);
            mItems.Add(item);
		}
	}
}
