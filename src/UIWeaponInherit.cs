/*
 * Previews moving the advance level or star level of one source weapon onto a target weapon.
 * ShowInherit must be called first: it stores the target and the source list, builds one scroll
 * entry per source, and runs refresh for the first source. A scroll that changes the centred entry
 * sets source_index and runs refresh again. refresh recomputes the new level, the cost and the
 * attribute preview, caching the attribute bonus per source Oid. Diamond-change events recolour
 * the cost label, and destroying UISuccessful closes this screen.
 */
using UnityEngine;
using System.Collections.Generic;

using NEventSystem;

public class UIWeaponInherit : UIBase, ffIEventListener
{
    #region class_TargetWeaponInfo
    [System.Serializable]
    class TargetWeaponInfo
    {
        public UISprite spriteWeaponIcon;   //武器等级图标
        public UISprite spriteWeaponQuality;        //武器品质
        public UILabel labelWeaponName;     //武器名称
        public UILabel[] labelWeaponAttrs;  //武器属性
    }
    #endregion

    #region class_SourceWeaponsInfo
    [System.Serializable]
    class SourceWeaponsInfo
    {
        public GameObject rootGrid;            //跟随滚动区下Grid
        public UIScrollPanel rootScroll;       //滚动区
        public GameObject rootSelected;        //选中的武器
    }
    #endregion

    #region class_TargetWeaponAdvanceInherit
    [System.Serializable]
    class TargetWeaponAdvanceInherit
    {
        public GameObject root;         //进阶继承区
        public UIAdvanceLevel newAdvanceLevel;  //目标武器新的进阶等级
    }
    #endregion

    #region class_TargetWeaponStarInherit
    [System.Serializable]
    class TargetWeaponStarInherit
    {
        public GameObject root;     //升星继承区
        public UISprite[] newStar;  //目标武器新的升星等级
    }
    #endregion
    [SerializeField]
    private UIButton btnBack;
    [SerializeField]
    private TargetWeaponInfo targetWeaponInfo;
    [SerializeField]
    private SourceWeaponsInfo sourceWeaponsInfo;
    [SerializeField]
    private TargetWeaponAdvanceInherit targetWeaponAdvanceInherit;
    [SerializeField]
    private TargetWeaponStarInherit targetWeaponStarInherit;
    [SerializeField]
    private UIButton btnInherit;        //继承
    [SerializeField]
    private UILabel labelInheritCost;   //继承花费

    //目标武器
    WeaponData target_weapon;

    //原料武器
    List<WeaponData> source_weapons;
    /// <summary>
    /// Index into source_weapons of the centred scroll entry.
    /// </summary>
    int source_index;

    //预计的继承
    int inherit_level;

    //计算每把原料武器的继承改变过的属性
    Dictionary<int, Dictionary<int, int>> inherit_attrs_change;  //每把武器被继承后，其属性值的加成
    /// <summary>
    /// Keyed by source weapon Oid and overwritten on each refresh. OnClick_Inherit and the diamond
    /// event read it for the centred source.
    /// </summary>
    Dictionary<int, int> inherit_cost;  //继承的花费

    //继承前的属性
    Dictionary<int, int> origin_attrs;

    /// <summary>
    /// true previews advance inheritance and false previews star inheritance; ShowInherit
    /// overwrites it.
    /// </summary>
    bool is_inherit_advance = true;     //是否是进阶继承



    //属性显示顺序
    static int[] ATTR_SHOW_ORDER = new int[] { 0, 4, 3, 6, 5, 7, 9, 10 };



    //Inherit时武器名称显示的颜色
    static Color colorInherit = new Color(23.0f / 255.0f, 8.0f / 255.0f, 0.0f / 255.0f);

    //武器的品质
    static string[] WEAPON_NAME_QUALITY = new string[] { "", "G", "B", "P", "O" };




    private static void returnCallback()
    {
        UIManager.SetUIVisible("UIWeaponInherit", true);
    }


    protected override void Awake()
    {
        RegisterEvent();
    }

    void Start()
    {
        // Both registrations are undone in OnDestroy, so neither source calls OnEvent once the
        // screen is gone.
        PlayerInfo.Instance.AddEventListener(this);
        UIManager.AddEventListener(this);

        TutorialInit();
    }

    void TutorialInit()
    {
        // During Tutorial_4102_WeaponInherited the inherit button is highlighted and the cost is
        // shown as 0.
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_4102_WeaponInherited))
        {
            UITeach_Sheld.showSheld(btnInherit.gameObject);

            UIHelper.SetLabelText(labelInheritCost, "0");
        }
    }

    void OnDestroy()
    {
        PlayerInfo.Instance.DelEventListener(this);
        UIManager.DelEventListener(this);
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(btnBack, OnClick_Back);
        UIHelper.AddBtnClickEventListener(btnInherit, OnClick_Inherit);
    }

    public void ShowInherit(bool _inherit_advance, WeaponData _target_weapon, List<WeaponData> _source_weapons)
    {
        is_inherit_advance = _inherit_advance;

        target_weapon = _target_weapon;
        source_weapons = _source_weapons;

        // Rebuilding both dictionaries on each call keeps results from an earlier target or mode
        // out of the cache.
        inherit_attrs_change = new Dictionary<int, Dictionary<int, int>>(source_weapons.Count);
        inherit_cost = new Dictionary<int, int>(source_weapons.Count);

        ItemTemplate item = Item.ItemLinkIDToItemTemplate[target_weapon.weaponID];

        //加载显示目标武器
        UIHelper.SetSprite(targetWeaponInfo.spriteWeaponIcon, item.icon);
        // Indexed by weaponQualityLv, which must stay within 0 to 4; 0 maps to an empty sprite
        // name.
        UIHelper.SetSprite(targetWeaponInfo.spriteWeaponQuality, WEAPON_NAME_QUALITY[target_weapon.weaponQualityLv]);
        UIHelper.SetLabelText(targetWeaponInfo.labelWeaponName, item.name);

        // A weapon's position in source_weapons becomes its scroll position, so the scroll index
        // and the list index stay in step.
        for (int i = 0; i < source_weapons.Count; i++)
        {
            addSourceWeapon(source_weapons[i], i);
        }

        //设定滚动条参数
        sourceWeaponsInfo.rootScroll.ScrollItemCount = source_weapons.Count;
        // One item per page, so each completed scroll centres exactly one source weapon.
        sourceWeaponsInfo.rootScroll.PageScrollItemCount = 1;
        sourceWeaponsInfo.rootScroll.allowDragOutBorder = true;
        sourceWeaponsInfo.rootScroll.SetPanelPosition(0);

        sourceWeaponsInfo.rootScroll.OnDragStart = OnDragStart;
        sourceWeaponsInfo.rootScroll.OnScrollFinished = OnScrollFinished;

        // Matches SetPanelPosition(0), so the first preview is for the first source weapon.
        source_index = 0;
        refresh();
    }

    void refresh()
    {
        WeaponData center_weapon = source_weapons[source_index];
        ItemTemplate item = Item.ItemLinkIDToItemTemplate[target_weapon.weaponID];

        if (is_inherit_advance)
        {
            //进阶继承
            UIHelper.SetVisible(targetWeaponAdvanceInherit.root, true);
            UIHelper.SetVisible(targetWeaponStarInherit.root, false);

            // The new level is the target level plus InheritLevel(target level, source level). If
            // InheritLevel returned 2 for a target at advance 3, the preview would show 5 and the
            // cost would be priced from 3 to 5.
            int target_advance = (int)target_weapon.weaponAdvanceLv;
            int inherit_level_t = PlayerInfo_Weapon.InheritLevel(target_advance, (int)center_weapon.weaponAdvanceLv);
            int new_advance_level = (int)target_weapon.weaponAdvanceLv + inherit_level_t;

            int inherit_cost_t = PlayerInfo_Weapon.GenInheritAdvanceCost(target_weapon.subtype, item.grade, target_advance, new_advance_level);

            targetWeaponAdvanceInherit.newAdvanceLevel.Level = new_advance_level;
            UIHelper.SetLabelText(labelInheritCost, inherit_cost_t.ToString());
            // Red marks a cost the player cannot currently pay; otherwise the label uses
            // colorInherit.
            if (!PlayerInfo.check_money(1, inherit_cost_t, false))
            {
                UIHelper.SetLabelColor(labelInheritCost, Color.red);
            }
            else
            {
                UIHelper.SetLabelColor(labelInheritCost, colorInherit);
            }

            inherit_cost[center_weapon.Oid] = inherit_cost_t;

            // The bonus depends only on the target and the new level, so it is computed once per
            // source and reused when that source is centred again.
            if (!inherit_attrs_change.ContainsKey(center_weapon.Oid))
            {
                inherit_attrs_change[center_weapon.Oid] = PlayerInfo_Weapon.GetInheritAdvanceAttrs(target_weapon, new_advance_level);
            }

            inherit_level = inherit_level_t;
        }
        else
        {
            //升星继承
            UIHelper.SetVisible(targetWeaponAdvanceInherit.root, false);
            UIHelper.SetVisible(targetWeaponStarInherit.root, true);

            int target_star = (int)target_weapon.weaponStarLv;            
            int inherit_level_t = PlayerInfo_Weapon.InheritLevel(target_star, (int)center_weapon.weaponStarLv);
            int new_star_level = (int)target_weapon.weaponStarLv + inherit_level_t;

            int inherit_cost_t = PlayerInfo_Weapon.GenInheritStarCost(target_weapon.subtype, item.grade, target_star, new_star_level);

            PlayerInfo_Weapon.FillWeaponStars(new_star_level, targetWeaponStarInherit.newStar);
            UIHelper.SetLabelText(labelInheritCost, inherit_cost_t.ToString());
            if (!PlayerInfo.check_money(1, inherit_cost_t, false))
            {
                UIHelper.SetLabelColor(labelInheritCost, Color.red);
            }
            else
            {
                UIHelper.SetLabelColor(labelInheritCost, colorInherit);
            }

            inherit_cost[center_weapon.Oid] = inherit_cost_t;

            if (!inherit_attrs_change.ContainsKey(center_weapon.Oid))
            {
                //获得继承造成的属性值加成，并储存在字典中
                inherit_attrs_change[center_weapon.Oid] = PlayerInfo_Weapon.GetInheritStarAttrs(target_weapon, new_star_level);
            }

            inherit_level = inherit_level_t;
        }

        //计算继承后的属性值
        Dictionary<int, int> origin_attrs = target_weapon.GetAttrsForUI();
        // The origin_attrs above is a local that hides the field of the same name; only
        // OnClick_Inherit sets the field.
        Dictionary<int, int> inherit_attrs = inherit_attrs_change[center_weapon.Oid];
        // labelWeaponAttrs needs one label per entry of ATTR_SHOW_ORDER_NORMAL, and both
        // dictionaries need every listed attribute id.
        for (int i = 0; i < G_CONST.ATTR_SHOW_ORDER_NORMAL.Length; i++)
        {
            UIHelper.SetLabelText(targetWeaponInfo.labelWeaponAttrs[i], Item.AttrValueAddStr(G_CONST.ATTR_SHOW_ORDER_NORMAL[i], origin_attrs[G_CONST.ATTR_SHOW_ORDER_NORMAL[i]], inherit_attrs[G_CONST.ATTR_SHOW_ORDER_NORMAL[i]]));
        }
    }

    void addSourceWeapon(WeaponData weapon, int count)
    {
        GameObject item_go = ResourcesLoad.LoadUI("UI/Elements/Charact/UIInheritWeaponItem");
        UIInheritWeaponItem item = item_go.GetComponent<UIInheritWeaponItem>();
        if (item != null)
        {
            ResourcesLoad.AddToParent<UIInheritWeaponItem>(sourceWeaponsInfo.rootGrid, item);
            // Each entry sits one m_ScrollLen below the one before it.
            item.transform.localPosition = new Vector3(0.0f, 0.0f - sourceWeaponsInfo.rootScroll.m_ScrollLen * count);

            item.ShowWithWeapon(weapon);
            // Only prefabs carrying UIInheritWeaponItem join listScrollNodes.
            sourceWeaponsInfo.rootScroll.listScrollNodes.Add(item_go);
        }
    }

    void OnClick_Back(GameObject go)
    {
        HandleReturnLogic();
        UIManager.SetUIVisible("UIWeaponInherit", false);
    }

    void OnClick_Inherit(GameObject go)
    {
        // The balance is checked against the centred source's cached cost only once the tutorial
        // is finished, so the tutorial step is not blocked by cost.
        if (PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_4102_WeaponInherited, 1))
        {
            if (!PlayerInfo.check_money(1, inherit_cost[source_weapons[source_index].Oid], true))
            {
                //钱不够就不继续行动了
                return;
            }
        }
        //保存继承前属性字典，用于结果UI显示属性
        origin_attrs = target_weapon.GetAttrsForUI();
    }

    void OnScrollFinished(bool bIndexChanged)
    {
        //显示选中框
        UIHelper.SetVisible(sourceWeaponsInfo.rootSelected, true);

        // Scrolling back to the same entry keeps the current preview and cache.
        if (!bIndexChanged)
        {
            //滚动未导致选中武器发生变化，不变换继承目标
            return;
        }

        // CurItemIdx indexes source_weapons directly because entries were added in list order.
        source_index = sourceWeaponsInfo.rootScroll.CurItemIdx;
        refresh();
    }

    void OnDragStart()
    {
        //隐藏选中框
        UIHelper.SetVisible(sourceWeaponsInfo.rootSelected, false);
    }

    #region ffIEventListener
    public string ListenerName()
    {
        return "UIWeaponInherit";
    }

    public void OnEvent(string event_name, object event_sender, object event_args)
    {
        // When the balance changes, the label is recoloured from the cached cost without
        // recomputing the preview.
        if (event_name == "EVENT_ACCOUNT_DIAMOND_CHANGED")
        {
            int inherit_cost_t = inherit_cost[source_weapons[source_index].Oid];
            if (!PlayerInfo.check_money(1, inherit_cost_t, false))
            {
                UIHelper.SetLabelColor(labelInheritCost, Color.red);
            }
            else
            {
                UIHelper.SetLabelColor(labelInheritCost, colorInherit);
            }
        }
        else if (event_name == "EVENT_UI_DESTROY")
        {
            string ui_name = (string)event_args;

            // Closing the success screen also closes this one, but only while this one is active.
            if (base.gameObject.activeSelf && ui_name == "UISuccessful")
            {
                OnClick_Back(btnBack.gameObject);
            }
        }
    }
    #endregion
}
