/*
 * Runs the shop counter window: a row of bottom tab buttons, each paired with a page GameObject of
 * the same name. Awake hides tabs whose isShow is off, sizes and centres the rest, and wires the
 * click handlers. OnEnable then locks or unlocks five of the tabs by tutorial progress and reopens
 * the tab stored in the static TabPage. Clicking a tab restyles every button and shows only the
 * matching page. The return button pops a stack of callbacks filled by setReturn, and falls back
 * to the base return behaviour when the stack is empty or holds null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIShopCounter : UIBase
{
    public GameObject returnBtn;

    public UIShopCounter.ShopBottomBtn[] m_Bottom_btn_list;
    public GameObject[] m_Page_list;
    public Font m_font_MSbd;
    public Font m_font_msyh;

    public static UIShopCounter instance;

    public UIShopCounter.TutorialClick m_TutorialClick;

    [SerializeField]
    GameObject anchorCenter;//换仓点击框；

    private Stack<ReturnCallback> navigationStack = new Stack<ReturnCallback>();

    // 兑奖那两个按钮所打开的界面
    public static List<int> LTShopIds = new List<int>(6);
    public static List<bool> LTShopSellOver = new List<bool>(6);
    public static int refreshCount = -1;
    public static E_UIShopCounterTabPage TabPage = E_UIShopCounterTabPage.Weapon;

    protected override void Awake()
    {
        base.Awake();

        #region 根据开关去除页签并排列页签

        int num = 0;
        List<ShopBottomBtn> val = new List<ShopBottomBtn>();
        foreach (ShopBottomBtn btn in m_Bottom_btn_list)
        {
            if (btn.isShow)
            {
                num++;
                val.Add(btn);
                UIHelper.SetVisible(btn.m_btn, true);
            }
            else
            {
                UIHelper.SetVisible(btn.m_btn, false);
            }
        }

        // The shown tabs split the reference width evenly using integer division, so 1280 across 4
        // tabs gives 320 each and across 3 tabs gives 426.
        int gridwidth = 1280 / val.Count;
        if (!UIRoot.is_16_9)
        {
            gridwidth = 1080 / val.Count;
        }

        for (int i = 0; i < val.Count; i++)
        {
            ShopBottomBtn btn = val[i];
            if (!btn.isShow)
            {
                continue;
            }

            UIHelper.SetVisible(btn.m_btn, true);

            var sprite = btn.m_btn.GetComponent<UISprite>();
            sprite.width = gridwidth;

            #region 修改碰撞检测区域
            var col = btn.m_btn.GetComponent<BoxCollider>();
            // The collider is resized to the new width so the clickable area matches the stretched
            // sprite; 82 is the fixed height.
            col.size = new Vector2(gridwidth, 82);
            #endregion

            // Centres the row on x = 0. With 4 tabs of 320, pos = -640 + 160 = -480, giving -480,
            // -160, 160 and 480. With 3 tabs of 426 the odd count skips the half-step, giving
            // -426, 0 and 426.
            var pos = -gridwidth * (val.Count / 2);
            if (val.Count % 2 == 0)
            {
                pos += gridwidth / 2;
            }

            btn.m_btn.transform.localPosition = new Vector2(pos + (i * gridwidth), 0);
        }

        #endregion

        RegisterEvent();

        instance = this;
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(returnBtn, OnClickReturnBtn);

        // Hidden tabs get a listener as well; OnClickBottomBtn redirects clicks on them.
        foreach (ShopBottomBtn btn in m_Bottom_btn_list)
        {
            UIHelper.AddBtnClickEventListener(btn.m_btn.gameObject, __OnClickBottomBtn);
        };
    }

    void __OnClickBottomBtn(GameObject go)
    {
        OnClickBottomBtn(go);
    }

    /// <summary>
    /// Buttons and pages are matched by GameObject name. A button's index in m_Bottom_btn_list is
    /// cast to E_UIShopCounterTabPage, so the list order must follow the enum. With lockother set,
    /// every non-selected button is disabled; in this class, only LockBottomBtn, reached from
    /// OnEnable, re-enables the five named tabs.
    /// </summary>
    public void OnClickBottomBtn(GameObject go, bool lockother = false)
    {
        for (int i = 0; i < m_Bottom_btn_list.Length; i++)
        {
            ShopBottomBtn btn = m_Bottom_btn_list[i];
            UIImageButtonSupportSelect tmp_btn = btn.m_btn;
            bool select = tmp_btn.name == go.name;
            if (select)
            {
                // A hidden tab cannot be opened, so the call restarts on the tab in TabPage
                // instead. If the hidden tab is itself TabPage, it is selected anyway, which stops
                // the recursion.
                if (!btn.isShow && i != (int)TabPage)
                {
                    OnClickBottomBtn(m_Bottom_btn_list[(int)TabPage].m_btn.gameObject);
                    return;
                }
                tmp_btn.isSelected = select;
                // TabPage is static, so the chosen tab survives closing the window and is reopened
                // by OnEnable.
                TabPage = (E_UIShopCounterTabPage)i;

                btn.m_name.effectStyle = UILabel.Effect.Shadow;
                btn.m_name.effectColor = new Color(0, 0, 0);
                btn.m_name.trueTypeFont = m_font_MSbd;
            }
            else
            {
                tmp_btn.isSelected = select;
                btn.m_name.effectStyle = UILabel.Effect.None;
                btn.m_name.trueTypeFont = m_font_msyh;
                if (lockother)
                {
                    tmp_btn.isEnabled = false;
                }
            }
        }

        // Only pages whose name equals the clicked button's name are shown; if none match, all
        // pages end up hidden.
        foreach (GameObject page in m_Page_list)
        {
            if (page.name == go.name)
            {
                UIHelper.SetVisible(page, true);
            }
            else
            {
                UIHelper.SetVisible(page, false);
            }
        }
    }

    private static void returnCallback()
    {
        UIManager.SetUIVisible("UIShopCounter", true);
    }

    void OnDisable()
    {
        UIFunctionRoot.mTurnUI = TurnUI.uiShopCounter;
    }

    void OnEnable()
    {
        // Lock states are refreshed on every opening, since tutorial progress may have changed
        // while the window was closed.
        showBottomBtn();

        OnClickBottomBtn(m_Bottom_btn_list[(int)TabPage].m_btn.gameObject);
    }

    void showBottomBtn()
    {
        foreach (ShopBottomBtn btn in m_Bottom_btn_list)
        {
            // Only these five names react to tutorial progress; other tabs keep whatever enabled
            // state they had. Until Tutorial_1103_BuySniper is finished, they are locked with a
            // translated condition text formatted with an empty string, 1 and 3.
            switch (btn.m_btn.name)
            {
                case "Weapon":
                case "Mercenary":
                case "Discount":
                case "VIPPackage":
                case "Recharge":
                    if (PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1103_BuySniper))
                    {
                        LockBottomBtn(btn);
                    }
                    else
                    {
                        LockBottomBtn(btn, true, string.Format(LanguageParser.TranslateLanguageID("buy_cond_barrier_level"), string.Empty, 1, 3));
                    }
                    break;
            }

        }
    }

    /// <summary>
    /// Lock defaults to false, so a call with only the button unlocks it. Locking disables the
    /// button, greys its label to 141/255, lifts the label 16 units to make room for LockString and
    /// shows the lock sprite. Unlocking restores the 208/255 grey, sets y back to 0 and hides the
    /// sprite.
    /// </summary>
    void LockBottomBtn(ShopBottomBtn root, bool Lock = false, string LockString = "")
    {
        if (Lock)
        {
            root.m_btn.isEnabled = false;

            UIHelper.SetLabelColor(root.m_name, new Color(141.0f / 255.0f, 141.0f / 255.0f, 141.0f / 255.0f));
            root.m_name.transform.localPosition = new Vector2(0, 16);

            UIHelper.SetLabelText(root.m_unlock, LockString);
            UIHelper.SetVisible(root.m_lock, true);
        }
        else
        {
            root.m_btn.isEnabled = true;

            UIHelper.SetLabelColor(root.m_name, new Color(208.0f / 255.0f, 208.0f / 255.0f, 208.0f / 255.0f));
            root.m_name.transform.localPosition = new Vector2(0, 0);
            UIHelper.SetVisible(root.m_lock, false);
        }
    }

    /// <summary>
    /// The callback runs first, and then the counter is hidden regardless of what the callback did.
    /// </summary>
    private void OnClickReturnBtn(GameObject go)
    {
        HandleReturnLogic();

        UIManager.SetUIVisible("UIShopCounter", false);
    }

    /// <summary>
    /// Callbacks nest: each caller that opens this window pushes one, and each return press
    /// consumes the latest.
    /// </summary>
    public override void setReturn(ReturnCallback _returnCallback)
    {
        // 加入栈中
        navigationStack.Push(_returnCallback);
    }

    /// <summary>
    /// A non-null callback is run and ends the handling. A popped null callback is discarded and
    /// falls through to the base behaviour, the same as an empty stack. After the callback runs,
    /// the counter hides itself unless UIManager.CurShowMainUI is this gameObject.
    /// </summary>
    public override void HandleReturnLogic()
    {
        // 出栈
        if (navigationStack.Count > 0)
        {
            ReturnCallback tmp = navigationStack.Pop();
            if (tmp != null)
            {
                tmp();

                if (UIManager.CurShowMainUI != gameObject)
                {
                    UIManager.SetUIVisible("UIShopCounter", false);
                }
                return;
            }
        }
        //没有记录则默认行为
        base.HandleReturnLogic();
    }

    /// <summary>
    /// Return handling here only works by push and pop; reading or clearing the stack from outside
    /// throws NotSupportedException.
    /// </summary>
    public override ReturnCallback getReturnCallback()
    {
        throw new NotSupportedException();
    }

    public override void clearReturn()
    {
        throw new NotSupportedException();
    }

    [Serializable]
    public class ShopBottomBtn
    {
        /// <summary>
        /// False by default, so a tab is hidden unless isShow is set on it in the inspector.
        /// </summary>
        public bool isShow = false;
        public UIImageButtonSupportSelect m_btn;
        public UILabel m_name;
        public UISprite m_lock;
        public UILabel m_unlock;
    }

    [Serializable]
    public class TutorialClick
    {
        public GameObject m_TutorialClickRoot;
    }
}
