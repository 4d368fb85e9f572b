/*
 * Calls Win32 ShowWindow on the foreground window to minimize, maximize or restore it, so it works
 * only on Windows builds; the static Instance lets other scripts reach the component.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class SetWindowSize : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several components exist, the last one to awake wins.
    /// </summary>
    public static SetWindowSize Instance;

    /// <summary>
    /// 改变窗体状态
    /// </summary>
    /// <param name="hwnd">句柄</param>
    /// <param name="nCmdShow">状态</param>
    /// <returns></returns>
    [DllImport("user32.dll")]
    public static extern bool ShowWindow(System.IntPtr hwnd, int nCmdShow);

    /// <summary>
    /// 获取当前程序句柄
    /// </summary>
    /// <returns></returns>
    [DllImport("user32.dll")]
    private static extern System.IntPtr GetForegroundWindow();

    /// <summary>
    /// Win32 nCmdShow values: 2 minimizes, 3 maximizes, 1 restores the normal size.
    /// </summary>
    private const int SW_SHOWMINIMIZED = 2;
    private const int SW_SHOWMAXIMIZED = 3;
    private const int SW_SHOWRESTORE = 1;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 程序最小化
    /// </summary>
    public void MinimizeWindow()
    {
        // Acts on whichever window has focus, which is the game only while it is in front.
        ShowWindow(GetForegroundWindow(), SW_SHOWMINIMIZED);
    }

    /// <summary>
    /// 程序最大化
    /// </summary>
    public void MaximizeWindow()
    {

        ShowWindow(GetForegroundWindow(), SW_SHOWMAXIMIZED);
    }

    /// <summary>
    /// 程序不是最大化、最小化显示
    /// </summary>
    public void RestoreWindow()
    {
        ShowWindow(GetForegroundWindow(), SW_SHOWRESTORE);
    }
}
