/*
 * A single weapon card in the shop list. Its owner fills the labels, weaponTemplate and commodity,
 * and assigns OnClickShowBtn; pressing purchase hands that template and commodity back through the
 * callback.
 */
using UnityEngine;

public class UIShopWeaponItem : UIBase
{
    public UILabel type;
    public UILabel m_name;
    public UILabel money;
    public UISprite moneySprite;
    public UISprite icon;
    public UILabel m_desc_label;
    public UILabel m_initPower_label;
    public UILabel m_maxPower_label;
    public UISprite m_gradeLevel_sprite;
    public UISprite top;
    public GameObject purchase;
    [HideInInspector]
    public ItemTemplate weaponTemplate;
    public ShopItemData commodity;

    public UILabel uiLabelPrice;
    public UILabel uiLabelDiscountPrice;
    public GameObject uiDiscountRoot;

    public GameObject uiHotTag;

    public GameObject uiRootTimeLimit;
    public UILabel uiLabelTimeLimit;

    public GameObject uiRootCountLimit;
    public UILabel uiLabelCountLimit;

    /// <summary>
    /// storeID stays -1 until the owner copies the commodity id into it.
    /// </summary>
    [HideInInspector]
    public int storeID = -1;

    /// <summary>
    /// Must be assigned before purchase is pressed, because OnClickShow invokes it directly.
    /// </summary>
    public Callback<ItemTemplate, ShopItemData> OnClickShowBtn;

    void Start()
    {
        RegisterEvent();
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(purchase, OnClickShow);
    }

    private void OnClickShow(GameObject go)
    {
        OnClickShowBtn(weaponTemplate, commodity);
    }

    private static void returnCallback()
    {
        UIManager.SetUIVisible("UIShopCounter", true);
    }

    /// <summary>
    /// Hides the purchase button and the price label, leaving the card without a buy option.
    /// </summary>
    private void ClickPurchaseBtnSuccess()
    {
        UIHelper.SetVisible(purchase, false);
        UIHelper.SetVisible<UILabel>(money, false);
        UnityEditorDebugLog.PrintLog("run here while in teaching step,so refresh ui");
    }
}
