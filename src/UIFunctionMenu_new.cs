/*
 * Drives the top menu bar, which holds a home button, an option button and currency slots that
 * each show an icon, a count and a buy shortcut. Awake registers the bar with the UIManager and
 * PlayerInfo event sources, and OnDestroy removes it from both. OnEvent swaps the home and option
 * buttons, toggles the whole bar, or redraws the currencies when one of them changes. The redraw
 * reuses the list that show last stored, and OnEnable calls show with the default list. show fills
 * slots in the order of the given type list and hides any slots left over.
 */
using System;
using UnityEngine;  
using System.Collections.Generic;
using NEventSystem;
using Object = UnityEngine.Object;

public class UIFunctionMenu_new : UIBase, ffIEventListener
{
    /// <summary>
    /// Set in OnEnable, so it refers to the most recently enabled instance.
    /// </summary>
    public static UIFunctionMenu_new m_UIFunctionMenu_new;

    public UIButton m_home_btn;
    public UIButton m_option_btn;
    [Serializable]
    public class MenuCurrency
    {
        public GameObject m_currencyRoot_gameobject;
        public UISprite m_icon_sprite;
        public UILabel m_num_label;
        public UIButton m_add_btn;
    }
    /// <summary>
    /// Slot i shows currency type i of the list passed to show, and slots beyond that list's length
    /// have their root hidden.
    /// </summary>
    public List<MenuCurrency> m_MenuCurrency_list;
    /// <summary>
    /// The last list used by show, either the caller's list or the default one; currency-change
    /// events redraw with it.
    /// </summary>
    private List<int> m_currencyType;
    // Use this for initialization
    protected override void Awake ()
    {
        base.Awake();
        // Paired with the removals in OnDestroy, so events stop reaching this menu once it is
        // destroyed.
        UIManager.AddEventListener(this);
        PlayerInfo.Instance.AddEventListener(this);
    }
    void Start()
    {
        UIHelper.AddBtnClickEventListener(m_home_btn,OnClickHomeBtn);
        UIHelper.AddBtnClickEventListener(m_option_btn, OnClickOptionBtn);
    }
    void OnDestroy()
    {
        UIManager.DelEventListener(this);
        PlayerInfo.Instance.DelEventListener(this);
    }
    public string ListenerName()
    {
        // Returns the runtime type's full name, so every instance of this class reports the same
        // name.
        return GetType().FullName;
    }
    public void OnEvent(string event_name,object event_sender,object event_args)
    {
        // The first two events cast event_args to bool, so any other payload type throws here.
        switch (event_name)
        {
            case "EVENT_UI_HOMEBTN":
                {
                    // The two buttons are always set to opposite states: true shows home and hides
                    // option.
                    UIHelper.SetVisible(m_home_btn, (bool)event_args);
                    UIHelper.SetVisible(m_option_btn, !(bool)event_args);
                }
                break;
            case "EVENT_UI_MENU_STATE":
                {
                    UIHelper.SetVisible(gameObject, (bool)event_args);
                }
                break;
            case "EVENT_ACCOUNT_GOLD_CHANGED":
            case "EVENT_ACCOUNT_DIAMOND_CHANGED":
            case "EVENT_ACCOUNT_HEJIN_CHANGED":
                {
                    // Redrawing with the stored list keeps any custom slot order from an earlier
                    // show call.
                    show(m_currencyType);
                }
                break;
        }
    }
    void OnEnable()
    {
        // Called without an argument, so the bar falls back to the default currency order.
        show();
        m_UIFunctionMenu_new = this;
    }
    public void show(List<int> currencyType = null)
    {
        // While the sniper purchase tutorial is active, or its step 1 is unfinished, every add
        // button is hidden, and the option button is hidden too when a shop counter instance
        // exists.
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_BuySniper)
            || !PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1103_BuySniper, 1))
        {
            for (int i = 0; i < m_MenuCurrency_list.Count; i++)
            {
                UIHelper.SetVisible(m_MenuCurrency_list[i].m_add_btn.gameObject, false);
            }
            if (UIShopCounter.instance != null)
            {
                UIHelper.SetVisible(m_option_btn, false);
            }
        }
        if (currencyType == null)
        {
            // Default order HEJIN, GOLD, DIAMOND fills slots 0, 1 and 2.
            List<int> currencyType_default = new List<int>() { CurrencyType.CURRENCY_HEJIN, CurrencyType.CURRENCY_GOLD, CurrencyType.CURRENCY_DIAMOND };
            currencyType = currencyType_default;
        }
        m_currencyType = currencyType;
        // Declared outside the loop so the second loop continues from the first unused slot. With
        // a list of 2 and 3 slots, slots 0 and 1 are filled and slot 2 is hidden.
        int i_index = 0;
        for (i_index = 0; i_index < currencyType.Count; i_index++)
        {
            MenuCurrency currency = m_MenuCurrency_list[i_index];
            ItemTemplate template_tmp;
            Item.GetItemTemplate(currencyType[i_index], out template_tmp);
            UIHelper.SetSprite(currency.m_icon_sprite, template_tmp.icon);
            // "N0" formats with group separators and no decimals, so 1234567 becomes "1,234,567"
            // under an en-US culture.
            UIHelper.SetLabelText(currency.m_num_label, PlayerInfo.GetItemCount(currencyType[i_index]).ToString("N0"));
            // Gold and diamond open quick buy for their store index, and hejin opens the shop
            // counter. Any other type still gets its icon and count but no click handler.
            switch (currencyType[i_index])
            {
                case CurrencyType.CURRENCY_GOLD:
                    {
                        UIHelper.AddBtnClickEventListener(m_MenuCurrency_list[i_index].m_add_btn,
                            delegate(GameObject go)
                            {
                                UIHelper.ShowQuickBuy(StoreTypes.STORE_TYPE_GOLD_INDEX); 
                            }
                        );
                    }
                    break;
                case CurrencyType.CURRENCY_DIAMOND:
                    {
                        UIHelper.AddBtnClickEventListener(m_MenuCurrency_list[i_index].m_add_btn,
                            delegate(GameObject go)
                            {
                                UIHelper.ShowQuickBuy(StoreTypes.STORE_TYPE_DIAMOND_INDEX); 
                            }
                        );
                    }
                    break;
                case CurrencyType.CURRENCY_HEJIN:
                    {
                        UIHelper.AddBtnClickEventListener(m_MenuCurrency_list[i_index].m_add_btn,
                            delegate(GameObject go)
                            {
                                GameObject curShowMainUI = UIManager.CurShowMainUI;
                                // Falls back to "UIFunction_new" when no main UI is current. The
                                // hidden UI's name is captured for the shop's return callback.
                                string curUIName = curShowMainUI ? curShowMainUI.name : "UIFunction_new";
                                UIManager.HideUI(curUIName);
                                UIShopCounter.TabPage = E_UIShopCounterTabPage.Discount;
                                GameObject shopUI = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIShopCounter");
                                // The return callback is set only when the current UI is not
                                // already the shop counter, so returning never reopens the shop
                                // itself.
                                if (curShowMainUI == null || curShowMainUI.name != "UIShopCounter")
                                {
                                    shopUI.GetComponent<UIBase>().setReturn(() =>
                                    {
                                        UIManager.ShowUI(curUIName);
                                    });
                                }
                            }
                        );
                    }
                    break;
            }
        }
        for (; i_index < m_MenuCurrency_list.Count; i_index++)
        {
            MenuCurrency currency = m_MenuCurrency_list[i_index];
            UIHelper.SetVisible(currency.m_currencyRoot_gameobject, false);
        }
    }

    private void OnClickHomeBtn(GameObject go)
    {
        UIManager.backToHome();
    }

    /// <summary>
    /// The argument sets the home button collider's enabled flag directly. The button stays drawn
    /// either way.
    /// </summary>
    public void DisabelHomeBtnBox(bool visible)
    {
        m_home_btn.GetComponent<BoxCollider>().enabled = visible;
    }

    void OnClickOptionBtn(GameObject go)
    {
        // Opens the music settings and hides the function page; returnCallback reverses both.
        GameObject ui_musicSetting = UIManager.ShowUI("UIMusicSetting",false,false);

        ui_musicSetting.GetComponent<UIBase>().setReturn(returnCallback);
        UIManager.SetUIVisible("UIFunction_new",false);
    }

    private static void returnCallback()
    {
        // The order is destroy the settings UI, clear every stored return callback, then show the
        // function page again.
        UIManager.DestroyUI("UIMusicSetting");
        UIManager.ClearAllUIReturn();
        UIManager.SetUIVisible("UIFunction_new", true);

    }
}
