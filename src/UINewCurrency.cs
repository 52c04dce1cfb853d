/*
 * Keeps a label in step with PlayerInfo.NewCurrency and makes the add button jump to the shop's
 * Discount tab. Awake fills the label once, and Start subscribes to PlayerInfo events and wires
 * the button. After that, each "EVENT_ACCOUNT_HEJIN_CHANGED" event re-reads the balance until
 * OnDestroy unsubscribes. The static sNewCurrency points at this component only while it is
 * enabled.
 */
using UnityEngine;
using NEventSystem;
using LS;

// UINewCurrency 脚本直接挂载在 Currency 所在的 Label 上
public class UINewCurrency : UIBase, ffIEventListener
{
    private string mStrLimitF;
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so it is null whenever no instance is enabled and
    /// callers must check it.
    /// </summary>
    public static UINewCurrency sNewCurrency;

    public UISprite pbSprite;       // 点卷单位，挂载在 Currency 父节点的 UISprite
    public UILabel curValue;        // 当前点卷数量，挂载在 Currency 上的 UILabel
    public UIButton m_add_btn;      // 点击跳转到充值界面

    void Start()
    {
        PlayerInfo.Instance.AddEventListener(this);
        RegisterEvent();
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(m_add_btn, OnClickAddBtn);
    }

    void Awake()
    {
        mStrLimitF = LanguageParser.TranslateLanguageID("06900059");
        // Awake runs before Start subscribes, so this first read covers the balance held before
        // any change event arrives.
        RefreshNewCurrency();
    }

    void OnEnable()
    {
        CheckBtnState();
        sNewCurrency = this;
    }

    void OnDisable()
    {
        sNewCurrency = null;
    }

    void OnDestroy()
    {
        PlayerInfo.Instance.DelEventListener(this);
    }

    public void RefreshNewCurrency()
    {
        int newCurrency = PlayerInfo.NewCurrency;
        UIHelper.SetLabelText(curValue, newCurrency.ToString());
    }

    static void returnCallback()
    {
        UIManager.backToHome();
    }

    void OnClickAddBtn(GameObject go)
    {
        GameObject curMainUI = UIManager.CurShowMainUI;
        string curUIName = curMainUI ? curMainUI.name : "UIFunction_new";// 如果当前主界面为空，就默认为UIFunction_new

        UIManager.HideUI(curUIName); // 当前首页界面隐藏
        // 跳转到商店界面
        UIShopCounter.TabPage = E_UIShopCounterTabPage.Discount;
        // TabPage is set before ShowUI so the shop panel finds the Discount tab already chosen
        // when it opens.
        GameObject shopCounterPanel = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIShopCounter");

        //不可以直接 == UIHelper.CurMainUI，如果在主界面上点击商店，会出错
        bool isUIShopCounter = curMainUI && curMainUI.name == "UIShopCounter";
        // The return callback re-shows the hidden UI by name. It is not set when that UI was
        // already UIShopCounter.
        if (!isUIShopCounter)
        {
            shopCounterPanel.GetComponent<UIBase>().setReturn(delegate() {
                //商店返回进来的是没有隐藏之前的主界面
                UIManager.ShowUI(curUIName);
            });
        }
    }

    void CheckBtnState()
    {
        // Runs on each OnEnable. It only hides the button while the tutorial step is unfinished
        // and never makes it visible again, so otherwise the prefab's state applies.
        if (!PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1103_BuySniper, 1))
            UIHelper.SetVisible<UIButton>(m_add_btn, false);
    }

    public string ListenerName()
    {
        return "UINewCurrency";
    }

    public void OnEvent(string event_name, object event_sender, object event_args)
    {
        if (event_name == "EVENT_ACCOUNT_HEJIN_CHANGED")
            RefreshNewCurrency();
    }
}
