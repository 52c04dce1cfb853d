/*
 * Runs the backpack screen: Awake lays out a row of bottom tab buttons evenly, and each button
 * selects the page GameObject with the same name. The selected index is kept in the static
 * TabPage, so a later enable reopens that tab, and OnDestroy resets it to Weapon. The return
 * button hides the screen rather than destroying it.
 */
using UnityEngine;
using NEventSystem;
using System.Collections.Generic;

public class UIBackPack : UIBase,ffIEventListener {

    /// <summary>
    /// 底部按钮类
    /// </summary>
    [System.Serializable]
    public class ShopBottomBtn
    {
        public UIImageButtonSupportSelect m_btn;
        public UILabel m_name;
        public UISprite m_lock;
        public UILabel m_unlock;
    };
    /// <summary>
    /// Order matters here: a button's index is cast to E_UIBackPackTabPage, and its name must equal
    /// the name of its page.
    /// </summary>
    public ShopBottomBtn[] m_Bottom_btn_list;

    public GameObject[] m_Page_list;
    public UIButton        m_Return;
	/// <summary>
	/// Static, so it survives hiding and later instances until OnDestroy resets it.
	/// </summary>
	public static E_UIBackPackTabPage TabPage;
    public static UIBackPack m_UIBackPack = null;

    public Font m_font_MSbd;
    public Font m_font_msyh;

    private static Dictionary<string,int> indexDict;
    private static void returnCallback()
    {
		UIManager.SetUIVisible("UIBackPack", true);
    }

    protected override void Awake()
    {
        base.Awake();
        // Splits 1280 units, or 1080 on screens that are not 16:9, evenly across the buttons using
        // integer division.
        int btnWidth = 1280 / m_Bottom_btn_list.Length;
        if (!UIRoot.is_16_9)
        {
            btnWidth = 1080 / m_Bottom_btn_list.Length;
        }
        //根据UI设计，屏幕宽度为1280，所以每个按钮应该为1280/按钮数量
        for (int i = 0; i < m_Bottom_btn_list.Length; i++)
        { 
            ShopBottomBtn btn = m_Bottom_btn_list[i];
            UISprite btnSprite = btn.m_btn.GetComponent<UISprite>();
            btnSprite.width = btnWidth;
            BoxCollider boxCollider = btn.m_btn.GetComponent<BoxCollider>();
            // The collider width matches the sprite width, with a fixed height of 82, so the tap
            // area follows the resized button.
            boxCollider.size = new Vector2(btnWidth, 82);

            // Centers the row. With three buttons, the width is 426 and the buttons sit at -426, 0
            // and 426. With four, the width is 320 and the start is -640 plus a half width, giving
            // -480, -160, 160 and 480.
            int offsetX = -btnWidth * (m_Bottom_btn_list.Length / 2);
            if (m_Bottom_btn_list.Length % 2 == 0)
            {
                offsetX = offsetX + (btnWidth / 2);
            }

            btn.m_btn.transform.localPosition = new Vector2(offsetX + i * btnWidth, 0);
        }

		// Wiring happens in Awake, so the buttons already respond before OnEnable first selects a
		// tab.
		RegisterEvent();
	}
	// Use this for initialization
	void Start () {

        UIManager.AddEventListener(this);
        ShowBottomBtn();
	}

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(m_Return, OnClickReturn);
        foreach (ShopBottomBtn btn in m_Bottom_btn_list)
        {
            UIHelper.AddBtnClickEventListener(btn.m_btn.gameObject, OnClickBottomBtn);
        }
    }

    public void OnClickBottomBtn(GameObject go)
    {//showing the selected page,and hide others page
        for (int i = 0; i < m_Bottom_btn_list.Length; i++)
        {
            ShopBottomBtn btn = m_Bottom_btn_list[i];
            UIImageButtonSupportSelect btnPointedUI = btn.m_btn;
            //Show select button page
            bool isSelect = btnPointedUI.name == go.name;
            btnPointedUI.isSelected = isSelect;
            
            if (isSelect)
            {

                TabPage =(E_UIBackPackTabPage)i;
            
                // The selected tab gets a black shadow and the MSbd font; every other tab loses
                // the effect and uses msyh.
                btn.m_name.effectStyle = UILabel.Effect.Shadow;
                btn.m_name.effectColor = new Color(0f, 0f, 0f);
                btn.m_name.trueTypeFont = m_font_MSbd;
            }
            else
            {
                btn.m_name.effectStyle = UILabel.Effect.None;
                btn.m_name.trueTypeFont = m_font_msyh;
            }
        }
        // Each page is shown only if its name equals the clicked button's name.
        foreach (GameObject page in m_Page_list)
        {
            UIHelper.SetVisible(page, page.name == go.name);
           
        }
    }

    void OnEnable()
    {
        // Reselects the remembered tab each time the screen becomes visible.
        OnClickBottomBtn(m_Bottom_btn_list[(int)TabPage].m_btn.gameObject);
    }

    void OnDestroy()
    {
        UIManager.DelEventListener(this);
        TabPage = E_UIBackPackTabPage.Weapon;
    }

    private void ShowBottomBtn()
    {
        // 现在不需根据功能开放锁按钮了 2014-01-14
        foreach (ShopBottomBtn btn in m_Bottom_btn_list)
        {
            switch (btn.m_btn.name)
            {                
                case "Weapon":
                case "Material":
                case "Consumable":
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 这行做按钮加锁
    /// </summary>
    /// <param name="root">按钮组件</param>
    /// <param name="Lock">加锁，解锁</param>
    /// <param name="LockString">加锁后按钮目标文字</param>
    private void LockBottomBtn(ShopBottomBtn root, bool Lock, string LockString = "")
    {
        if (Lock)
        {
            root.m_btn.isEnabled = false;
            UIHelper.SetLabelColor(root.m_name, new Color(0.5529412f, 0.5529412f, 0.5529412f));
            root.m_name.transform.localPosition = (Vector2)(new Vector2(0, 16));
            UIHelper.SetLabelText(root.m_unlock,LockString);
            UIHelper.SetVisible(root.m_lock, true);
            
        }
        else
        {
            root.m_btn.isEnabled = true;
            UIHelper.SetLabelColor(root.m_name, new Color(0.8156863f, 0.8156863f, 0.8156863f));
            root.m_name.transform.localPosition = (Vector2)(new Vector2(0, 0));
            UIHelper.SetVisible(root.m_lock, false);
        }
    }
    
    private void OnClickReturn(GameObject go)
    {
        // The screen is hidden rather than destroyed, so OnDestroy does not run and TabPage keeps
        // the current tab.
        this.HandleReturnLogic();
        UIManager.SetUIVisible("UIBackPack", false);
    }

    public string ListenerName()
    {
        return this.GetType().FullName;
    }

    public void OnEvent(string event_name, object event_sender, object event_args)
    {
        if (event_name == "EVENT_UI_MATERIA_SYNC")
        {
        }
    }
}
