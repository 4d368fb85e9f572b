/// <summary>
/// Reply whose info is a file address (uploaded image, app QR code).
/// </summary>
[System.Serializable]
public class ResultUpload : ResultBase
{
    public string info;
}
