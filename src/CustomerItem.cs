/*
 * One customer row: it shows the customer's name, phone, sex, last operation date and an optional
 * extra field. It also wires three buttons: detail, view image and upload image. The image buttons
 * each log in as that customer by phone to get a token, then search for the customer's stored
 * image. Viewing downloads and shows the first result. Uploading first picks a photo, then
 * replaces the existing image after confirmation. Each network step stops at the first transport
 * error or non-zero ret.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomerItem : MonoBehaviour
{
    private CustomerInfo m_data;
    public Text m_textName;
    public Text m_textPhone;
    public Text m_textSex;
    public Text m_textLoginTime;
    public Button m_buttonDetail;
    public Button m_btnUpload;
    public Button m_btnSearch;
    public Text m_textLeader;// 领取人


    public void InitInfo(CustomerInfo info)
    {
        m_data = info;
        m_textName.text = string.IsNullOrEmpty(info.u.name) ? "(无)" : info.u.name;
        m_textPhone.text = string.IsNullOrEmpty(info.phone) ? "(无)" : info.phone;
        m_textSex.text = (info.u.sex == 1) ? "男" : "女";
        if (!string.IsNullOrEmpty(info.opTm))
        {
            // Keeps only the text before the first 'T', so a timestamp in the form date'T'time
            // shows just the date part.
            string[] tmps = info.opTm.Split('T');
            m_textLoginTime.text = tmps[0];
        }

        // Listeners are added on every call, so each row is expected to be initialised once after
        // it is created, as CustomerInfoUI does.
        m_buttonDetail.onClick.AddListener(OnDetailClick);
        m_btnUpload.onClick.AddListener(OnUploadClick);
        m_btnSearch.onClick.AddListener(OnSearchClick);

        // The extra text field is optional on the prefab, so rows without it skip this assignment.
        if (m_textLeader != null)
        {
            m_textLeader.text = info.pid.ToString();
        }
    }

    /// <summary>
    /// 点击详情
    /// </summary>
    void OnDetailClick()
    {
        AdminManagerUI.Instance.ShowCustomerDetail(m_data);
    }


    void OnSearchClick()
    {
        // The customer's own token, not the merchant's, is used for the image search, so this
        // login must succeed before anything else runs.
        BusinessWebMgr.Instance.LoginCustomer(m_data.phone, (loginRet, loginError) =>
        {
            if (!string.IsNullOrEmpty(loginError))
            {
                BusinessUIManager.Instance.ShowNetwrokErrorUI();
                return;
            }
            ResultLoginUser loginResult = JsonUtility.FromJson<ResultLoginUser>(loginRet);
            if (loginResult.ret == 0)
            {
                string token = loginResult.info.token;
                BusinessWebMgr.Instance.SearchCommingImage(token, loginResult.info.uinfo.id, 700, (searchRet, searchError) =>
                {
                    if (!string.IsNullOrEmpty(searchError))
                    {
                        BusinessUIManager.Instance.ShowNetwrokErrorUI();
                        return;
                    }
                    ResultSearchComming searchResult = JsonUtility.FromJson<ResultSearchComming>(searchRet);
                    if (searchResult.ret == 0)
                    {
                        // A total of zero means nothing is stored yet. In that case no download is
                        // attempted, so the first list entry is only read when at least one
                        // exists.
                        if (searchResult.info.pageInfo.total_cnt == 0)
                        {
                            MessageBoxUI.Create("未查询到数据，请先上传");
                            return;
                        }

                        // 获取图片地址 然后查找图片
                        string commingUrl = searchResult.info.list[0].url;
                        BusinessWebMgr.Instance.DownloadTexture(commingUrl, (downloadTex) =>
                        {
                            BusinessUIManager.Instance.m_scrollImage.Show(downloadTex);
                        });
                    }
                    else
                    {
                        MessageBoxUI.Create("WebManager.Instance.SearchCommingImage: " + searchResult.retMsg);
                    }

                });
            }
            else
            {
                MessageBoxUI.Create("BusinessWebMgr.Instance.LoginCustomer: " + loginResult.retMsg);
            }

        });
    }

    /// <summary>
    /// 点击数据上传
    /// </summary>
    void OnUploadClick()
    {
        // The whole chain starts only after the gallery returns a texture, so cancelling the
        // picker sends no requests.
        PhotoSelector.Instance.OpenGallery((uploadTex) =>
        {
            BusinessWebMgr.Instance.LoginCustomer(m_data.phone, (loginRet, loginError) =>
            {
                if (!string.IsNullOrEmpty(loginError))
                {
                    BusinessUIManager.Instance.ShowNetwrokErrorUI();
                    return;
                }
                ResultLoginUser loginResult = JsonUtility.FromJson<ResultLoginUser>(loginRet);
                if (loginResult.ret == 0)
                {
                    string token = loginResult.info.token;
                    BusinessWebMgr.Instance.SearchCommingImage(token, loginResult.info.uinfo.id, 700,
                        (searchRet, searchError) =>
                        {
                            if (!string.IsNullOrEmpty(searchError))
                            {
                                BusinessUIManager.Instance.ShowNetwrokErrorUI();
                                return;
                            }
                            ResultSearchComming searchResult = JsonUtility.FromJson<ResultSearchComming>(searchRet);
                            if (searchResult.ret == 0)
                            {
                                // 如果存在先删除 然后再上传
                                if (searchResult.info.pageInfo.total_cnt == 0)
                                {
                                    BusinessWebMgr.Instance.UpCommingImage(token, 700,
                                        loginResult.info.uinfo.id, -1, uploadTex, OnUpCommingImage);
                                }
                                else
                                {
                                    // Only the first existing entry is removed before the new
                                    // upload. Deletion waits for the user to confirm overwriting,
                                    // and the upload waits for the delete to return ret 0.
                                    int id = searchResult.info.list[0].id;
                                    MessageBoxUI.Create("已存在数据，是否覆盖？", () =>
                                    {
                                        BusinessWebMgr.Instance.DelComming(token, id, (delRet, delError) =>
                                        {
                                            if (!string.IsNullOrEmpty(delError))
                                            {
                                                BusinessUIManager.Instance.ShowNetwrokErrorUI();
                                                return;
                                            }
                                            ResultBase delResult = JsonUtility.FromJson<ResultBase>(delRet);
                                            if (delResult.ret == 0)
                                            {
                                                BusinessWebMgr.Instance.UpCommingImage(token, 700,
                                                    loginResult.info.uinfo.id, -1, uploadTex, OnUpCommingImage);
                                            }
                                            else
                                            {
                                                MessageBoxUI.Create("BusinessWebMgr.Instance.DelComming: " + delResult.retMsg);
                                            }
                                        });
                                    });
                                }
                            }
                            else
                            {
                                MessageBoxUI.Create("WebManager.Instance.SearchCommingImage: " + searchResult.retMsg);
                            }

                        });
                }
                else
                {
                    MessageBoxUI.Create("BusinessWebMgr.Instance.LoginCustomer: " + loginResult.retMsg);
                }

            });
        }, 0, "jpg");
    }

    /// <summary>
    /// Shared completion for both upload paths: a transport error shows the network error UI, a
    /// non-zero ret shows the server message, and only ret 0 reports success.
    /// </summary>
    private void OnUpCommingImage(string ret, string error)
    {
        Debug.Log(ret);
        if (!string.IsNullOrEmpty(error))
        {
            BusinessUIManager.Instance.ShowNetwrokErrorUI();
            return;
        }
        ResultBase result = JsonUtility.FromJson<ResultBase>(ret);
        if (result.ret != 0)
        {
            MessageBoxUI.Create("BusinessWebMgr.Instance.UpCommingImage: " + result.retMsg);
            return;
        }
        MessageBoxUI.Create("上传成功");
    }
}
