/*
 * Shows one shop entry for a skill item (mcommodity) as a toggle row, buys it, and keeps its
 * use-count label current. Awake wires the purchase and toggle clicks, while Start and OnDestroy
 * add and remove this object as a PlayerInfo_Skill listener so OnEvent can refresh the count. A
 * toggle click is forwarded to OnClickToggle and, during matching tutorial steps, also finishes
 * the step and restyles the stand-by screen. A purchase is dispatched by money_type: two types
 * check the player's currency and send MsgBuySkill, and another starts an in-app purchase whose
 * success sends a recharge request.
 */
using NEventSystem;
using System.Runtime.CompilerServices;
using UnityEngine;

public class UIStandySkillItem : UIBase, ffIEventListener
{
    public UISprite icon;
    public UISprite tweenIcon;
    public UISprite priceIcon;
    public UILabel num;
    public UILabel sellName;
    public UILabel sellNum;
    public UILabel desc;
    public UILabel priceLabel;
    public GameObject purchaseBtn;
    public UIToggle toggle;
    public GameObject m_LockRoot;

    /// <summary>
    /// Must be assigned before any click or refresh, since the click handlers and GetSkillData read
    /// it directly.
    /// </summary>
    [HideInInspector]
    public ShopItemData mcommodity;

    /// 设置此Toggle是否进入选中状态回调
    [HideInInspector]
    public T_OnClickToggle OnClickToggle;
    public delegate void T_OnClickToggle(UIToggle t, ShopItemData c, UISprite tweenIcon);

    protected override void Awake()
    {
        RegisterEvent();
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(purchaseBtn, OnClickPurchaseBtn); 
        if (toggle != null)
        {
            // Assigning onClick replaces any handler already set on that listener.
            UIEventListener.Get(toggle.gameObject).onClick = this.OnClick;  
        }
    }

    private void OnClick(GameObject go)
    {
        // Without a tweenIcon or a subscriber the click does nothing, including the tutorial
        // handling below.
        if (tweenIcon != null && OnClickToggle != null)
        {
            OnClickToggle(this.toggle, mcommodity, tweenIcon);

            // The outer test needs the commodity's item id to match an active tutorial of its own;
            // the inner chain then finishes the first active one of the three, checked in the
            // order below.
            if ((mcommodity.itemId == 107 && PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1104_BuyRPG))
                || (mcommodity.itemId == 101 && PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_BuyMedical))
                || (mcommodity.itemId == 103 && PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2101_BuyGrenade)))
            {
                if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1104_BuyRPG))
                {
                    PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_1104_BuyRPG);
                }
                else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_BuyMedical))
                {
                    PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_1105_BuyMedical);
                }
                else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2101_BuyGrenade))
                {
                    PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_2101_BuyGrenade);
                }

                // The stand-by screen is reached through a static reference and restyled only when
                // it exists: tutorial overlays hidden, continue button enabled with a new sprite
                // and a shadowed, recoloured label.
                if (UIStandBy.m_UIStandBy != null)
                {
                    UIHelper.SetVisible(UIStandBy.m_UIStandBy.m_TutorialClick.m_TutorialClickRoot, false);
                    UIHelper.SetVisible(UIStandBy.m_UIStandBy.m_TutorialClick.m_SD, false);
                    UIHelper.SetVisible(UIStandBy.m_UIStandBy.m_SkillSD, false);
                    UIStandBy.m_UIStandBy.m_Continue.GetComponent<UIButton>().isEnabled = true;
                    UIHelper.SetSprite(UIStandBy.m_UIStandBy.m_Continue, "Ten_Buy");
                    UILabel label = UIStandBy.m_UIStandBy.m_Continue.GetComponentInChildren<UILabel>();
                    label.effectStyle = UILabel.Effect.Shadow;
                    label.effectDistance = new Vector2(1f, 1f);
                    label.effectColor = new Color(1f, 0.8f, 0.08627451f);
                    UIHelper.SetLabelColor(label, new Color(0.18039216f, 0.0627451f, 0f));
                }
            }
        }
    }

    private void OnClickPurchaseBtn(GameObject go)
    {
        // Types 1 and 0 take the same path, each passing its own type to check_money; only a
        // passing check sends the buy request with the shop id.
        if (mcommodity.money_type == 1)
        {
            if (PlayerInfo.check_money(1, mcommodity.sellprice, true))
            {
                LS.MsgBuySkill req = new LS.MsgBuySkill();
                req.shopID = mcommodity.id;
                LS.LocalServer.Inst.Request(req);
            }
        }

        else if (mcommodity.money_type == 0)
        {
            if (PlayerInfo.check_money(0, mcommodity.sellprice, true))
            {
                LS.MsgBuySkill req = new LS.MsgBuySkill();
                req.shopID = mcommodity.id;
                LS.LocalServer.Inst.Request(req);
            }
        }

        else if (mcommodity.money_type == 5)
        {
            // For this type sellprice serves as the product key passed to GetProduct.
            var product = PlayerInfo_IAP.GetProduct(mcommodity.sellprice);
            var iap = product != null ? PlayerInfo_IAP.GetIAP(product.iapId) : null;

            // The recharge request is sent only when the purchase callback reports success.
            LS.WebServer.Inst.StartIAP(iap, product.productName, (bool success) =>
            {
                if (success)
                {
                    LS.LocalServer.Inst.Request(new LS.MsgRechage(product.productId));
                }
            });
        }
    }

    void Start()
    {
        PlayerInfo_Skill.AddEventListener(this);
    }

    void OnDestroy()
    {
        PlayerInfo_Skill.DelEventListener(this);
    }

    public void RefreshSkillNum()
    {
        // Leaves the label unchanged when either lookup in GetSkillData fails.
        if (GetSkillData() != null)
        {
            UIHelper.SetLabelText(num, GetSkillData().useTimes.ToString());
        }
    }

    public SkillData GetSkillData()
    {
        ItemTemplate t = null;
        SkillData skillData = null;
        // Two-step lookup: the item template from the commodity's item id, then the skill data by
        // the template's linkID; failure of either returns null.
        if (Item.GetItemTemplate(mcommodity.itemId, out t) && PlayerInfo_Skill.GetSkillData(t.linkID, out skillData))
        {
            return skillData;
        }

        return null;
    }

    private void CurrencyLeftBtn()
    {
        UIManager.HideUI("UITip");
    }

    private void CurrencyRightBtn()
    {
        UIManager.HideUI("UITip");
        UIHelper.GotoShop("UIStandBy", E_UIShopCounterTabPage.Recharge);
    }

    /// <summary>
    /// Uses the runtime type's full name, so every instance of this class reports the same listener
    /// name.
    /// </summary>
    public string ListenerName()
    {
        return GetType().FullName;
    }

    public void OnEvent(string event_name, object event_sender, object event_args)
    {
        // Any other event name is ignored.
        if (event_name == "EVENT_SKILL_COUNT_CHANGED")
        {
            RefreshSkillNum();
        }
    }

}
