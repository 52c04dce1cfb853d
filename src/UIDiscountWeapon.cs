/*
 * Shows one discounted weapon in one of two panels. ShowForUse pauses the game and offers to equip
 * it as a trial weapon; ShowForBuy shows its price and lets the player start an in-app purchase.
 * Both methods store the entry in the static commodity field, which the click handlers read later,
 * so a Show method must run before any button is clicked. Continue resumes the game and destroys
 * the window, close destroys it through UIManager, and destruction runs the shared return logic.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 折扣武器界面
/// </summary>
public class UIDiscountWeapon : UIBase {
    public static int weapon_oid;
    public int weapon_tid;

    public static Dictionary<int, int> weapon_Oldattrs = null;

    [SerializeField] C_DiscountWeapon_Use discountUseInfo = default;

    [SerializeField] C_DiscountWeapon_Buy discountBuyInfo = default;

    /// <summary>
    /// Static, so the last shown entry is shared across instances and outlives the window.
    /// </summary>
    public static ShopItemData_DiscountWeapon commodity = null;

    static void returnCallback() {
        UIManager.SetUIVisible("UIDiscountWeapon", true);
    }

    /// <summary>
    /// Handlers are bound in Awake, before any Show call fills the panels.
    /// </summary>
    protected override void Awake() {
        RegisterEvent();
    }

    protected override void RegisterEvent() {
        UIHelper.AddBtnClickEventListener(discountUseInfo.btnUse, OnClickContinue);
        UIHelper.AddBtnClickEventListener(discountBuyInfo.btnClose, OnClickClose);
        UIHelper.AddBtnClickEventListener(discountBuyInfo.btnBuy, OnClickBuy);
    }

    void OnDestroy() {
        HandleReturnLogic();
    }

    /// <summary>
    /// 点击继续回调
    /// </summary>
    /// <param name="go">Go.</param>
    void OnClickContinue(GameObject go) {
        // Clearing the button's handlers first means later clicks no longer reach this method
        // while the object waits to be destroyed.
        discountUseInfo.btnUse.onClick = null;

        if (go == discountUseInfo.btnUse.gameObject) {
            // Only the use button equips. The trial weapon is stored on PlayerInfo before the
            // controller equips it.
            PlayerInfo.SetFakedWeapon(commodity);
            PlayerController.Instance.EquipFakeWeapon();
        }
        // Resumes the pause started by ShowForUse on either path.
        GameManager.ResumeGame();
        Destroy(gameObject);
    }

    /// <summary>
    /// 点击关闭回调
    /// </summary>
    /// <param name="go">Go.</param>
    void OnClickClose(GameObject go) {
        UIManager.DestroyUI("UIDiscountWeapon");
    }

    /// <summary>
    /// 点击购买回调
    /// </summary>
    /// <param name="go">Go.</param>
    void OnClickBuy(GameObject go) {
        // Only entries with a non-negative id priced in currency Type5 start a purchase, and
        // sellprice is looked up as the IAP product id. Other currencies do nothing here.
        if (commodity.id >= 0 && commodity.money_type == (int)MoneyTemplate.MoneyType2.Type5) {
            var product_detail = PlayerInfo_IAP.GetProduct(commodity.sellprice);
            var iconfig = product_detail != null ? PlayerInfo_IAP.GetIAP(product_detail.iapId) : null;
            LS.WebServer.Inst.StartIAP(iconfig, product_detail.productName, (success) => {
                // On success, a recharge for the product id is requested from the local server.
                if (success)
                    LS.LocalServer.Inst.Request(new LS.MsgRechage(product_detail.productId));
            });
        }
    }

    /// <summary>
    /// 使用武器
    /// </summary>
    /// <param name="_commodity"></param>
    public void ShowForUse(ShopItemData_DiscountWeapon _commodity) {
        // The game stays paused until OnClickContinue resumes it.
        GameManager.PauseGame();
        commodity = _commodity;
        ItemTemplate item = null;
        // The template's translated description, name, weapon type name and large icon, plus the
        // entry's score, fill the use panel.
        bool success = Item.GetItemTemplate(commodity.itemId, out item);

        UIHelper.SetLabelText(discountUseInfo.labelDetail, LanguageParser.TranslateLanguageID(item.desc));
        UIHelper.SetLabelText(discountUseInfo.labelName, item.name);
        UIHelper.SetLabelText(discountUseInfo.labelType, E_WEAPON.enum_name(item.subType));
        UIHelper.SetLabelText(discountUseInfo.labelScore, commodity.score.ToString());
        UIHelper.SetSprite(discountUseInfo.spriteWeapon, item.iconForWeaponLarge);
        // Showing the use panel and hiding the buy panel keeps the two panels exclusive;
        // ShowForBuy does the reverse.
        UIHelper.SetVisible(discountUseInfo.root, true);
        UIHelper.SetVisible(discountBuyInfo.root, false);
    }

    /// <summary>
    /// 购买武器
    /// </summary>
    /// <param name="_commodity"></param>
    public void ShowForBuy(ShopItemData_DiscountWeapon _commodity) {
        commodity = _commodity;
        weapon_tid = commodity.itemId;
        ItemTemplate item = null;
        bool success = Item.GetItemTemplate(commodity.itemId, out item);

        UIHelper.SetLabelText(discountBuyInfo.labelDetail, LanguageParser.TranslateLanguageID(item.desc));
        UIHelper.SetLabelText(discountBuyInfo.labelName, item.name);
        UIHelper.SetLabelText(discountBuyInfo.labelType, E_WEAPON.enum_name(item.subType));
        UIHelper.SetLabelText(discountBuyInfo.labelScore, commodity.score.ToString());
        UIHelper.SetSprite(discountBuyInfo.spriteWeapon, item.iconForWeaponLarge);
        // The entry's special string is used directly as the title sprite name.
        UIHelper.SetSprite(discountBuyInfo.spriteTitle, _commodity.special);

        // Only Type5 prices show the IAP price root with the config's str_pay_cny text and hide
        // the old-price root. For other currencies both roots are left as they were.
        if (commodity.money_type == (int)MoneyTemplate.MoneyType2.Type5) {
            UIHelper.SetVisible(discountBuyInfo.rootPriceIAP, true);
            var product_detail = PlayerInfo_IAP.GetProduct(commodity.sellprice);
            var iconfig = product_detail != null ? PlayerInfo_IAP.GetIAP(product_detail.iapId) : null;
            UIHelper.SetLabelText(discountBuyInfo.labelDiscountPrice_IAP, iconfig.str_pay_cny);
            UIHelper.SetVisible(discountBuyInfo.rootPriceIAP_Old, false);
        }

        UIHelper.SetVisible(discountUseInfo.root, false);
        UIHelper.SetVisible(discountBuyInfo.root, true);
    }

    #region Other Data Types
    /// <summary>
    /// 内嵌类
    /// </summary>
    [System.Serializable]
    class C_DiscountWeapon_Use {
        /// <summary>
        /// References for the use panel, assigned in the Unity inspector through the SerializeField
        /// field above.
        /// </summary>
        public GameObject root;
        public UIButton btnUse;
        public UILabel labelDetail;
        public UILabel labelName;
        public UILabel labelType;
        public UILabel labelScore;
        public UISprite spriteWeapon;
    }

    /// <summary>
    /// Buy panel references; ShowForBuy toggles the two price roots only for IAP prices.
    /// </summary>
    [System.Serializable]
    class C_DiscountWeapon_Buy {
        public GameObject root;
        public GameObject btnClose;
        public UIButton btnBuy;
        public UILabel labelDetail;
        public UILabel labelName;
        public UILabel labelType;
        public UILabel labelScore;
        public UISprite spriteTitle;
        public UISprite spriteWeapon;
        public GameObject rootPriceIAP;
        public UILabel labelDiscountPrice_IAP;
        public GameObject rootPriceIAP_Old;
        public UILabel labelDiscountPrice_IAP_Old;
    }
    #endregion
}
