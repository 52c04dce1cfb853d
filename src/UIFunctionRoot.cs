/*
 * Root of the main function scene. Awake publishes the function UI node statically, attaches the
 * top menu bar and opens a screen chosen by the static mTurnUI value. Most branches register
 * LoadUIFunction as the opened screen's return callback, so leaving that screen brings back the
 * first page. LoadUIFunction shows the dormant first page and wires its show and hide callbacks to
 * toggle the exhibit player model and cameras. The static Instance property exposes the live root.
 */
using UnityEngine;  

public class UIFunctionRoot : MonoBehaviour
{
    /// <summary>
    /// Holds the first page object that LoadUIFunction shows, and is null until LoadUIFunction
    /// runs.
    /// </summary>
    public GameObject sFirstPage = null;
    /// <summary>
    /// Static, so a value assigned before this object exists is what LoadUI reads during Awake.
    /// </summary>
    public static TurnUI mTurnUI;
    /// <summary>
    /// Static copy of functionUIRootNode, assigned in Awake before LoadUI runs, because most
    /// branches show their screen under it.
    /// </summary>
    public static GameObject sFuncUIRootNode = null;
    public GameObject functionUIRootNode;
    public GameObject uiTopRootNode;
    /// <summary>
    /// Camera 2's local position, captured in Start and again in the uiFailToArmor branch, and used
    /// as the tween's start point.
    /// </summary>
    public Vector3 playerCamerPoint;
    public Camera ExhibitPlayerCamera1 = null;
    public Camera ExhibitPlayerCamera2 = null;
    public GameObject ExhibitPlayer_Root = null;
    public ExhibitPlayer ExhibitPlayer_Show = null;
    public AudioListener audioListener;
    public bool exhibitPlayerMoveBool;
    public delegate void DelegatemCurUIChang();
    private static UIFunctionRoot instance;

    void Awake()
    {
        sFuncUIRootNode = functionUIRootNode;
        exhibitPlayerMoveBool = true;
        instance = this;
        // Loading happens in Awake, so mTurnUI must already name the target screen when this
        // object wakes.
        LoadUI(true);
    }
    // Use this for initialization
    void Start ()
    {
        GameMode.CurGameMode = eGameMode.Peace;
        UIManager.HideUI("UITip");
        if (ExhibitPlayerCamera2 != null)
        {
            playerCamerPoint = ExhibitPlayerCamera2.transform.localPosition;
        }
    }
    public void resetStiticVariable()
    {
        mTurnUI = TurnUI.uiFunction;
        // After this call, the next LoadUI opens the first page.
        sFirstPage = null;
    }
  
    private void go_uiSelect()
    {
        PlayerInfo.ShowUISelect_ByDifficulty(PlayerInfo.CurrentDifficulty);
        GameObject ui_select = UIHelper.ShowUIAndDestroyPre("UISelect");
        ui_select.GetComponent<UIBase>().setReturn(LoadUIFunction);
    }
    public void LoadUI(bool lodadTop)
    {
        if (lodadTop) LoadUITop();
        // The exhibit player is hidden before branching, and LoadUIFunction turns it back on
        // through OnFirstPageShow.
        OnFirstPageHide();
        // The plain function and tutorial targets both land on the first page.
        if (mTurnUI.Equals(TurnUI.uiFunction)||mTurnUI.Equals(TurnUI.tutorial))
        {
            LoadUIFunction();
        }
        else if(mTurnUI.Equals(TurnUI.uiSelect))
        {
            go_uiSelect();
        }
        else if (mTurnUI.Equals(TurnUI.uiZombieBattleSelect))
        {
            GameObject biochemical_model_GameObject = UIHelper.ShowUIAndDestroyPre("UIBiochemical_model");
            biochemical_model_GameObject.GetComponent<UIBase>().setReturn(LoadUIFunction);
        }
        else if (mTurnUI.Equals(TurnUI.uiDestroyBattleSelect))
        {
            GameObject biochemical_model_GameObject = UIHelper.ShowUIAndDestroyPre("UIBiochemical_model");
            biochemical_model_GameObject.GetComponent<UIBase>().setReturn(LoadUIFunction);
        }
        else if (mTurnUI.Equals(TurnUI.UiCrazyBattleSelect))
        {
            GameObject biochemical_model_GameObject = UIHelper.ShowUIAndDestroyPre("UICrazyModeEnter");
            biochemical_model_GameObject.GetComponent<UIBase>().setReturn(LoadUIFunction);
        }
        else if (mTurnUI.Equals(TurnUI.uiRebuild))
        {
            GameObject ui_character = UIHelper.ShowUI(sFuncUIRootNode, "UICharacter");

            ui_character.GetComponent<UIBase>().setReturn(LoadUIFunction);
        }
        else if (mTurnUI.Equals(TurnUI.uiShopCounter))
        {
            // The tab is assigned before the shop is shown; the uiShop branch does the same with
            // the Discount tab.
            UIShopCounter.TabPage = E_UIShopCounterTabPage.Weapon;

            GameObject ui_ShopCounter = UIHelper.ShowUI(sFuncUIRootNode, "UIShopCounter");

            ui_ShopCounter.GetComponent<UIBase>().setReturn(LoadUIFunction);
        }
        else if (mTurnUI.Equals(TurnUI.uiShop))
        {
            UIShopCounter.TabPage = E_UIShopCounterTabPage.Discount;

            GameObject ui_ShopCounter = UIHelper.ShowUI(sFuncUIRootNode, "UIShopCounter");

            ui_ShopCounter.GetComponent<UIBase>().setReturn(LoadUIFunction);
        }
        else if (mTurnUI.Equals(TurnUI.uiPersonvPerson))
        {
            // The first page must be loaded first, because OnPvp is called on sFirstPage's
            // component.
            LoadUIFunction();
            UIFunction_new ui_function = sFirstPage.GetComponent<UIFunction_new>();
            ui_function.OnPvp();

        }
        else if (mTurnUI.Equals(TurnUI.uiFailToArmor))
        {
            GameObject armor = UIHelper.ShowUI(sFuncUIRootNode, "UIArmor");
            armor.GetComponent<UIBase>().setReturn(LoadUIFunction);

            if (ExhibitPlayerCamera2 != null)
            {
                playerCamerPoint = ExhibitPlayerCamera2.transform.localPosition;
            }
            // The target is 1.2 units lower on local x than the current position, so x = 0.5
            // tweens toward -0.7. This line reads camera 2 without the null check above.
            Vector3 move_playerCamerPoint = new Vector3((float)(ExhibitPlayerCamera2.transform.localPosition.x - 1.2),
                                                                ExhibitPlayerCamera2.transform.localPosition.y,
                                                                ExhibitPlayerCamera2.transform.localPosition.z);
            UIHelper.SetWidgetTweenPosition(ExhibitPlayerCamera2.gameObject, 0f, playerCamerPoint, move_playerCamerPoint);
        }
        else if (mTurnUI.Equals(TurnUI.uiFailToWeapon))
        {
            // The weapon page opens on the equipped main weapon at page 0.
            UIEquipRebuilds.mCurWeaponId = PlayerInfo.EquipedMainWeapon;
            UIEquipRebuilds.m_iCurPage = 0;
            GameObject weapon = UIHelper.ShowUI(sFuncUIRootNode, "UIEquipRebuilds");

            weapon.GetComponent<UIBase>().setReturn(LoadUIFunction);

        }
        else if (mTurnUI.Equals(TurnUI.uiFailToPVP))
        {
            // The PvP failure path hides the first page and returns through backToHome instead of
            // LoadUIFunction.
            UIManager.SetUIVisible("UIFunction_new", false);
            GameObject pvpui = UIHelper.ShowUIAndDestroyPre("UIPersonvPerson");
            PersonvPerson per_Com = pvpui.GetComponent<PersonvPerson>();
            per_Com.RefreshPvPInfo();
            per_Com.setReturn(() =>
            {
                UIManager.backToHome();
            });
        }
    }
    void OnDestroy()
    {
        instance = null;
    }
    private void LoadUITop()
    {
        // The bar is attached under uiTopRootNode only when the load returns an instance.
        UIFunctionMenu_new ui_top = ResourcesLoad.LoadUI<UIFunctionMenu_new>("UIFunctionMenu_New");
        if (ui_top != null)
        {
            UIHelper.AttachParent(uiTopRootNode, ui_top.gameObject);
        }
    }
    public void LoadUIFunction()
    {
        sFirstPage = UIHelper.ShowUIDormant(sFuncUIRootNode, "UIFunction_new");
        if (sFirstPage != null)
        {
            UIHelper.AttachParentDormant(functionUIRootNode, sFirstPage);
            UIFunction_new ui_function = sFirstPage.GetComponent<UIFunction_new>();
            // The null check wires the callbacks once per first-page instance, even when
            // LoadUIFunction runs again.
            if (ui_function != null && ui_function.OnFirstPageShow == null)
            {
                ui_function.OnFirstPageShow = OnFirstPageShow;
                ui_function.OnFirstPageHide = OnFirstPageHide;
            }
            // Called directly as well, so the exhibit player appears right away.
            OnFirstPageShow();
        }
    }
    public void SetTopUIVisible(bool bVisible)
    {
        UIHelper.SetVisible(uiTopRootNode, bVisible);
    }
    public void OnFirstPageShow()
    {
        // Does nothing without a root. With a root set, both cameras must be assigned, and camera
        // 1 is turned on while camera 2 is turned off.
        if (ExhibitPlayer_Root)
        {
            ExhibitPlayer_Root.SetActive(true);
            ExhibitPlayerCamera1.gameObject.SetActive(true);
            ExhibitPlayerCamera2.gameObject.SetActive(false);
        }
    }
    public void OnFirstPageHide()
    {
        if (ExhibitPlayer_Root)
        {
            ExhibitPlayer_Root.SetActive(false);
        }
    }

    /// <summary>
    /// Null before Awake and after OnDestroy.
    /// </summary>
    public static UIFunctionRoot Instance
    {
        get
        {
            return instance;
        }
    }

    public void SetAudioLitenserEnable(bool bEnable)
    {
        // The flag is written only when it differs from the requested state.
        if (audioListener != null && audioListener.enabled != bEnable)
        {
            audioListener.enabled = bEnable;
        }
    }
}
