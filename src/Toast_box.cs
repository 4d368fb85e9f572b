/*
 * Shows a single toast at a time. Create instantiates the prefab only when none exists, so calls
 * made while a toast is visible are dropped. The toast's Start places the image, plays "In", waits
 * 2.5 seconds, plays "Out", waits 1 second, then destroys the toast and clears the static
 * reference.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Toast_box : MonoBehaviour
{
    public Image image;
    public Text message;
    bool UIIsMovetr = false;
    bool UIIsMovefa = false;
    private float UIMoveSpeed = 0.5f;
    private float value = 45f;

    /// <summary>
    /// Non-null for exactly as long as a toast is alive.
    /// </summary>
    private static GameObject Toast_Message;
    public static void Create(string info)
    {
        if (Toast_Message == null)
        {
            Toast_Message = Instantiate(Resources.Load("TipTools/Toast")) as GameObject;
            Toast_Message.GetComponentInChildren<Text>().text = info;
        }
    }

    IEnumerator Start()
    {
        // The image is placed at (0, -150) before the entry animation plays.
        Toast_Message.GetComponent<Toast_box>().image.transform.GetComponent<RectTransform>().anchoredPosition=new Vector2(0, -150);
        Toast_Message.GetComponent<Animator>().Play("In");
        //当Toast播放完毕后或者不需要再展示了，就应该主动将它销毁，以保证不会对其他内容造成干扰。
        yield return new WaitForSeconds(2.5f);
        Debug.Log("UI按钮界面开始");
        Toast_Message.GetComponent<Animator>().Play("Out");
        yield return new WaitForSeconds(1f);
        DestroyImmediate(Toast_Message);
        // Clearing the static reference is what lets the next Create build a new toast.
        Toast_Message = null;
    }
}
