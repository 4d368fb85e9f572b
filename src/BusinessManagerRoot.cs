/*
 * Runs the startup login step. It clears the cached customer account and token, then opens the
 * login screen in mode 1 when no business account is cached, or in the default mode 0 when one is.
 */
using UnityEngine;

public class BusinessManagerRoot : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach this object before Start.
    /// </summary>
    public static BusinessManagerRoot Instance;
    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Clear();
        //自动登录
        if (string.IsNullOrEmpty(Businesses.Instance.BusinessAccountCache))
        {
            BusinessUIManager.Instance.ShowUserLogin(1);
        }
        else
        {
            BusinessUIManager.Instance.ShowUserLogin();
        }
    }

    void Clear()
    {
        Businesses.Instance.CustomerAccountCache = "";
        Businesses.Instance.CustomerTokenCache = "";
    }
}
