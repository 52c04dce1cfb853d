/*
 * Fills one mall commodity card and sends the purchase request. Show looks up the box and
 * commodity templates by id. Only when both are found does it store the ids and fill in the name,
 * images, contained items, description and price, and then call refreshBuyCount. refreshBuyCount
 * reads both templates again by the stored ids, sets the hot, discount, time-limit and count-limit
 * markers from bit flags in commodityState, and then sets the purchase-limit label. The buy button
 * checks money before sending a buy request for this commodity.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using LS;

public class UIMallCommodity : UIBase
{
    public UILabel m_name_label;
    public UISprite m_quality_sprite;

    public UISprite m_boxImage_sprite;

    public UILabel m_desc_label;

    public UILabel m_purchaseRestrictionsNode_label;
    public UILabel m_purchaseRestrictions_label;

    /// <summary>
    /// Purchase limit copied from the commodity template; -1 is shown as unlimited.
    /// </summary>
    int purchaseRestrictions;

    public UILabel m_price_label;

    public UIButton m_buy_btn;
    public UIButton m_tips_btn;

    [HideInInspector]
    public int m_commodityTemplateid;
    [HideInInspector]
    public int m_boxTemplateid;
    [HideInInspector]
    public int m_boxItemid;
    [NonSerialized]
    public int m_boxType;

    public GameObject[] m_items;
    public GameObject m_itemRoot;

    public GameObject m_lock_gameobject;
    int UnlockVipLv;
    public UILabel m_lock_label;

    public UILabel uiLabelPrice;
    public UILabel uiLabelDiscountPrice;
    public GameObject uiDiscountRoot;

    public GameObject uiHotTag;

    public GameObject uiRootTimeLimit;
    public UILabel uiLabelTimeLimit;

    public GameObject uiRootCountLimit;
    public UILabel uiLabelCountLimit;

    private string m_showType;

    // Use this for initialization
    void Start()
    {
        RegisterEvent();
    }

    /// <summary>
    /// Only the buy button is wired here; the tips button gets its callback in Show.
    /// </summary>
    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(m_buy_btn, OnClickBuyBtn);
    }
	
    // Update is called once per frame
    void Update()
    {

    }

    public void Show(int commodityTemplateid, int boxTemplateid, UIEventListener.VoidDelegate tipsCallback, int boxItemID, string showType)
    {
        m_showType = showType;

        commodityTemplate commodity_template = new commodityTemplate();
        BoxTemplate box_template = new BoxTemplate();
        if (Mall.GetBoxTemplate(boxTemplateid, out box_template) && Mall.GetTemplate(commodityTemplateid, out commodity_template, m_showType))
        {
            m_commodityTemplateid = commodityTemplateid;
            m_boxTemplateid = boxTemplateid;
            m_boxItemid = boxItemID;

            UIHelper.SetLabelText(m_name_label, box_template.name);
            UIHelper.SetSprite(m_quality_sprite, box_template.quality);
            UIHelper.SetSprite(m_boxImage_sprite, box_template.boxImage);
            // Each icon entry gives a sprite name and an x and y offset. The sprites are added
            // under the box image with depth 4 plus their index.
            for (int i = 0; i < box_template.icons.Count; ++i)
            {
                var icon = box_template.icons[i];
                GameObject gobj = new GameObject("itemIcon", new Type[] { typeof(UISprite) });
                gobj.transform.SetParent(m_boxImage_sprite.transform,false);
                gobj.transform.localPosition = new Vector3(icon.Value[0], icon.Value[1], 0);
                UIHelper.SetSprite(gobj.GetComponent<UISprite>(), icon.Key, "Atlases/UIShopBtn/UIShopBtn");
                gobj.GetComponent<UISprite>().MakePixelPerfect();
                gobj.GetComponent<UISprite>().depth = 4+i;
            }

            m_boxType = box_template.boxType;
            // Every slot is hidden first, and only the first itemIDs.Count slots are shown again,
            // so any extra slots stay hidden.
            for (int i = 0; i < m_items.Length; ++i)
            {
                UIHelper.SetVisible(m_items[i], false);

                if (i < box_template.itemIDs.Count)
                {
                    UIHelper.SetVisible(m_items[i], true);
                    ItemTemplate item_template = new ItemTemplate();
                    // The item id is the first value of each itemIDs entry.
                    if(Item.GetItemTemplate(box_template.itemIDs[i][0],out item_template))
                    {
                        UIHelper.SetLabelText(m_items[i].GetComponentInChildren<UILabel>(),item_template.name);
                        UIHelper.SetSprite(m_items[i].GetComponent<UISprite>(), item_template.coloricon);
                        UIHelper.SetSprite(m_items[i].GetComponentsInChildren<UISprite>()[1], item_template.icon);//子节点1是icon

                        // Set again for each filled slot, so the last one wins: three items leave
                        // the root at x 170 - 84 = 86.
                        m_itemRoot.transform.localPosition = new Vector2(170 - 42*i, 0);
                    }
                }
            } 

            UIHelper.SetLabelText(m_desc_label, box_template.desc);
            UIHelper.SetLabelText(m_price_label, commodity_template.sellprice.ToString());

            purchaseRestrictions = commodity_template.purchaseRestrictions;

            refreshBuyCount();

            UIHelper.AddBtnClickEventListener(m_tips_btn, tipsCallback);
        }
    }

    void OnEnable()
    {
        // The lock overlay starts hidden each time the card is enabled.
        UIHelper.SetVisible(m_lock_gameobject, false);
    }

    /// <summary>
    /// Uses the ids and show type stored by Show, so it must run after Show.
    /// </summary>
    public void refreshBuyCount()
    {
        commodityTemplate commodity_template = new commodityTemplate();
        BoxTemplate box_template = new BoxTemplate();
        if (Mall.GetBoxTemplate(m_boxTemplateid, out box_template) && Mall.GetTemplate(m_commodityTemplateid, out commodity_template, m_showType))
        {
            // Bit 1 of commodityState marks a hot item.
            UIHelper.SetVisible(uiHotTag, ((box_template.commodityState & 1) != 0));

            int timeLimit = -1;
            // Remaining time is fetched only when bit 8 (time limit) or bit 2 (discount) is set.
            // The state is passed by ref, so the call can change it.
            if ((box_template.commodityState & 8) != 0 || (box_template.commodityState & 2) != 0)
            {
                timeLimit = StoreDynamicInfo.LeftTimeLimit(ref box_template.commodityState, m_boxTemplateid);
            }

            if ((box_template.commodityState & 2) == 0)
            {
                UIHelper.SetVisible(uiDiscountRoot, false);
            }
            else
            {
                // A discount also shows the template price, beside the sellprice that the discount
                // label always shows.
                UIHelper.SetVisible(uiDiscountRoot, true);
                UIHelper.SetLabelText(uiLabelPrice, commodity_template.price.ToString());
            }

            int costPrice = commodity_template.sellprice;
            UIHelper.SetLabelText(uiLabelDiscountPrice, costPrice.ToString());

            if ((box_template.commodityState & 8) == 0)
            {
                UIHelper.SetVisible(uiRootTimeLimit, false);
            }
            else
            {
                UIHelper.SetVisible(uiRootTimeLimit, true);
                // Remaining seconds are divided by 86400 and increased by one: 90000 seconds shows
                // 2, and 3600 seconds shows 1.
                UIHelper.SetLabelText(uiLabelTimeLimit, string.Format(LanguageParser.TranslateLanguageID("id#732"), timeLimit / (24 * 3600) + 1));
            }


            if ((box_template.commodityState & 4) == 0)
            {
                UIHelper.SetVisible(uiRootCountLimit, false);
            }
            else
            {
                UIHelper.SetVisible(uiRootCountLimit, true);
                // Remaining stock is the total count minus the sold count for this box id.
                StoreDynamicCountLimit countLimit = StoreDynamicInfo.mapStoreItemCountLimit[m_boxTemplateid];
                UIHelper.SetLabelText(uiLabelCountLimit, string.Format(LanguageParser.TranslateLanguageID("id#733"), countLimit.totalCount - countLimit.soldCount));
            }

            if (purchaseRestrictions == -1)
            {
                UIHelper.SetLabelText(m_purchaseRestrictions_label, "∞");
            }
            else
            {
                int availableTimes;
                Dictionary<int, int> mallRecord = PlayerInfo.MallDiscountInfo;
                // The recorded value is subtracted from the limit: a limit of 5 with a record of 2
                // shows 3/5. A result of 0 disables the buy button and turns both labels red.
                if (mallRecord.TryGetValue(m_commodityTemplateid, out availableTimes))
                {
                    int count = purchaseRestrictions - availableTimes;
                    UIHelper.SetLabelText(m_purchaseRestrictions_label, count.ToString() + "/" + purchaseRestrictions.ToString());
                    if (count == 0)
                    {
                        m_buy_btn.isEnabled = false;
                    }

                    if (count == 0)
                    {
                        UIHelper.SetLabelColor(m_purchaseRestrictionsNode_label, new Color(1, 0, 0));
                        UIHelper.SetLabelColor(m_purchaseRestrictions_label, new Color(1, 0, 0));
                    }
                    else
                    {
                        UIHelper.SetLabelColor(m_purchaseRestrictionsNode_label, new Color(1, 1, 1));
                        UIHelper.SetLabelColor(m_purchaseRestrictions_label, new Color(1, 1, 1));
                    }
                }
                else
                {
                    // Without a record the full limit is shown, for example 5/5.
                    UIHelper.SetLabelText(m_purchaseRestrictions_label, purchaseRestrictions.ToString() + "/" + purchaseRestrictions.ToString());
                }
            }
        }
    }

    void OnClickBuyBtn(GameObject go)
    {
        commodityTemplate commodity_template = new commodityTemplate();
        Mall.GetTemplate(m_commodityTemplateid, out commodity_template, m_showType);
        // Buying stops here if check_money fails; otherwise one request goes to the local server
        // with this commodity id.
        if (!PlayerInfo.check_money(1, commodity_template.sellprice, true))
            return;

        LS.LocalServer.Inst.Request(new MsgBuyCommodity(m_commodityTemplateid, 1));
    }
}
