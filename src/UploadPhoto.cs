using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the customer's role data loaded from the server and the sex toggle of the photo page.
/// </summary>
public class UploadPhoto : MonoBehaviour
{
    public static UploadPhoto instance;
    public Toggle maleToggle;
    public RoleData m_RoleData;
    public string m_DeformJson;

    private void Awake()
    {
        instance = this;
    }

    public void LoadFromString(string json)
    {
        m_RoleData = JsonUtility.FromJson<RoleData>(json);
    }
}
