/*
 * An intro panel that hides itself when either its close button or its OK button is clicked; both
 * buttons share one handler.
 */
using UnityEngine;
using UnityEngine.UI;
public class IntroUI_standalone : MonoBehaviour
{
    public Button closeButton;
    public Button okButton;

    private void Awake()
    {
        closeButton.onClick.AddListener(CloseButtonClick);
        okButton.onClick.AddListener(CloseButtonClick);
    }

    void OnEnable()
    {
    }

    void CloseButtonClick()
    {
        this.gameObject.SetActive(false);
    }
}
