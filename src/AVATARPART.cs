/// <summary>
/// 形象部件
/// </summary>
public enum AVATARPART
{
    Face,
    Hair,
    Body,
    Cloth,
}
