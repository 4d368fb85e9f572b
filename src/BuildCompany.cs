/// <summary>
/// 打包所属公司
/// </summary>
public enum BuildCompany
{
    Default,
}
