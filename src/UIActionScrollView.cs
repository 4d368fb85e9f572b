/*
 * Rebuilds the list from a loaded text asset. It clears the old items, parses an ActionConfig,
 * then creates one prefab per entry under the content, passes it the entry's data and records it
 * in mItems.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.ResourceManagement.AsyncOperations;

[RequireComponent(typeof(ScrollRect))]
[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Mask))]
public class UIActionScrollView:UIItemScrollView
{
	protected override void OnLoadConfigDone(AsyncOperationHandle<TextAsset> obj)
	{
		Clear();
        var config = new ActionConfig();
        config.Load(obj.Result.text);
        foreach (var info in config.list)
		{
			var item = Object.Instantiate<GameObject>(mItemPrefab);
			item.transform.parent = mContent;
			// Assigning the parent keeps the world scale, so the local scale is reset to one
			// afterwards.
			item.transform.localScale = Vector3.one;
            item.GetComponent<UIActionItem>().SetItemData(info);
			mItems.Add(item);	
		}
	}
}
