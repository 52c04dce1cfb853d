/*
 * Weapon purchase screen driven by static state: callers set mShopmentType, weaponTemplate and
 * commodity before showing it, and every refresh reads them. For the Nature shop type, each enable
 * rebuilds the weapon model, price, name and quality. For any type it also fills the base and
 * fully upgraded attribute tables. The buy button checks funds for coin or crystal prices and
 * sends a buy request, or starts an in-app purchase for Type5 prices. The screen registers with
 * UIManager as an event listener, so a matching recharge event closes it. Return and purchase
 * success only hide the screen, and the next enable refreshes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIShopWeaponBuy : UIBase, NEventSystem.ffIEventListener {
    /// <summary>
    /// Static, so the value set before opening carries across instances; only Nature loads the
    /// model, the price and the base info.
    /// </summary>
    [UnityEngine.HideInInspector]
    public static ShopmentType mShopmentType = ShopmentType.Nature;
    static void returnCallback() {
        UIManager.SetUIVisible("UIShopWeaponBuy", true);
    }

    /// <summary>
    /// 教学界面
    /// </summary>
    public GameObject m_TeachingClick;

    #region Variable Member
    /// <summary>
    /// Both are set by the caller before the screen is shown: weaponTemplate drives the model and
    /// attributes, and commodity drives the price and the buy request.
    /// </summary>
    public static ItemTemplate weaponTemplate = null;
    public static ShopItemData commodity = null;

    /// <summary>
    /// Assigned in Start, so it stays null until the screen has started once.
    /// </summary>
    public static UIShopWeaponBuy m_Instance;
    /// <summary>
    /// 武器根节点
    /// </summary>
    public GameObject weaponRootNode;                 

    public UILabel m_weaponName_label;              //武器名
    public UILabel m_weaponQuality_label;           //武器品质
    public UILabel m_weaponType_label;              //武器类型    
    public UILabel m_weaponDesc_label;              //武器描述
    public UILabel[] m_initAttr_labels;             //初始属性
    public UILabel[] m_maxAttr_labels;              //满属性
    public UISprite m_wepaonm_gradeLevel_sprite;    //武器品阶    
    #endregion

    #region 货币
    public UISprite moneyIcon;
    public UILabel  Money;
    public GameObject Buy;
    #endregion

    #region 返回
    public UIButton  returnBtn;
    #endregion

    // 武器品质颜色
    public Color[] eachColor;

    // Camera
    public Camera mainCamera;

    [HideInInspector]
    public UITeach_Click m_UITeach_Click;

    #region Mono
    protected override void Awake() {
        RegisterEvent();
    }

    protected override void RegisterEvent() {
        // Buy is a plain GameObject, so its click goes through UIEventListener rather than the
        // button helper.
        UIEventListener.Get(Buy).onClick = OnClickBuy;
        UIHelper.AddBtnClickEventListener(returnBtn, OnClickReturnBtn);
    }

    void OnClickReturnBtn(GameObject go) {
        // The shop counter is set to reopen on its weapon tab before the return logic runs; the
        // screen is then hidden rather than destroyed.
        UIShopCounter.TabPage = E_UIShopCounterTabPage.Weapon;
        HandleReturnLogic();
        UIManager.SetUIVisible("UIShopWeaponBuy", false);
    }

    void OnClickBuy(GameObject go) {
        // A negative id blocks every purchase path.
        if (commodity.id >= 0) {
            if (commodity.money_type == (int)MoneyTemplate.MoneyType2.WinCoin) {
                // check_money gets 0 for WinCoin here and 1 for CrystalCoin below; the buy request
                // goes out only when it returns true.
                bool ret = PlayerInfo.check_money(0, commodity.sellprice);
                if (ret) {
                    LS.LocalServer.Inst.Request(new LS.MsgBuyWeapon(commodity.id));
                }
            }
            else if (commodity.money_type == (int)MoneyTemplate.MoneyType2.CrystalCoin) {
                bool ret = PlayerInfo.check_money(1, commodity.sellprice);
                if (ret) {
                    LS.LocalServer.Inst.Request(new LS.MsgBuyWeapon(commodity.id));
                }
            }
            else if (commodity.money_type == (int)MoneyTemplate.MoneyType2.Type5) {
                // For Type5, sellprice is the IAP product id. On success a recharge is requested,
                // and OnEvent closes the screen when the matching product event arrives.
                var product_detail = PlayerInfo_IAP.GetProduct(commodity.sellprice);
                var iconfig = product_detail != null ? PlayerInfo_IAP.GetIAP(product_detail.iapId) : null;
                LS.WebServer.Inst.StartIAP(iconfig, product_detail.productName, (success) => {
                    if (success)
                        LS.LocalServer.Inst.Request(new LS.MsgRechage(product_detail.productId));
                });
            }
        }
    }

    /// <summary>
    /// Unity runs Start after the first OnEnable, so on the first show InitMember and
    /// InitWeaponBaseInfo run twice; the linkID check in LoadAndSetRebulidWeapon keeps the second
    /// pass from reloading the model.
    /// </summary>
    void Start() {
        UIManager.AddEventListener(this);
        InitMember();
        m_Instance = this;
        InitWeaponBaseInfo();
    }

    void OnDestroy() {
        // Removes the listener added in Start.
        UIManager.DelEventListener(this);
    }

    void OnEnable() {
        // During the sniper-buying tutorial, the teaching overlay is shown and the return button's
        // collider is disabled, so that button stops receiving clicks.
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_BuySniper)) {
            UIHelper.SetVisible(m_TeachingClick, true);
            UIManager.TriggerEventListener("EVENT_UI_HOMEBTN", null, true);
            returnBtn.GetComponent<BoxCollider>().enabled = false;
        }
        mainCamera.depth = 5;
        // Labels are deactivated here and reactivated in TypeWriter after the effect is added.
        SetUILableFalse();
        InitMember();
        InitWeaponBaseInfo();
        RefreshAttribute();
        TypeWriter();
        UIHelper.SetVisible(Money, true);
        UIHelper.SetVisible(moneyIcon, true);
        UIHelper.SetVisible(Buy, true);
    }
    #endregion

    /// <summary>
    /// 初始化成员 
    /// </summary>
    void InitMember() {
        vWeaponMinPoint = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        vWeaponMaxPoint = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        UIHelper.SetVisible(weaponRootNode, true);

        // Only the Nature type loads the model and sets the price, and in that case commodity and
        // weaponTemplate must be set.
        if (mShopmentType == ShopmentType.Nature) {
            LoadAndSetRebulidWeapon();
            UIHelper.SetMoney(moneyIcon, Money, commodity.money_type, commodity.sellprice);
        }
    }

    /// <summary>
    /// 装载、设置武器模型  load and set weapon 
    /// </summary>
    
    int curWeaponID = -1;
    private void LoadAndSetRebulidWeapon() {
        // Reloads only when no model exists or the template's linkID has changed. Reopening with
        // linkID 12 after 12 keeps the model, while switching to another id destroys the old one
        // and loads the new one. If loading returns null, mCurWeapon stays null and the next call
        // tries again.
        if (mCurWeapon == null || curWeaponID != weaponTemplate.linkID) {
            if (mCurWeapon != null) {
                Destroy(mCurWeapon);
            }
            mCurWeapon = WeaponAssembly.LoadWeaponModel(weaponTemplate.linkID);
            if (mCurWeapon != null) {
                curWeaponID = weaponTemplate.linkID;
                // Passing false keeps the model's local position, rotation and scale relative to
                // weaponRootNode.
                mCurWeapon.transform.SetParent(weaponRootNode.transform, false);
                mCurWeapon.transform.localEulerAngles = new Vector3(270, 85, 0);
            }
        }
    }

    GameObject mCurWeapon;
    Vector3 vWeaponMinPoint;
    Vector3 vWeaponMaxPoint;

    private void RefreshAttribute() {


        // 武器各属性，设置
        Dictionary<int, int> dict = PlayerInfo_Weapon.GetAttrsByLevelStar(weaponTemplate.id, 0, 0);
        float _sum = 0f;
        // The first pass uses advance 0 and star 0; the second pass below uses the template's
        // maximum levels. Label i shows ATTR_SHOW_ORDER_NORMAL[i], and a key missing from dict
        // throws.
        for (int i = 0; i < G_CONST.ATTR_SHOW_ORDER_NORMAL.Length; ++i) {
            int key = G_CONST.ATTR_SHOW_ORDER_NORMAL[i];
            int attr = dict[key];
            // Keys 6 and 7 are divided by 1000 for display, so 1500 shows as 1.5; all other keys
            // are shown as integers.
            if (key == 6 || key == 7) {

                UIHelper.SetLabelText(m_initAttr_labels[i], string.Format(LanguageParser.TranslateLanguageID("id#weaponAttr_" + key), attr / 1000f));

            }
            else {

                UIHelper.SetLabelText(m_initAttr_labels[i], string.Format(LanguageParser.TranslateLanguageID("id#weaponAttr_" + key), attr));

            }
            // Item.power of each attribute is summed as a float, and the total is truncated to int
            // into label slot 8, so each label array needs at least nine entries.
            _sum += Item.power(key, attr, weaponTemplate.subType);
        }
        UIHelper.SetLabelText(m_initAttr_labels[8], string.Format(LanguageParser.TranslateLanguageID("id#460"), (int)_sum));

        // Same display as above, at the maximum advance and star levels allowed by the template's
        // advanceup and starup.
        dict = PlayerInfo_Weapon.GetAttrsByLevelStar(weaponTemplate.id, Item.MaxAdvanceLevel(weaponTemplate.advanceup), Item.MaxStarLevel(weaponTemplate.starup));
        _sum = 0f;
        for (int i = 0; i < G_CONST.ATTR_SHOW_ORDER_NORMAL.Length; ++i) {
            int key = G_CONST.ATTR_SHOW_ORDER_NORMAL[i];
            int attr = dict[key];
            if (key == 6 || key == 7) {

                UIHelper.SetLabelText(m_maxAttr_labels[i], string.Format(LanguageParser.TranslateLanguageID("id#weaponAttr_" + key), attr / 1000f));

            }
            else {

                UIHelper.SetLabelText(m_maxAttr_labels[i], string.Format(LanguageParser.TranslateLanguageID("id#weaponAttr_" + key), attr));

            }
            _sum += Item.power(key, attr, weaponTemplate.subType);

        }
        UIHelper.SetLabelText(m_maxAttr_labels[8], string.Format(LanguageParser.TranslateLanguageID("id#460"), (int)_sum));

    }

    /// <summary>
    /// 根据武器名获取武器模版
    /// </summary>
    /// <returns>成功 武器模版, 失败 null</returns>
    private ItemTemplate GetWeaponTemplate(int itemid) {
        ItemTemplate itemTemplate = null;
        // Returns null when the template lookup fails.
        if (Item.GetItemTemplate(itemid, out itemTemplate)) {
            return itemTemplate;
        }
        return null;
    }

    /// <summary>
    /// 初始化武器基本信息
    /// </summary>
    private void InitWeaponBaseInfo() {
        if (mShopmentType == ShopmentType.Nature) {
            // quality is 1-based: quality 1 picks eachColor[0], so eachColor needs one entry per
            // quality value.
            UIHelper.SetLabelColor(m_weaponName_label, eachColor[weaponTemplate.quality - 1]);
            UIHelper.SetLabelColor(m_weaponQuality_label, eachColor[weaponTemplate.quality - 1]);
            UIHelper.SetLabelText(m_weaponName_label, weaponTemplate.name);
            UIHelper.SetLabelText(m_weaponQuality_label, "id#weaponQuality_" + weaponTemplate.quality);
            // The quality label is moved to x equal to the name label's width, which places it
            // right after the name at the same height.
            m_weaponQuality_label.transform.localPosition = new Vector2(m_weaponName_label.width, m_weaponQuality_label.transform.localPosition.y);
            UIHelper.SetLabelText(m_weaponType_label, E_WEAPON.enum_name(weaponTemplate.subType));
            UIHelper.SetLabelText(m_weaponDesc_label, LanguageParser.TranslateLanguageID(weaponTemplate.desc));
            // The sprite name is "grade_" plus the grade, e.g. grade 3 gives "grade_3".
            UIHelper.SetSprite(m_wepaonm_gradeLevel_sprite, "grade_" + weaponTemplate.grade);
        }
    }

    /// <summary>
    /// 显示金币不足信息框
    /// </summary>
    public void ShowUnIncreaseMessageBox(string title, string content) {
        string button_id = null;
        // The left button text is a fixed language id; title is translated as the right button's
        // text and content as the message.
        string bt_left = LanguageParser.TranslateLanguageID("06900057");
        string bt_right = LanguageParser.TranslateLanguageID(title);
        string msg = LanguageParser.TranslateLanguageID(content);
        string tip_icon = null;
        // Both buttons hide UITip and restore the camera depth to 5.
        UIHelper.showMessageBox(button_id, bt_left, bt_right, msg, tip_icon, DiscontentLeftBtn, DiscontentRightBtn, Vector3.zero);
    }

    /// <summary>
    /// 为武器名和价格添加打字机效果
    /// </summary>
    void TypeWriter() {
        // Effects are added while the labels are inactive (see SetUILableFalse), and the labels
        // are then activated.
        m_weaponName_label.gameObject.AddComponent<TypewriterEffect>();
        Money.gameObject.AddComponent<TypewriterEffect>();
        m_weaponName_label.gameObject.SetActive(true);
        Money.gameObject.SetActive(true);
        m_weaponName_label.gameObject.SetActive(true);
    }

    /// <summary>
    /// 设置文本，默认不显示
    /// </summary>
    void SetUILableFalse() {
        m_weaponName_label.gameObject.SetActive(false);
        Money.gameObject.SetActive(false);
        m_weaponName_label.gameObject.SetActive(false);
    }

    #region UI事件
    void DiscontentLeftBtn() {
        UIManager.HideUI("UITip");
        mainCamera.depth = 5;
    }
    void DiscontentRightBtn() {
        UIManager.HideUI("UITip");
        mainCamera.depth = 5;
    }
    #endregion

    #region Other Function
    /// <summary>
    /// Hides the price and buy button, then the screen; OnEnable shows them again the next time the
    /// screen opens.
    /// </summary>
    public void ClickPurchaseBtnSuccess() {
        UIHelper.SetVisible(Money, false);
        UIHelper.SetVisible(moneyIcon, false);
        UIHelper.SetVisible(Buy, false);
        UIManager.SetUIVisible("UIShopWeaponBuy", false);
    }
    #endregion
    #region ffIEventListener implement

    public string ListenerName() {
        // The full type name identifies this listener to UIManager.
        return GetType().FullName;
    }

    public void OnEvent(string event_name, object event_sender, object event_args) {
        if (event_name == "EVENT_BUY_RECHARGE_PRODUCT") {
            C_IAPProductDetail commodity_iap = (C_IAPProductDetail)event_args;
            // Only a recharge whose productId equals commodity.sellprice, the product started in
            // OnClickBuy, closes the screen; events for other products are ignored.
            if (commodity_iap.productId == commodity.sellprice) {
                UIShopCounter.TabPage = E_UIShopCounterTabPage.Weapon;
                HandleReturnLogic();
                UIManager.DestroyUI("UIShopWeaponBuy");
            }
        }
    }
    #endregion
}
