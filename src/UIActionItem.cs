/// <summary>
/// An action in the list; a click plays its recorded expression on the blend shape model.
/// </summary>
public class UIActionItem : UIIconItem
{
    private string mActionPath;

    public void SetItemData(ActionItem info)
    {
        mIconAddress = info.icon;
        mActionPath = info.path;
    }

    protected override void OnClick()
    {
        BlendShapePlayer.Instance.StartPlay(mActionPath);
    }
}
