/// <summary>
/// 用户数据类型，以整数发送给服务器
/// </summary>
public enum EDataType
{
    E_ROLEDATATYPE,
    E_SCANNER_ROLEDATATYPE,
    E_DEFORMDATATYPE,
}
