/*
 * Icon entry that remembers a model address and an avatar part; clicking it asks AvatarManager to
 * load that model into that part.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.ResourceManagement.AsyncOperations;

public class UIAvatarItem : UIIconItem
{
	private AVATARPART mPart;
	private string mModelAddress;

	public void SetItemData(AvatarItem config,AVATARPART part)
	{
		mIconAddress = config.icon;
		mModelAddress = config.model;
		mPart = part;
	}

	protected override void OnClick()
	{
		AvatarManager.Instance.StartLoadAvatar(mPart,mModelAddress);
	}
	
}
