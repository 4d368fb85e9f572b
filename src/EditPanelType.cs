/// <summary>
/// 编辑面板类型
/// </summary>
public enum EditPanelType
{
    Deform,
    Skin,
    Makeup,
}
