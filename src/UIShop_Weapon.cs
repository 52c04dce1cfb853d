/*
 * Builds and filters the weapon page of the shop. Awake fits the scroll area to the screen width
 * and hooks the type filter to SelectScreen. Each OnEnable destroys the old cards and rebuilds
 * them from Shop.Instance.weaponItems, sorted and without weapons the player already owns.
 * AddWeaponItem loads one UIShopWeaponItem per commodity, fills its texts, power values and state
 * tags, and routes its purchase click to OnClickShowBtn. That method opens UIShopWeaponBuy and
 * hides the counter until the buy screen's return callback reopens it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIShop_Weapon : MonoBehaviour
{
    public ScreenBtn m_screenBtn;
    public GameObject m_WeaponUiGrid;
    public GameObject m_WeaponItemsRoot;
    public BoxCollider m_box;
    public UILabel m_Information;
    [NonSerialized]
    public List<int> m_ItemIDList = new List<int>();
    [NonSerialized]
    public List<UIShopWeaponItem> m_weaponItems = new List<UIShopWeaponItem>();//用于筛选显示的list

    public UIShop_Weapon.TutorialClick m_TutorialClick;

    void Start()
    {
    }

    void Awake()
    {
        // The page sits to the right of a 208-wide strip and leaves 248 of the width unused. On
        // 16:9, posx = (1280 - 208) / 2 + 208 = 744, and the clip range and collider are 1032 x
        // 520; otherwise posx = 644 and the width is 832.
        if (UIRoot.is_16_9)
        {
            int screenwidth = 1280;
            int posx = (screenwidth - 208) / 2 + 208; // pos为居中位置
            screenwidth -= 248;

            m_WeaponItemsRoot.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, screenwidth, 520);
            m_box.size = new Vector2(screenwidth, 520);
            gameObject.transform.localPosition = new Vector2(posx, 8);
        }
        else
        {
            int screenwidth = 1080;
            int posx = (screenwidth - 208) / 2 + 208; // pos为居中位置
            screenwidth -= 248;

            m_WeaponItemsRoot.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, screenwidth, 520);
            m_box.size = new Vector2(screenwidth, 520);
            gameObject.transform.localPosition = new Vector2(posx, 8);
        }
        // The filter button reports a weapon subtype, or -1 for all, to SelectScreen.
        m_screenBtn.m_callback = SelectScreen;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Cards are rebuilt on every enable, so weapons bought or shop states changed while the page
    /// was hidden show up on reopening.
    /// </summary>
    void OnEnable()
    {
        AddWeaponItems();
        UIHelper.SetVisible(m_screenBtn, true);
    }
    
    void OnDisable()
    {
        UIHelper.SetVisible(m_screenBtn, false);
    }

    /// <summary>
    /// Hides every card, then shows those whose template subType equals weaponType, or all of them
    /// when it is -1. The grid is repositioned and the scroll reset afterwards, so hidden cards
    /// leave no gaps and the list returns to its starting position.
    /// </summary>
    private void SelectScreen(int weaponType)
    {
        foreach (var item in m_weaponItems)
        {
            UIHelper.SetVisible(item, false);
        }
        foreach (var item in m_weaponItems)
        {
            if (item.weaponTemplate.subType == weaponType || weaponType == -1)
            {
                UIHelper.SetVisible(item, true);
            }
        }
        m_WeaponUiGrid.GetComponent<UIGrid>().Reposition();
        m_WeaponItemsRoot.GetComponent<UIDraggablePanel>().ResetPosition();

        // During the sniper-buying tutorial, the card for TUTORIAL_BUY_SNIPER_ITEM_ID is passed to
        // UITeach_Sheld.showSheld after filtering.
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_BuySniper))
        {
            foreach (var item in m_weaponItems)
            {
                if (item.commodity.itemId == PlayerInfo_Tutorial.TUTORIAL_BUY_SNIPER_ITEM_ID)
                {
                    UITeach_Sheld.showSheld(item.gameObject, true, null, true, true);
                }
            }
        }
    }

    void AddWeaponItems()
    {
        // Object.Destroy only takes effect at the end of the frame, so each old card is hidden
        // first to keep it out of sight until then.
        if (m_WeaponUiGrid.transform.childCount != 0)
        {
            foreach (Transform tran in m_WeaponUiGrid.transform)
            {
                UIHelper.SetVisible(tran.gameObject, false);
                UnityEngine.GameObject.Destroy(tran.gameObject);
            }
        }

        m_weaponItems.Clear();

        List<int> sortedKeys = StoreDynamicInfo.UpdateWeaponState(new List<int>(Shop.Instance.weaponItems.Keys));
        
        int index = 0;

        // The first key is constant and does not reorder anything; LINQ ordering is stable, so
        // ties keep the order returned by UpdateWeaponState. Keys are sorted by state descending,
        // so a state of 5 comes before 1. Within the same state they are sorted by template grade
        // ascending, so grade 1 comes before grade 3.
        foreach (int key in sortedKeys.OrderBy((int key) => { return false; }).ThenByDescending((int key) => { return Shop.Instance.weaponItems[key].state; }).ThenBy(
            (int key) => {
                ItemTemplate tmptemplate = GetWeaponTemplate(Shop.Instance.weaponItems[key].itemId);
                return tmptemplate.grade;
        }))
        {
            ItemTemplate itemTemplate = GetWeaponTemplate(Shop.Instance.weaponItems[key].itemId);
            // Weapons whose template linkID the player already has are skipped, so owned weapons
            // get no card and index counts only the cards that were added.
            if (PlayerInfo.IsHaveWeapon(itemTemplate.linkID))
            {
                //过滤掉已拥有的枪
                continue;
            }
            AddWeaponItem(index + 1, key, Shop.Instance.weaponItems[key]);
            index++;
        }
    }

    /// <summary>
    /// Returns null when Item.GetItemTemplate finds no template for the id.
    /// </summary>
    ItemTemplate GetWeaponTemplate(int itemid)
    {
        ItemTemplate template = null;
        if (Item.GetItemTemplate(itemid, out template))
        {
            return template;
        }

        return null;
    }

    void AddWeaponItem(int index, int key, ShopItemData commodity)
    {
        ItemTemplate weaponTemplate = GetWeaponTemplate(commodity.itemId);

        UIShopWeaponItem weaponItem = ResourcesLoad.LoadUI_RemovePanel<UIShopWeaponItem>("Shop/");

        // Nothing is added if the prefab fails to load; m_Information is hidden as soon as one
        // card loads.
        if (weaponItem != null)
        {
            m_Information.gameObject.SetActive(false);
            ResourcesLoad.AddToParent(m_WeaponUiGrid, weaponItem);
            m_weaponItems.Add(weaponItem);
            weaponItem.storeID = commodity.id;
            weaponItem.commodity = commodity;
            weaponItem.weaponTemplate = weaponTemplate;

            UIHelper.SetLabelText(weaponItem.type, E_WEAPON.enum_name(weaponTemplate.subType));

            UIHelper.SetLabelText(weaponItem.m_name, weaponTemplate.name);

            // Qualities 1 to 4 pick a top sprite; any other value leaves the prefab's sprite
            // unchanged.
            if (weaponTemplate.quality >= 1)
            {
                if (weaponTemplate.quality == 1)
                {
                    UIHelper.SetSprite(weaponItem.top, "Level_One");
                }
                else if (weaponTemplate.quality == 2)
                {
                    UIHelper.SetSprite(weaponItem.top, "Level_Two");
                }
                else if (weaponTemplate.quality == 3)
                {
                    UIHelper.SetSprite(weaponItem.top, "Level_Three");
                }
                else if (weaponTemplate.quality == 4)
                {
                    UIHelper.SetSprite(weaponItem.top, "Level_Four");
                }
            }

            UIHelper.SetLabelText(weaponItem.m_desc_label, LanguageParser.TranslateLanguageID(weaponTemplate.desc));

            // Initial power sums Item.power over every attribute in G_CONST.ATTR_SHOW_ORDER_NORMAL
            // at advance level 0 and star 0, then truncates the result to int. The map must hold
            // each of those attributes, or the indexer throws KeyNotFoundException. Max power
            // repeats the same sum at the template's highest advance and star levels.
            Dictionary<int, int> attrsMap = PlayerInfo_Weapon.GetAttrsByLevelStar(weaponTemplate.id, 0, 0);
            float power = 0;
            foreach (int userplayerlevel in G_CONST.ATTR_SHOW_ORDER_NORMAL)
            {
                int attr = attrsMap[userplayerlevel];
                power += Item.power(userplayerlevel, attr, weaponTemplate.subType);
            }
            UIHelper.SetLabelText(weaponItem.m_initPower_label, string.Format(LanguageParser.TranslateLanguageID("id#437"), (int)power));

            power = 0;
            Dictionary<int, int> maxattrsMap = PlayerInfo_Weapon.GetAttrsByLevelStar(weaponTemplate.id, Item.MaxAdvanceLevel(weaponTemplate.advanceup), Item.MaxStarLevel(weaponTemplate.starup));
            foreach (int userplayerlevel in G_CONST.ATTR_SHOW_ORDER_NORMAL)
            {
                int attr = maxattrsMap[userplayerlevel];
                power += Item.power(userplayerlevel, attr, weaponTemplate.subType);
            }
            UIHelper.SetLabelText(weaponItem.m_maxPower_label, string.Format(LanguageParser.TranslateLanguageID("id#438"), (int)power));

            UIHelper.SetSprite(weaponItem.m_gradeLevel_sprite, "grade_" + weaponTemplate.grade);

            UIHelper.SetVisible(weaponItem.uiHotTag, (commodity.state & (int)E_SHOP_ITEM_STATE.hot) != 0);
            int restTime = -1;
            // restTime stays -1 unless the item is time-limited or discounted. LeftTimeLimit takes
            // state by ref, so the discount and limit checks below read the state as that call
            // left it.
            if ((commodity.state & (int)E_SHOP_ITEM_STATE.limittime) != 0 || (commodity.state & (int)E_SHOP_ITEM_STATE.discount) != 0)
            {
                restTime = StoreDynamicInfo.LeftTimeLimit(ref commodity.state, commodity.id);
            }

            if ((commodity.state & (int)E_SHOP_ITEM_STATE.discount) == 0)
            {
                UIHelper.SetVisible(weaponItem.uiDiscountRoot, false);
            }
            else
            {
                UIHelper.SetVisible(weaponItem.uiDiscountRoot, true);
                UIHelper.SetLabelText(weaponItem.uiLabelPrice, commodity.price.ToString());
            }
            // The sell price is written in every case; the original price beside it appears only
            // for discounted items.
            UIHelper.SetLabelText(weaponItem.uiLabelDiscountPrice, commodity.sellprice.ToString());

            if ((commodity.state & (int)E_SHOP_ITEM_STATE.limittime) == 0)
            {
                UIHelper.SetVisible(weaponItem.uiRootTimeLimit, false);
            }
            else
            {
                UIHelper.SetVisible(weaponItem.uiRootTimeLimit, true);
                // Days shown are restTime / 24 / 3600 + 1 with integer division. For example,
                // 90000 seconds gives 3750 / 3600 = 1 and is shown as 2, while 3600 seconds is
                // shown as 1.
                UIHelper.SetLabelText(weaponItem.uiLabelTimeLimit, string.Format(LanguageParser.TranslateLanguageID("id#732"), restTime / 24 / 3600 + 1));
            }

            if ((commodity.state & (int)E_SHOP_ITEM_STATE.limitcount) == 0)
            {
                UIHelper.SetVisible(weaponItem.uiRootCountLimit, false);
            }
            else
            {
                UIHelper.SetVisible(weaponItem.uiRootCountLimit, true);
                // Count-limited items need an entry in mapStoreItemCountLimit under commodity.id.
                // The label shows totalCount - soldCount, so 10 - 3 shows 7 left.
                StoreDynamicCountLimit mystoreInfo = StoreDynamicInfo.mapStoreItemCountLimit[commodity.id];
                UIHelper.SetLabelText(weaponItem.uiLabelCountLimit, string.Format(LanguageParser.TranslateLanguageID("id#733"), mystoreInfo.totalCount - mystoreInfo.soldCount));
            }

            weaponItem.OnClickShowBtn = OnClickShowBtn;
            UIHelper.SetSprite(weaponItem.icon, weaponTemplate.iconForWeaponLarge);

            UIHelper.SetMoney(weaponItem.moneySprite, weaponItem.money, commodity.money_type, commodity.sellprice);
        }
    }

    void OnClickShowBtn(ItemTemplate weaponTemplate, ShopItemData commodity)
    {
        UnityEditorDebugLog.PrintLog("on click show compare ui");
        // The buy screen's static fields are filled before ShowUI, so they are in place when it
        // opens. Its return callback is registered before the counter hides, so returning from the
        // buy screen makes the counter visible again.
        UIShopWeaponBuy.weaponTemplate = weaponTemplate;
        UIShopWeaponBuy.commodity = commodity;
        UIShopWeaponBuy.mShopmentType = ShopmentType.EQUIP_WEAPON;
        GameObject go = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIShopWeaponBuy");
        go.GetComponent<UIBase>().setReturn(returnCallback);

        UIManager.SetUIVisible("UIShopCounter", false);
    }

    private static void returnCallback()
    {
        UIManager.SetUIVisible("UIShopCounter", true);
    }

    [Serializable]
    public class TutorialClick
    {
        public GameObject m_TutorialClickRoot;
    }
}
