/*
 * Shows the player's gold and diamond counts and the buttons that lead to recharging. While
 * enabled it is registered as a PlayerInfo event listener and as the static sCurrencyRoot. Through
 * OnEvent it redraws the counts when gold or diamonds change. Both add buttons stay hidden until
 * the tutorial step checked in CheckBtnState has finished.
 */
using UnityEngine;

[AddComponentMenu("Scripts/UI/UICurrencyRoot")]
public class UICurrencyRoot : MonoBehaviour, NEventSystem.ffIEventListener
{
    public UILabel m_GoldMoneyNumLabel;
    public UILabel m_GoldCoinNumLabel;

    public GameObject m_CurrencyAddBtn;
    public GameObject m_MoneyAddBtn;

    public static UICurrencyRoot sCurrencyRoot = null;

    void Start () {
        CheckBtnState();
        RegisterEvent();
    }

    #region UI

    void OnEnable()
    {
        // Paired with DelEventListener in OnDisable, so the listener is only registered while this
        // component is enabled.
        PlayerInfo.Instance.AddEventListener(this);
        sCurrencyRoot = this;

        ShowCurrencyNum();
    }

    void OnDisable()
    {
        sCurrencyRoot = null;
        PlayerInfo.Instance.DelEventListener(this);
    }

	void OnDestroy()
	{
	}

    #endregion

    void RegisterEvent()
    {
        // onPress fires on both press and release; the handlers act only on release, when bState
        // is false.
        UIEventListener.Get(m_CurrencyAddBtn).onPress = OnPressBtn;
        UIEventListener.Get(m_MoneyAddBtn).onPress = OnPressMoneyBtn;
    }

    #region UIButton

    void OnPressBtn(GameObject btn, bool bState)
    {
        if (!bState)
        {
            GameObject preUI = UIManager.CurShowMainUI;
            // "UIFunction_new" is hidden and later restored when no main UI is recorded.
            string curUIName = preUI ? preUI.name : "UIFunction_new";
            UIManager.HideUI(curUIName);

            // 打开商城的充值界面

            UIShopCounter.TabPage = E_UIShopCounterTabPage.Recharge;
            var go = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIShopCounter");
            // The return callback is set only when the hidden UI was not the shop itself; it shows
            // the hidden UI again when the shop is left.
            if (preUI == null || preUI.name != "UIShopCounter")
            {
                go.GetComponent<UIBase>().setReturn(delegate()
                {
                    UIManager.ShowUI(curUIName);
                });
            }
        }
    }

    static void returnCallback()
    {
        UIManager.backToHome();
    }

    void OnPressMoneyBtn(GameObject btn, bool bState)
    {
        // Acts only for the button object named "CurrencyAddBtn2", and only when the
        // UIEquipRebuilds instance exists.
        if (!bState && btn.name == "CurrencyAddBtn2")
        {
            if(UIEquipRebuilds.m_UIEquipRebuilds != null)
                UIEquipRebuilds.m_UIEquipRebuilds.mainCamera.depth = -1;
        }
    }

    #endregion

    //显示屏幕左侧的游戏念熊额
    void ShowCurrencyNum()
    {
        //金钱
        if (!PlayerInfo.check_money(0, 1000000, false))
        {
            // The full number is shown while check_money(0, 1000000, false) returns false.
            m_GoldMoneyNumLabel.text = PlayerInfo.golds.ToString();
        }
        else
        {
            // Integer division drops the remainder: 2,500,000 gold shows as "2M".
            m_GoldMoneyNumLabel.text = (PlayerInfo.golds / 1000000).ToString() + "M";
        }

        //钻石
        m_GoldCoinNumLabel.text = PlayerInfo.diamonds.ToString();
    }

    // 根据当前  新手教程  状态显示。
    void CheckBtnState()
    {
        // Both buttons are hidden until that tutorial step is finished; nothing here shows them
        // again.
        if (!PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1103_BuySniper,1))
        {
            UIHelper.SetVisible(m_CurrencyAddBtn, false);
            UIHelper.SetVisible(m_MoneyAddBtn, false);
        }
    }

    #region NProtocolMgr

    public string ListenerName()
    {
        return "UICurrencyRoot";
    }

    public void OnEvent(string event_name, object event_sender, object event_args)
    {
        // Other event names are ignored.
        if (event_name == "EVENT_ACCOUNT_GOLD_CHANGED" || event_name == "EVENT_ACCOUNT_DIAMOND_CHANGED")
        {
            ShowCurrencyNum();
        }
    }

    #endregion
}
