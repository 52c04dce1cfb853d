/*
 * Lists the player's idle weapons in a draggable grid and lets the player pick one. The pick is
 * compared by score with the weapon worn in the slot chosen by the static come value, where 1 is
 * the main slot and 2 the secondary. Picking an entry goes through OnClickShowBtn, which stores
 * the choice in cmUIBpWeaponItem and cmOid and reveals the change button. That button passes cmOid
 * to OnChangeBtn, which sends the equip request. The grid is built only while it is empty; later
 * calls just reposition it, so an equipped weapon is removed by destroying its grid entry.
 * OnResponseSuccessful closes the screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWeaponChangeCLT : UIBase
{
    /// <summary>
    /// Set in Awake, so static callers reach the instance that woke most recently.
    /// </summary>
    public static UIWeaponChangeCLT m_UIWeaponChangeCLT;
    //新手引导相关
    [System.Serializable]
    public class TutorialClick
    {
        public GameObject m_TutorialClickRoot;
        public GameObject m_DesRoot;
        public GameObject m_Des;
    }
    public TutorialClick m_TutorialClick;
    public GameObject m_BoxCollider;

    [HideInInspector]
    public  static int targetMercenaryId = -1;
    public  UIButton changeBtn;
    public  UIButton returnBtn;
    public  GameObject DragPanel;
    public  GameObject weaponEquipParent;
    public  GameObject UIGrid;
    public  BoxCollider DragBox;
    public  UILabel Name;
    public  UILabel Value;
    public Vector3 startPos = new Vector3(420, 140);
    public float xLenght = 400.0f;
    public float yLenght = -250.0f;
    public GameObject m_Obj;
    public GameObject obj;
    public UILabel changeName;
    public UILabel changeValue;
    public UISprite Drift;
    public UILabel m_Tips;   //提示
    public UIButton m_Goto;   //跳转
    /// <summary>
    /// OnEnable, OnClickShowBtn and OnChangeBtn all read this. For any value other than 1 or 2, no
    /// worn weapon is shown or compared and no equip request is sent.
    /// </summary>
    public static int come=0;   //从换武器界面跳转到换武器界面
    private static void returnCallback()
    {
        UIManager.SetUIVisible("WeaponChangeCLT", true);
    }  
    protected override void Awake()
    {
        //适配16：9

        if (!UIRoot.is_16_9)
        {
            // Outside 16:9 the visible list area is 1040 wide, and 16:9 widens it to 1240. The
            // drag collider gets the same size so drags are caught across the whole clipped area.
            DragPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 1040, 510);
            DragBox.size = new Vector2(1040, 510);
        }
        else
        {
            DragPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 1240, 510);
            DragBox.size = new Vector2(1240, 510);
        }

        RegisterEvent();
        m_UIWeaponChangeCLT = this;
    }
    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(returnBtn, OnClickReturnBtn);
        UIEventListener.Get(this.changeBtn.gameObject).onClick = OnClickChangeWeaponBtn;
        UIEventListener.Get(this.m_Goto.gameObject).onClick = OnClickShopBtn;
    }
    void Start()
    {
        // Unity runs OnEnable before Start, so the grid is usually already filled here and this
        // call only repositions it.
        ShowWeaponItems();

        this.changeName.gameObject.SetActive(false);
        this.changeValue.gameObject.SetActive(false);
        this.changeBtn.gameObject.SetActive(false);
        this.obj.gameObject.SetActive(false);
        this.Drift.gameObject.SetActive(false);
        DragPanel.GetComponent<UIDraggablePanel>().ResetPosition();
        // A zero y scale cancels the vertical part of each drag, so the list scrolls only
        // sideways.
        DragPanel.GetComponent<UIDraggablePanel>().scale.y = 0;
    }
    void Update()
    {
    }

    void OnEnable()
    {
        // Clears the previous selection every time the screen is shown, so the change button
        // cannot act on an entry from an earlier visit.
        this.cmUIBpWeaponItem = null;
        this.cmOid = 0;
        ShowWeaponItems();

        this.changeName.gameObject.SetActive(false);
        this.changeValue.gameObject.SetActive(false);
        this.changeBtn.gameObject.SetActive(false);
        this.obj.gameObject.SetActive(false);
        this.Drift.gameObject.SetActive(false);

        // Shows the worn weapon's name and score as the baseline that picked weapons are compared
        // against.
        if (come == 1)
        {
            WeaponData worn_weapon = GetWeaponData(PlayerInfo.EquipedMainWeapon);
            UIHelper.SetVisible(m_Obj, true);
            ItemTemplate item = Item.ItemLinkIDToItemTemplate[worn_weapon.weaponID];
            UIHelper.SetLabelText(Name, item.name);
            UIHelper.SetLabelText(Value, worn_weapon.weaponScore.ToString());
        }
        else if (come ==2)
        {
            WeaponData worn_weapon = GetWeaponData(PlayerInfo.EquipedSecondaryWeapon);
            // An empty secondary slot hides the baseline panel instead of showing a weapon.
            if (worn_weapon != null)
            {
                UIHelper.SetVisible(m_Obj, true);
                ItemTemplate item = Item.ItemLinkIDToItemTemplate[worn_weapon.weaponID];
                UIHelper.SetLabelText(Name, item.name);
                UIHelper.SetLabelText(Value, worn_weapon.weaponScore.ToString());
            }
            else
            {
                UIHelper.SetVisible(m_Obj, false);
            }
           
        }
    }
    //获取背包内闲置武器列表
    public static List<WeaponData> GetWeaponListByComeType()
    {

                // Returns the idle list for either slot; come does not filter it.
                return PlayerInfo_Weapon.GetIdleWeapons();
    }
    #region ShowWeaponItems
    //显示武器列表
    void ShowWeaponItems()
    {
        //如果已有武器，刷新显示的武器：仅进行排序
        if (this.UIGrid.gameObject.transform.childCount != 0)
        {
            // Once entries exist, the list is not reloaded from PlayerInfo. Weapons gained while
            // the grid is non-empty appear only after the grid is built again from empty.
            UIGrid.GetComponent<UIGrid>().Reposition();
            return;
        }
        List<WeaponData> list = GetWeaponListByComeType();

        // A null or empty list shows the tip and the shop button instead of entries.
        if (list != null && list.Count > 0)
        {
            UIHelper.SetVisible<UILabel>(m_Tips, false);
            UIHelper.SetVisible<UIButton>(m_Goto, false);
            for (int index = 0; index < list.Count; index++)
            {
                ShowWeaponItem(list[index], index + 1);
            }
        }
        else
        {
            UIHelper.SetVisible<UILabel>(m_Tips, true);
            UIHelper.SetVisible<UIButton>(m_Goto, true);
        }
        UIGrid.GetComponent<UIGrid>().Reposition();
    }
    //显示武器
    void ShowWeaponItem(WeaponData weapon, int len)
    {
        UIBpWeaponItem weaponItem = ResourcesLoad.LoadUI_RemovePanel<UIBpWeaponItem>("Charact/");

        if (weaponItem != null)
        {
            ResourcesLoad.AddToParent<UIBpWeaponItem>(UIGrid, weaponItem);

            //Tutorial_1103_EquipSniper引导进行中
            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_EquipSniper))
            {
                //武器为破坏神武器，显示新手引导
                ItemTemplate item = Item.ItemLinkIDToItemTemplate[weapon.weaponID];

                // While Tutorial_1103_EquipSniper is active, the pointing finger is moved onto the
                // entry whose template id is 1000.
                if (item != null && item.id == 1000)
                {
                    //显示穿破坏神武器点击手指
                    UIHelper.SetVisible(m_BoxCollider, true);
                    UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, true);
                    // Reparenting the finger and zeroing its local position centres it on the
                    // entry, so it follows the entry when the grid repositions or scrolls.
                    m_TutorialClick.m_TutorialClickRoot.transform.parent = weaponItem.transform;
                    m_TutorialClick.m_TutorialClickRoot.transform.localPosition = Vector3.zero;
                }
                else
                {
                    UIHelper.SetVisible(m_BoxCollider, false);
                }
            }

            weaponItem.showinfo(weapon);
            //点击后下方显示装备武器
            weaponItem.ClickCollBtn = this.OnClickShowBtn;
            weaponItem.ClickShowBtn = ClickBtn;
        }
    }
    #endregion

    #region GetWeaponData
    //通过武器编号获取Item模板
    ItemTemplate GetItemTemplate(int weaponid)
    {
        // A negative id is the -1 that GetWeaponID returns for an unknown oid, so chaining the two
        // gives null instead of a lookup.
        if (weaponid < 0)
        {
            return null;
        }

        return Item.ItemLinkIDToItemTemplate[weaponid];

        
    }
    //获取武器的编号
    int GetWeaponID(int oid)
    {
        WeaponData weaponData=null;

        if (PlayerInfo.GetWeaponData(oid, out weaponData))
        {

            return weaponData.weaponID;
        }
        // -1 marks an oid that PlayerInfo does not hold.
        return -1;
    }
    /// <summary>
    /// Sorts the list in place by weaponScore, highest first, and returns the same list. For each
    /// position i, it swaps in any later weapon that scores higher than the one currently at i. For
    /// scores 3, 5, 4, the first pass gives 5, 3, 4 and the second gives 5, 4, 3. Equal scores are
    /// never swapped, and the work grows quadratically with list size.
    /// </summary>
    static List<WeaponData> ArrayListScore(List<WeaponData> list)
    {
        for (int i = 0; i < list.Count - 1; i++)
        {
            WeaponData p = list[i];

            for (int j = i + 1; j < list.Count; j++)
            {
                WeaponData p1 = list[j];

                if (p.weaponScore < p1.weaponScore)
                {
                    list[i] = p1;
                    list[j] = p;
                    // p must follow the new occupant of slot i, so later comparisons are made
                    // against the current best rather than the original value.
                    p = p1;
                }
            }
        }
        return list;
    }

    //武器
    WeaponData GetWeaponData(int oid)
    {
        WeaponData weaponData = null;

        if (PlayerInfo.GetWeaponData(oid, out weaponData))
        {

            return weaponData;
        }
        // null when PlayerInfo has no weapon with that oid.
        return null;
    }
    #endregion
    /// <summary>
    /// The entry currently marked as selected; null when nothing is selected.
    /// </summary>
    [HideInInspector]
    public UIBpWeaponItem cmUIBpWeaponItem;
    /// <summary>
    /// Oid of the selected weapon, sent when the change button is pressed; 0 until a weapon is
    /// picked.
    /// </summary>
    public int cmOid;
    //武器
    void OnClickShowBtn(int oid, UIBpWeaponItem uiBpWeaponItem)
    {

           WeaponData weaponData = GetWeaponData(oid);

           WeaponData worn_weapon = null;

           // The comparison baseline is the worn weapon of the slot chosen by come.
           if (come == 1)
           {
               worn_weapon = GetWeaponData(PlayerInfo.EquipedMainWeapon);
           }
           else if (come == 2)
           {
               worn_weapon = GetWeaponData(PlayerInfo.EquipedSecondaryWeapon);
           }

           #region OnClickShowBtn
           //如果身上没有配枪
           if (worn_weapon == null)
           {
               // With nothing worn in the slot, any weapon counts as an upgrade, so the arrow is
               // always Power_up in green.
               ItemTemplate item = Item.ItemLinkIDToItemTemplate[weaponData.weaponID];
               UIHelper.SetLabelText(this.changeName, item.name);
               UIHelper.SetLabelText(this.changeValue, weaponData.weaponScore.ToString());
               this.cmOid = weaponData.Oid;

               UIHelper.SetSprite(Drift, "Power_up");
               changeValue.color = new Color(0, 1, 0);

               // The labels and cmOid are updated before this check, so clicking the selected
               // entry again only skips the highlight changes.
               if (this.cmUIBpWeaponItem != null)
               {
                   if (this.cmUIBpWeaponItem == uiBpWeaponItem)
                   {
                       return;
                   }
                   // Only one entry is highlighted at a time: the previous entry's check mark and
                   // background are turned off before the new one's are turned on.
                   this.cmUIBpWeaponItem.ok.gameObject.SetActive(false);
                   this.cmUIBpWeaponItem.collBackGround.gameObject.SetActive(false);

               }
               this.cmUIBpWeaponItem = uiBpWeaponItem;
               uiBpWeaponItem.ok.gameObject.SetActive(true);
               uiBpWeaponItem.collBackGround.gameObject.SetActive(true);
               this.obj.gameObject.SetActive(true);
               this.changeName.gameObject.SetActive(true);
               this.changeValue.gameObject.SetActive(true);
               this.changeBtn.gameObject.SetActive(true);
               this.Drift.gameObject.SetActive(true);
           }
           //如果身上有配枪
           else
           {
               ItemTemplate item = Item.ItemLinkIDToItemTemplate[weaponData.weaponID];
               UIHelper.SetLabelText(changeName, item.name);
               UIHelper.SetLabelText(changeValue, weaponData.weaponScore.ToString());

               this.cmOid = weaponData.Oid;

               // The test is strictly greater, so an equal score shows Power_down in red, as a
               // lower one does.
               if (weaponData.weaponScore > worn_weapon.weaponScore)
               {
                   UIHelper.SetSprite(Drift, "Power_up");
                   changeValue.color = new Color(0, 1, 0);
               }
               else
               {
                   UIHelper.SetSprite(Drift, "Power_down");
                   changeValue.color = new Color(237 / 255.0f, 25 / 255.0f, 25 / 255.0f);
               }

               if (this.cmUIBpWeaponItem != null)
               {
                   if (this.cmUIBpWeaponItem == uiBpWeaponItem)
                   {
                       return;
                   }
                   this.cmUIBpWeaponItem.ok.gameObject.SetActive(false);
                   this.cmUIBpWeaponItem.collBackGround.gameObject.SetActive(false);
               }
               this.cmUIBpWeaponItem = uiBpWeaponItem;
               uiBpWeaponItem.ok.gameObject.SetActive(true);
               uiBpWeaponItem.collBackGround.gameObject.SetActive(true);
               this.obj.gameObject.SetActive(true);
               this.changeName.gameObject.SetActive(true);
               this.changeValue.gameObject.SetActive(true);
               this.changeBtn.gameObject.SetActive(true);
               this.Drift.gameObject.SetActive(true);
           }
           #endregion
    }   
    void ClickBtn(int oid)
    {

    }
    //跳转商店
    void OnClickShopBtn(GameObject go)
    {
        // Sets where the shop returns to and opens it on the weapon tab before showing it.
        UIFunctionRoot.mTurnUI = TurnUI.uiFunction;
        UIShopCounter.TabPage = E_UIShopCounterTabPage.Weapon;
        GameObject obj = UIHelper.ShowUIAndDestroyPre("UIShopCounter");

        // While the shop is open this screen is hidden, not destroyed, and returnCallback only
        // makes it visible again.
        obj.GetComponent<UIBase>().setReturn(returnCallback);
        UIManager.SetUIVisible("WeaponChangeCLT", false);
    }
    //点击返回按钮
    void OnClickReturnBtn(GameObject go)
    {
        HandleReturnLogic();
        UIManager.SetUIVisible("WeaponChangeCLT", false);
    }
    //点击换武器按钮
    void OnClickChangeWeaponBtn(GameObject go)
    {
        this.OnChangeBtn(cmOid);

       
    }
    void OnChangeBtn(int oid)
    {
        WeaponData weaponData = this.GetWeaponData(oid);
        ItemTemplate item = Item.ItemLinkIDToItemTemplate[weaponData.weaponID];

        if (come == 1)
        {
            // Slot 0 is the main weapon and slot 1 the secondary, matching come values 1 and 2.
            Protocol_SetEquipedWeapon.Request(oid, 0);
        }
        else if (come == 2)
        {
            // The tutorial is marked finished when the request is sent, not when its response
            // arrives.
            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_EquipSniper))
            {
                PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_1103_EquipSniper);
            }

            Protocol_SetEquipedWeapon.Request(oid, 1);
        }
        // Object.Destroy takes effect at the end of the frame, so the grid still counts this
        // child. ShowWeaponItems therefore only repositions instead of rebuilding.
        GameObject.Destroy(cmUIBpWeaponItem.gameObject);
        ShowWeaponItems();

    }
    /// <summary>
    /// Runs the shared return handling, then destroys the screen rather than hiding it, so the next
    /// opening builds a fresh grid.
    /// </summary>
    public  void OnResponseSuccessful()
    {
        HandleReturnLogic();
        UIManager.DestroyUI("WeaponChangeCLT");
    }


}
