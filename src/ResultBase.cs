/// <summary>
/// Common head of every reply: ret 0 means success, otherwise retMsg tells why.
/// </summary>
[System.Serializable]
public class ResultBase
{
    public int ret;
    public string retMsg;
}
