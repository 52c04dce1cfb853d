/*
 * Runs a two-tab activity panel: it switches tab pages, sets the title, and shows a red-dot badge
 * per tab. The selected tab is kept in a static field, so reopening the panel returns to the last
 * tab. Red dots are first set from static state checks in OnEnable. After that, events from the UI
 * manager update per-module state dictionaries that drive the badges.
 */
using System.Collections.Generic;
using UnityEngine;


public class UIActiveCenter : UIBase, NEventSystem.ffIEventListener
{
    public GameObject[] m_TabPage_gameobject;
    public UIImageButtonSupportSelect[] m_TabPageBtn_SelectBtn;
    public UIButton m_close_btn;
    public UISprite m_red_dot_active_sprite;
    public UISprite m_red_dot_notification_sprite;
    public UILabel Title;

    [HideInInspector]
    public Dictionary<int, int> m_red_dot_active = new Dictionary<int, int>();//记录各个模块的红点状态
    [HideInInspector]
    public Dictionary<int, int> m_red_dot_notification = new Dictionary<int, int>();//记录各个模块的红点状态

    /// <summary>
    /// Maps button index to tab. It must stay in the same order as m_TabPageBtn_SelectBtn and
    /// m_TabPage_gameobject.
    /// </summary>
    E_ActiveCenterTabPage[] TabPage_list = new E_ActiveCenterTabPage[] { E_ActiveCenterTabPage.Active, E_ActiveCenterTabPage.Notification };

    public static E_ActiveCenterTabPage TabPage = E_ActiveCenterTabPage.Active;

	void Start () 
    {
        UIManager.AddEventListener(this);

        UIHelper.AddBtnClickEventListener(m_close_btn, OnClickCloseBtn);

        foreach (UIImageButtonSupportSelect item in m_TabPageBtn_SelectBtn)
        {
            UIHelper.AddBtnClickEventListener(item.gameObject, OnClickTabPageBtn);
        }
	}

    void OnDestroy()
    {
        UIManager.DelEventListener(this);
    }

    void OnEnable()
    {
        // The enum value is used directly as a button index, so the button array order must match
        // the enum's numeric values.
        OnClickTabPageBtn(m_TabPageBtn_SelectBtn[(int)TabPage].gameObject);

        UIHelper.SetVisible(m_red_dot_active_sprite, GetActiveRedDot());
        UIHelper.SetVisible(m_red_dot_notification_sprite, GetNotification());
    }
    public static bool GetActiveRedDot()
    {
        // The activity badge shows if any one of the login, level or activity checks is pending.
        if (ActiveNodeCell.getLoginState() || ActiveNodeCell.getLevelState() || ActiveNodeCell.getActiveState())
            return true;
        return false;
    }
    public static bool GetNotification()
    {
        return UIActiveCenter_notification.GetNotification();
    }

	void Update () 
    {
	    
	}

    void OnClickTabPageBtn(GameObject go)
    {
        // Exactly one page is shown: the page at the clicked button's index. Every other page is
        // hidden and its button deselected.
        for (int i = 0; i < m_TabPageBtn_SelectBtn.Length; i++)
        {
            if (go == m_TabPageBtn_SelectBtn[i].gameObject)
            {
                m_TabPage_gameobject[i].SetActive(true);

                UIImageButtonSupportSelect imageButton = m_TabPageBtn_SelectBtn[i].GetComponent<UIImageButtonSupportSelect>();
                if (imageButton)
                {
                    imageButton.isSelected = true;

                    // Stored in the static field so that the next OnEnable reopens this tab.
                    TabPage = TabPage_list[i];
                }
                // Index 0 gets the first title string and every other tab gets the second.
                if (i == 0)
                {
                    UIHelper.SetLabelText(Title, LanguageParser.TranslateLanguageID("id#378"));
                }
                else
                {
                    UIHelper.SetLabelText(Title, LanguageParser.TranslateLanguageID("id#379"));
                }
                

            }
            else
            {
                m_TabPage_gameobject[i].SetActive(false);

                UIImageButtonSupportSelect imageButton = m_TabPageBtn_SelectBtn[i].GetComponent<UIImageButtonSupportSelect>();
                if (imageButton)
                {
                    imageButton.isSelected = false;
                }
            }
        }
    }

    void OnClickCloseBtn(GameObject go)
    {
        // The panel is destroyed rather than hidden, so the handlers and listener are set up again
        // in Start when it is recreated.
        UIManager.DestroyUI("UIActiveCenter");

        HandleReturnLogic();
    }

    static void returnCallback()
    {
        UIManager.SetUIVisible("UIActiveCenter", true);
    }

    public string ListenerName()
    {
        return "UIActiveCenter";
    }

    public void OnEvent(string event_name, object event_sender, object event_args)
    {
        if (event_name == "EVENT_UI_ACTIVE_RED_DOT")
        {
            // Expected layout: [0] is the category (0 for activity, anything else for
            // notification), [1] is the module key, and [2] is the new state.
            List<int> args = (List<int>)event_args;
            if (args[0]==0)
            {
                // Hides the badge first, then shows it again if any module still holds 1. For
                // example, {3:1, 5:0} followed by the event [0,3,0] leaves every entry at 0, so
                // the badge stays hidden.
                UIHelper.SetVisible(m_red_dot_active_sprite, false);
                m_red_dot_active[args[1]] = args[2];
                foreach (int index in m_red_dot_active.Keys)
                {
                    if (m_red_dot_active[index] == 1)
                    {
                        UIHelper.SetVisible(m_red_dot_active_sprite, true);
                        break;
                    }
                }
            }
            else
            {
                UIHelper.SetVisible(m_red_dot_notification_sprite, false);
                m_red_dot_notification[args[1]] = args[2];
                foreach (int index in m_red_dot_notification.Keys)
                {
                    if (m_red_dot_notification[index] == 1)
                    {
                        UIHelper.SetVisible(m_red_dot_notification_sprite, true);
                        break;
                    }
                }
            }
        }
    }
}
