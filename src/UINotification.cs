/*
 * Popup notification panel. Show fills it from a NotificationInfo: button type and parameter,
 * label, and a background image taken from Resources or else downloaded through PlayerSync. The
 * button acts by type. Type 1 moves to the next pending popup or, when none is left, to
 * UIActiveCenter's notification tab; type 2 jumps to a screen named by a "type-arg" parameter;
 * type 3 only closes. A static instance reference lets the static download callback reach the live
 * panel.
 */
using UnityEngine;
using LS;

public  class UINotification : MonoBehaviour
{
    public UIButton m_colse_btn;  //关闭按钮
    public UIButton m_btn;        //按钮
    public UILabel m_btnName_label;
    public UITexture m_bg_texture;

    string m_textureName;
    int m_btnType;
    /// <summary>
    /// A "type-arg" string split on '-' by Show and BtnJum, e.g. "1-2".
    /// </summary>
    string m_btnParam = string.Empty;

    //  单例
    static UINotification instance = null;

    // Use this for initialization
    void Start()
    {
        // Cleared in OnDestroy; onLoadTextureOver returns early while it is null.
        instance = this;
        UIHelper.AddBtnClickEventListener(m_colse_btn, CloseBtnClick);
        UIHelper.AddBtnClickEventListener(m_btn, OnBtnClick);
    }

    void OnDestroy()
    {
        instance = null;
    }

    void OnBtnClick(GameObject go)
    {
        // m_btnType may have been lowered from 2 to 1 by Show, so this can differ from
        // info.BtnType.
        switch (m_btnType)
        {
            case 1:
                CloseBtnClick(go);
                break;
            case 2:
                string[] param = m_btnParam.Split('-');
                BtnJum(param);
                break;
            case 3:
                UIManager.DestroyUI("UINotification");
                break;
            default:
                break;
        }
    }

    void CloseBtnClick(GameObject go)
    {
        LS.NotificationInfo info;
        // If another popup notification is pending, this same panel is refilled with it instead of
        // closing.
        if (PlayerInfo.getPopupNotificationInfo(out info))
        {
            Show(info);
        }
        else
        {
            UIActiveCenter.TabPage = E_ActiveCenterTabPage.Notification;
            GameObject panel = UIHelper.ShowUIAndDestroyPre("UIActiveCenter");
            panel.GetComponent<UIBase>().setReturn(returnCallback);
            // UIFunction_new stays hidden while UIActiveCenter is open; returnCallback shows it
            // again.
            UIManager.SetUIVisible("UIFunction_new", false);
            UIManager.DestroyUI("UINotification");
        }
    }

    /// <summary>
    /// Return path shared by every screen opened from here. It re-shows UIFunction_new, then
    /// destroys all other UI and clears the return chain.
    /// </summary>
    static void returnCallback()
    {
        UIManager.SetUIVisible("UIFunction_new", true);
        UIManager.destoryAllUI_ExceptMain();
        UIManager.ClearAllUIReturn();
    }

    void BtnJum(string[] param)
    {
        // param[0] picks the target. 0 opens UIActiveCenter's notification tab with its Jump flag;
        // 1 opens the shop with param[1] as the tab index, so "1-2" opens tab
        // (E_UIShopCounterTabPage)2. Other values open nothing, but the panel still closes.
        int type = int.Parse(param[0]);
        switch (type)
        {
            case 0:
                UIActiveCenter.TabPage = E_ActiveCenterTabPage.Notification;
                UIActiveCenter_notification.Jump = true;
                GameObject panel1 = UIHelper.ShowUIAndDestroyPre("UIActiveCenter");
                panel1.GetComponent<UIBase>().setReturn(returnCallback);
                UIManager.SetUIVisible("UIFunction_new", false);
                break;
            case 1:
                UIShopCounter.TabPage = (E_UIShopCounterTabPage)int.Parse(param[1]);
                GameObject panel2 = UIHelper.ShowUIAndDestroyPre("UIShopCounter");
                panel2.GetComponent<UIBase>().setReturn(returnCallback);
                UIManager.SetUIVisible("UIFunction_new", false);
                break;
            default:
                break;
        }
        UIManager.DestroyUI("UINotification");
    }

    void Update()
    {
    }

    // 图片加载回调在OnDestroy()后执行，报空
    public void Show(LS.NotificationInfo info)
    {
        // The label defaults to the "id#408" key for every type.
        UIHelper.SetVisible<UIButton>(m_btn, true);
        PlayerInfo.isShowPopup = info.Sort;
        m_textureName = info.ShowImage;
        m_btnParam = info.BtnParam;
        m_btnType = info.BtnType;
        UIHelper.SetLabelText(m_btnName_label, "id#408");
        switch (info.BtnType)
        {
            case 1:
                UIHelper.SetLabelText(m_btnName_label, "id#408");
                break;
            case 2:
                string[] param = m_btnParam.Split('-');
                bool flag = false;
                int type = int.Parse(param[0]);
                switch (type)
                {
                    case 0:
                        break;
                    case 1:
                        // Before this tutorial step is done, a shop jump (parameter type 1)
                        // becomes a plain type-1 close. So "1-3" keeps the "id#408" label and the
                        // click just moves on.
                        if (!PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1103_BuySniper, 1))
                            flag = true;
                        break;
                    default:
                        break;
                }
                if (flag)
                {
                    m_btnType = 1;
                    break;
                }
                UIHelper.SetLabelText(m_btnName_label, "id#409");
                break;
            default:
                
                break;
        }

        // A bundled texture under Atlases/Texture is used first. Only a miss starts the download,
        // whose callback sets the texture later.
        Texture2D texture = Resources.Load("Atlases/Texture/" + info.ShowImage, typeof(Texture2D)) as Texture2D;
        if (texture != null)
        {
            m_bg_texture.mainTexture = texture;
            UIHelper.SetVisible<UITexture>(m_bg_texture, true);
        }
        else
        {
            PlayerSync.Instance.LoadDownImageRes(info.ShowImage, C_LocalData.GetRemoteResLocalPath(info.ShowImage), onLoadTextureOver);
        }
    }

    /// <summary>
    /// Static, so it holds no reference to a destroyed panel. It applies the object only when it is
    /// a Texture2D and a panel is live.
    /// </summary>
    static void onLoadTextureOver(string hot_res, UnityEngine.Object obj)
    {
        if (instance == null)
            return;
        Texture2D texture2D = null;
        if (obj != null)
            texture2D = obj as Texture2D;
        if (texture2D != null)
        {
            instance.m_bg_texture.mainTexture = texture2D;
            UIHelper.SetVisible<UITexture>(instance.m_bg_texture, true);
        }
    }

    /// <summary>
    /// Re-requests the image last named by Show; before any Show, m_textureName is null.
    /// </summary>
    public void refreshTexture()
    {
        PlayerSync.Instance.LoadDownImageRes(m_textureName, C_LocalData.GetRemoteResLocalPath(m_textureName), onLoadTextureOver);
    }
}
