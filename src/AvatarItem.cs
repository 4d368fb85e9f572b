/// <summary>
/// 形象配置项：图标地址与模型地址
/// </summary>
[System.Serializable]
public class AvatarItem
{
    public string icon;
    public string model;
}
