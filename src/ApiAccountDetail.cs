/*
 * Lists the API accounts passed to Init, one row per dictionary entry. Each row shows a name, a
 * binding state and an expiry date. Its button opens the binding view in SoftwareInfoUI for that
 * account. Rows are built from the m_itemObj template and find their parts by the child names
 * Name, Status, ExpireTm and Button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ApiAccountDetail : MonoBehaviour
{
    public SoftwareInfoUI m_softwareUI;
    public Button m_btnClose;
    public Transform m_tranContainer;
    public GameObject m_itemObj;
    public GameObject m_noRestObj;

    private void Start()
    {
        m_btnClose.onClick.AddListener(OnCloseClick);
    }

    void OnCloseClick()
    {
        gameObject.SetActive(false);
    }

    public void Init(bool noRest, Dictionary<int, ApiAccountInfo> map)
    {
        // The "no rest" marker is shown or hidden first, whatever the map holds. Old rows are
        // cleared before the new ones are built.
        m_noRestObj.SetActive(noRest);
        Clear();
        Debug.Log(map.Count);
        foreach (var kv in map)
        {
            GameObject go = Instantiate(m_itemObj);
            go.transform.SetParent(m_tranContainer);
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.gameObject.SetActive(true);

            Text txt_name = go.transform.Find("Name").GetComponent<Text>();
            Text txt_status = go.transform.Find("Status").GetComponent<Text>();
            Text txt_expiretm = go.transform.Find("ExpireTm").GetComponent<Text>();
            Button btn_detail = go.transform.Find("Button").GetComponent<Button>();

            // The row name comes from the mark JSON of the price record looked up by apiPrice.id.
            ApiPriceInfo.MarkInfo cm = JsonUtility.FromJson<ApiPriceInfo.MarkInfo>(Businesses.Instance.GetApiPriceDataById(kv.Value.apiPrice.id).mark);

            txt_name.text = cm.mark;
            // No expiry means unbound and clickable. A time that fails the UTC-now check means
            // expired and disabled. A time that passes with callCnt 0 means unbound. Any other
            // call count means bound.
            if (string.IsNullOrEmpty(kv.Value.expireTm))
            {
                txt_status.text = "未绑定";
                btn_detail.interactable = true;
            }
            else
            {
                if (!Businesses.Instance.CompareTimeWithUtcNow(kv.Value.expireTm))
                {
                    txt_status.text = "已过期";
                    btn_detail.interactable = false;
                }
                else
                {
                    if (kv.Value.callCnt == 0)
                    {
                        txt_status.text = "未绑定";
                        btn_detail.interactable = true;
                    }
                    else
                    {
                        txt_status.text = "已绑定";
                        btn_detail.interactable = false;
                        // Bound rows are made and then hidden, so they are not seen in the list.
                        go.SetActive(false);
                    }
                }
            }

            // Only the part before 'T' is shown. A value of the form date + 'T' + time shows just
            // the date.
            txt_expiretm.text = string.IsNullOrEmpty(kv.Value.expireTm) ? "--" : kv.Value.expireTm.Split('T')[0];
            // foreach gives each pass its own kv, so each button opens its own account. A button
            // set non-interactable does not fire.
            btn_detail.onClick.AddListener(() => {
                m_softwareUI.ShowSoftBindUI(kv.Value);
            }); 
        }
    }

    private void Clear()
    {
        for (int i = 0; i < m_tranContainer.childCount; i++)
        {
            Destroy(m_tranContainer.GetChild(i).gameObject);
        }
    }
}
