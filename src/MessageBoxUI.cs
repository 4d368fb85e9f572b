/*
 * Create instantiates the TipTools/MessageBox template, writes the message, stores both actions
 * and hooks both buttons; the box is not returned to the caller. A button label changes only when
 * a non-empty text is given, and it is the first Text found under that button. A click first
 * requests destruction of the box and then runs the stored action if there is one, so a null
 * action simply closes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示框：made from the TipTools/MessageBox prefab like Toast_box's toast. Either button runs its
/// action (if any) and closes the box.
/// </summary>
public class MessageBoxUI : MonoBehaviour
{
    public Text m_textContent;
    public Button m_buttonSure;
    public Button m_buttonCancel;

    private Action m_sure;
    private Action m_cancel;

    public static void Create(string text, Action sure = null, Action cancel = null, string sureText = null, string cancelText = null)
    {
        GameObject go = Instantiate(Resources.Load("TipTools/MessageBox")) as GameObject;
        MessageBoxUI box = go.GetComponent<MessageBoxUI>();
        box.m_textContent.text = text;
        box.m_sure = sure;
        box.m_cancel = cancel;
        if (!string.IsNullOrEmpty(sureText))
        {
            box.m_buttonSure.GetComponentInChildren<Text>().text = sureText;
        }
        if (!string.IsNullOrEmpty(cancelText))
        {
            box.m_buttonCancel.GetComponentInChildren<Text>().text = cancelText;
        }
        box.m_buttonSure.onClick.AddListener(box.OnSureClick);
        box.m_buttonCancel.onClick.AddListener(box.OnCancelClick);
    }

    private void OnSureClick()
    {
        Destroy(gameObject);
        if (m_sure != null)
        {
            m_sure();
        }
    }

    private void OnCancelClick()
    {
        Destroy(gameObject);
        if (m_cancel != null)
        {
            m_cancel();
        }
    }
}
