/// <summary>
/// 动作配置项：图标地址与表情录制文件路径 (played by BlendShapePlayer.StartPlay)
/// </summary>
[System.Serializable]
public class ActionItem
{
    public string icon;
    public string path;
}
