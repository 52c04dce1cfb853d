/*
 * Drives one item row in a shop list and the purchase popup it opens. Whoever fills the row
 * supplies item_template, m_TLTips, m_MoneyType, shopitem_index and a buyTip bound to the popup
 * widgets. Pressing purchase copies those values into the popup, lists the template's attributes
 * and scales the popup in. buyTip then records which item index and currency the popup was opened
 * for.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class UITLShopItem : UIBase
{
    public UILabel title;
    public UILabel titleNum;
    public UISprite iconSprite;
    public UISprite colorIconSprite;
    public UILabel money;
    public UISprite moneySprite;
    public UIButton purchaseBtn;
    public UISprite background;
    public UILabel puchaseLabel;
    public UISprite own;


    [HideInInspector]
    public ItemTemplate item_template;

    [HideInInspector]
    public Tips m_TLTips = new Tips();

    [HideInInspector]
    public C_Buy_Tip buyTip;

    public int m_MoneyType;
    private string[] attrimember;

    public string hasShopItemName = "ImageBk";
    public string notHasShopItemName = "CommonBk";

    [HideInInspector]
    public int shopitem_index = -1;

    /// <summary>
    /// Plain text snapshot of the row's item, copied into the popup labels on purchase; m_ExpendNum
    /// must parse as an integer.
    /// </summary>
    public class Tips
    {
        public string m_itemName;
        public string m_itemNum;
        public string m_haveItemNum;
        public string m_Comms;
        public string m_ExpendNum;
        public string m_itemIcon;
        public string m_itemQIcon;
    }

    [Serializable]
    public class Attirs
    {
        public UILabel attirName;
        public UILabel attirValue;
    }

    [Serializable]
    public class C_Buy_Tip
    {
        public GameObject root;
        public GameObject black;
        public UILabel m_itemName;
        public UILabel m_itemNum;
        public UILabel m_haveItemNum;
        public UILabel m_Comms;
        public UILabel m_ExpendNum;
        public UISprite m_ExpendIcon;
        public UISprite m_itemIcon;
        public UISprite m_itemQIcon;
        public List<Attirs> m_attrs;
        public UIButton buyButton;

        [HideInInspector]
        public int money_type;
        [HideInInspector]
        public int buy_shopitem_index = -1;
        [HideInInspector]
        public int m_Count = -1;
    }

    protected override void Awake()
    {
        RegisterEvent();
        // Caches 12 translated names for keys built as "077000" followed by 10 to 21, so the first
        // key is "07700010". GetAttrName maps id 1 to index 0 and returns empty text for ids below
        // 1; ids above 12 fall outside the array.
        attrimember = new string[12];
        int key = 10;
        for (int i = 0; i < attrimember.Length; i++)
        {
            attrimember[i] = LanguageParser.TranslateLanguageID("077000" + key);
            ++key;
        }
    }

    void Start()
    {
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(purchaseBtn, OnClickPurchaseBtn);
    }

    /// <summary>
    /// 点击‘购买’按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnClickPurchaseBtn(GameObject go)
    {
        // int.Parse throws FormatException if m_ExpendNum is not a whole number, before anything
        // in the popup changes.
        buyTip.m_Count = int.Parse(m_TLTips.m_ExpendNum);
        UIHelper.SetLabelText(buyTip.m_itemName, m_TLTips.m_itemName + "*" + m_TLTips.m_itemNum);
        UIHelper.SetLabelText(buyTip.m_itemNum, m_TLTips.m_itemNum);
        UIHelper.SetLabelText(buyTip.m_haveItemNum, string.Format(LanguageParser.TranslateLanguageID("OWN"), m_TLTips.m_haveItemNum));
        UIHelper.SetLabelText(buyTip.m_ExpendNum, m_TLTips.m_ExpendNum);
        UIHelper.SetLabelText(buyTip.m_Comms, m_TLTips.m_Comms);
        UIHelper.SetSprite(buyTip.m_itemIcon, m_TLTips.m_itemIcon);
        UIHelper.SetSprite(buyTip.m_itemQIcon, m_TLTips.m_itemQIcon);
        UIHelper.SetMoneySpriteIcon(buyTip.m_ExpendIcon, m_MoneyType);
        int curShowAttrNum = 0;
        // Fills the popup's attribute slots, in show_attr_ids order, with only the attributes the
        // template has; curShowAttrNum resumes each search after the last match. With 3 slots and
        // matches at positions 1 and 4 of a 6-entry list, slots 0 and 1 get those attributes. Slot
        // 2's search then runs off the end, so slot 2 and any later slots are hidden.
        for (int i = 0; i < buyTip.m_attrs.Count; i++)
        {
            int j = curShowAttrNum;
            for (; j < ItemTemplate.show_attr_ids.Length; j++)
            {
                if (item_template.HasAttr(ItemTemplate.show_attr_ids[j]))
                {
                    curShowAttrNum = j + 1;
                    UIHelper.SetLabelText(buyTip.m_attrs[i].attirName, E_ATTR.enum_name(ItemTemplate.show_attr_ids[j]));
                    UIHelper.SetLabelText(buyTip.m_attrs[i].attirValue, "+ " + Item.AttrValueStr(ItemTemplate.show_attr_ids[j], item_template));
                    buyTip.m_attrs[i].attirName.gameObject.SetActive(true);
                    buyTip.m_attrs[i].attirValue.gameObject.SetActive(true);
                    break;
                }
            }

            if (j == ItemTemplate.show_attr_ids.Length)
            {
                for (int k = i; k < buyTip.m_attrs.Count; k++)
                {
                    buyTip.m_attrs[k].attirName.gameObject.SetActive(false);
                    buyTip.m_attrs[k].attirValue.gameObject.SetActive(false);
                }
                break;
            }
        }
        // The tween is reset and re-enabled on each press, so the popup grows from scale 0 to 1
        // every time it opens.
        TweenScale tween = buyTip.root.GetComponent<TweenScale>();
        tween.from = new Vector3(0, 0, 1);
        tween.to = new Vector3(1, 1, 1);
        tween.Reset();
        tween.enabled = true;
        buyTip.root.SetActive(true);
        UIHelper.SetVisible(buyTip.m_Comms, true);
        buyTip.black.SetActive(true);
        // These record which row index and currency the popup was last opened for.
        buyTip.buy_shopitem_index = shopitem_index;
        buyTip.money_type = m_MoneyType;
    }

    private string GetAttrName(int id)
    {
        if (id < 1) { return string.Empty; }
        return attrimember[id - 1];
    }
}
