/*
 * Drives an upgrade panel for five armor pieces, numbered 1 to 5. Clicking a piece calls
 * ShowObjectItemInfo, which reads level and template data from PlayerInfo_Armor and fills the
 * level labels, red dots, stats, required materials and costs. Below max level it keeps one
 * UIGetWay panel under m_GetWayRoot, which shows how to obtain the material picked in
 * OnClickMaterialsBtn. At max level it hides the upgrade widgets and destroys that panel. The
 * upgrade buttons request an upgrade for m_NewArmorTid, and account events re-run
 * ShowObjectItemInfo for that same id.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using NEventSystem;
using ProtoBuf;

public class UIArmorPartOrganize : UIBase, ffIEventListener
{
    [Serializable]
    public class C_ObjectItem
    {
        public List<GameObject> m_ObjectItems;
        public List<UILabel> m_ObjectLevels;
        public List<UILabel> m_ObjectName;
        public List<GameObject> m_RedDot;
        public GameObject m_ObjectSelected;
        public List<UILabel> m_ObjectItemNowAttributes;
        public List<UILabel> m_ObjectItemAttributes;
        public UILabel m_ObjectItemAttributesName;
        public UILabel m_ObjectItemAttributesNameS;
    }
    [Serializable]
    public class C_Materials
    {
        public GameObject m_MaterialRoot;
        public UISprite m_MaterialICON;
        public UISprite m_MaterialBkg;
        public UISprite m_Chosen;
        public UILabel m_MaterialName;
        public UILabel m_MaterialNum;
        public GameObject m_AddSprite;
        public bool m_IsChosen;
        [HideInInspector]
        public int m_ItemTemplateId = -1;
        [HideInInspector]
        public ItemTemplate m_MaterialTemp;
        [HideInInspector]
        public int need_number;
    }
    [Serializable]
    public class C_Consume
    {
        public UILabel m_NumberLabel;
        public UILabel m_DiamondUpdateNumberLabel;
    }
    public GameObject m_ThisGameObject;
    public C_ObjectItem m_ObjectItem;
    public C_Consume m_Consume;
    public UIImageButton m_UpdataBtn;
    public GameObject m_UpdateRedDot;
    public GameObject m_BoxCollider;
    public UIButton ReturnBtn;

    public GameObject m_GetWayRoot;
    private UIGetWay m_NowGetWay;

    public List<C_Materials> m_Materials;
    public GameObject m_MaterialsNode;
    public GameObject m_NowAttributesNode;
    public GameObject m_AttributesNode;
    public GameObject m_Arrow;
    public GameObject m_DiamondUpdateBtn;
    public GameObject m_MaxLevel;
    public GameObject m_RootNode;

    /// <summary>
    /// Marker positions over armor ids 1 to 5, spaced 100 units apart on one row.
    /// </summary>
    private readonly Vector3 m_SelectedOne = new Vector3(-200, 163, 0);
    private readonly Vector3 m_SelectedTwo = new Vector3(-100, 163, 0);
    private readonly Vector3 m_SelectedThree = new Vector3(0, 163, 0);
    private readonly Vector3 m_SelectedFour = new Vector3(100, 163, 0);
    private readonly Vector3 m_SelectedFive = new Vector3(200, 163, 0);
    private readonly Color m_SelectedColor = new Color(254 / 255.0f, 200 / 255.0f, 38 / 255.0f);

    public static UIArmorPartOrganize m_UIArmorPartOrganize;

    /// <summary>
    /// Id of the armor on display. Upgrade requests and event-driven refreshes both use it, so
    /// ShowObjectItemInfo must set it before either runs.
    /// </summary>
    internal int m_NewArmorTid;
    private int last_chosen_index;

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(m_UpdataBtn.gameObject, OnClickUpdataBtn);
        UIHelper.AddBtnClickEventListener(m_BoxCollider, OnClickCloseBtn);
        UIHelper.AddBtnClickEventListener(ReturnBtn, OnClickCloseBtn);

        // All items share ShowInfo, which finds the clicked item by comparing the sender against
        // this same list.
        for (int i = 0; i < m_ObjectItem.m_ObjectItems.Count; i++)
        {
            UIEventListener.Get(m_ObjectItem.m_ObjectItems[i]).onClick = ShowInfo;
        }
    }

    protected override void Awake()
    {
        m_UIArmorPartOrganize = this;
        RegisterEvent();
        // Paired with DelEventListener in OnDestroy, so a destroyed panel stops receiving account
        // events.
        PlayerInfo.Instance.AddEventListener(this);
    }

    void OnDestroy()
    {
        PlayerInfo.Instance.DelEventListener(this);
    }

    void OnEnable()
    {

    }

    void Start()
    {
        // Pushes the armorUpgrade tutorial step on start; ShowInfo, the upgrade button and the
        // close button push the same step.
        List<StepInfo> next_step = new List<StepInfo>();
        next_step.Add(new StepInfo(E_Teach.armorUpgrade, string.Empty));
        TeachController.ExecutionNextStep(next_step, gameObject);//跳步
    }

    public void ShowInfo(GameObject go)
    {
        // List index i maps to armor id i + 1, so the third item shows armor 3. A sender that is
        // not in the list refreshes nothing but still advances the tutorial.
        for (int i = 0; i < m_ObjectItem.m_ObjectItems.Count; i++)
        {
            if (go == m_ObjectItem.m_ObjectItems[i])
            {
                ShowObjectItemInfo(i + 1);
            }
        }

        List<StepInfo> next_step = new List<StepInfo>();
        next_step.Add(new StepInfo(E_Teach.armorUpgrade, string.Empty));
        TeachController.ExecutionNextStep(next_step, gameObject);//跳步
    }

    /// <summary>
    /// Expects an id from 1 to 5, because it indexes the label lists by id minus one. The armor's
    /// level must be at least 1, because current stats come from levelup[level - 1].
    /// </summary>
    public void ShowObjectItemInfo(int m_ArmorTid)
    {
        ArmorLevelData m_ObjectItemData = PlayerInfo_Armor.GetArmorData(m_ArmorTid);
        ArmorTemplateInfo m_ObjectItemTemplate = PlayerInfo_Armor.GetArmorTemplate(m_ArmorTid);

        m_NewArmorTid = m_ArmorTid;

        // Redraws every armor's label and red dot, so the previous selection loses its highlight
        // before the new one is coloured.
        for (int i = 1; i < 6; i++)
        {
            m_ObjectItem.m_ObjectLevels[i - 1].text = "Lv. " + PlayerInfo_Armor.GetArmorData(i).level;
            m_ObjectItem.m_ObjectLevels[i - 1].color = Color.white;
            m_ObjectItem.m_ObjectName[i - 1].color = Color.white;
            UIHelper.SetVisible(m_ObjectItem.m_RedDot[i - 1], PlayerInfo_Armor.IsArmorCanLevelUp(i));
        }
        UIHelper.SetVisible(m_UpdateRedDot, PlayerInfo_Armor.IsArmorCanLevelUp(m_ArmorTid));

        m_ObjectItem.m_ObjectLevels[m_ArmorTid - 1].color = m_SelectedColor;
        m_ObjectItem.m_ObjectName[m_ArmorTid - 1].color = m_SelectedColor;

        switch (m_ArmorTid)
        {
            case 1:
                m_ObjectItem.m_ObjectSelected.transform.localPosition = m_SelectedOne;
                break;
            case 2:
                m_ObjectItem.m_ObjectSelected.transform.localPosition = m_SelectedTwo;
                break;
            case 3:
                m_ObjectItem.m_ObjectSelected.transform.localPosition = m_SelectedThree;
                break;
            case 4:
                m_ObjectItem.m_ObjectSelected.transform.localPosition = m_SelectedFour;
                break;
            case 5:
                m_ObjectItem.m_ObjectSelected.transform.localPosition = m_SelectedFive;
                break;
        }

        // Below MaxLevel, current and next stats are shown side by side, with materials and both
        // buttons. The else branch shows current stats only.
        if (m_ObjectItemData.level < m_ObjectItemTemplate.MaxLevel)
        {
            // The max-level branch centres the root at zero; the root shifts back left only when
            // it comes from that centred state.
            if (m_RootNode.transform.localPosition == Vector3.zero)
            {
                m_RootNode.transform.localPosition = new Vector3(-235, 0, 0);
            }

            m_MaxLevel.SetActive(false);
            m_NowAttributesNode.transform.localPosition = new Vector3(-155.4f, 120, 0);
            m_MaterialsNode.SetActive(true);
            m_AttributesNode.SetActive(true);
            m_Arrow.SetActive(true);
            m_UpdataBtn.gameObject.SetActive(true);
            m_DiamondUpdateBtn.gameObject.SetActive(true);

            // When levelup has no entry for the next level, the next-level labels are hidden. The
            // material slots, costs and get-way panel are not updated.
            if (m_ObjectItemData.level >= m_ObjectItemTemplate.levelup.Count)
            {
                for (int j = 0; j < m_ObjectItem.m_ObjectItemAttributes.Count; j++)
                {
                    UIHelper.SetVisible<UILabel>(m_ObjectItem.m_ObjectItemAttributes[j], false);
                }
            }
            else
            {
                // For an armor at level 3, levelup[2] fills the current column, and levelup[3]
                // fills the next column and the materials.
                ArmorLevelInfo _ObjectItemLevelUpInfo = m_ObjectItemTemplate.levelup[m_ObjectItemData.level];
                ArmorLevelInfo _ObjectItemLevelUpInfoNow = m_ObjectItemTemplate.levelup[m_ObjectItemData.level - 1];

                UIHelper.SetLabelText(m_ObjectItem.m_ObjectItemNowAttributes[0], "+" + _ObjectItemLevelUpInfoNow.health);
                UIHelper.SetLabelText(m_ObjectItem.m_ObjectItemNowAttributes[1], "+" + _ObjectItemLevelUpInfoNow.defence);
                UIHelper.SetLabelText(m_ObjectItem.m_ObjectItemNowAttributes[2], m_ObjectItemTemplate.special_desc(_ObjectItemLevelUpInfoNow.special));
                UIHelper.SetLabelText(m_ObjectItem.m_ObjectItemAttributesNameS, LanguageParser.TranslateLanguageID(m_ObjectItemTemplate.specialName));

                UIHelper.SetLabelText(m_ObjectItem.m_ObjectItemAttributes[0], "+" + _ObjectItemLevelUpInfo.health);
                UIHelper.SetLabelText(m_ObjectItem.m_ObjectItemAttributes[1], "+" + _ObjectItemLevelUpInfo.defence);
                UIHelper.SetLabelText(m_ObjectItem.m_ObjectItemAttributes[2], m_ObjectItemTemplate.special_desc(_ObjectItemLevelUpInfo.special));
                UIHelper.SetLabelText(m_ObjectItem.m_ObjectItemAttributesName, LanguageParser.TranslateLanguageID(m_ObjectItemTemplate.specialName));

                // Fills slots until either list runs out, so required items beyond the slot count
                // are not shown. Click listeners are added here on each refresh.
                for (int i = 0; i < _ObjectItemLevelUpInfo.requiredItems.Count && i < m_Materials.Count; i++)
                {
                    m_Materials[i].m_ItemTemplateId = _ObjectItemLevelUpInfo.requiredItems[i].itemId;
                    m_Materials[i].need_number = _ObjectItemLevelUpInfo.requiredItems[i].itemNum;

                    UIHelper.AddBtnClickEventListener(m_Materials[i].m_MaterialRoot, OnClickMaterialsBtn);
                }

                // Unused slots are reset to -1 and hidden, so materials from an earlier armor or
                // level do not linger.
                for (int i = _ObjectItemLevelUpInfo.requiredItems.Count; i < m_Materials.Count; i++)
                {
                    m_Materials[i].m_ItemTemplateId = -1;
                    m_Materials[i].m_MaterialRoot.SetActive(false);
                }

                // A next level with no required items leaves slot 0 at -1, and returning here
                // skips the cost labels and the get-way panel.
                if (m_Materials[0].m_ItemTemplateId == -1)
                {
                    return;
                }

                int count = 0;

                // RefreshMaterialUI returns true only for slots it draws, so count ends as the
                // number of visible materials.
                for (int i = 0; i < m_Materials.Count; i++)
                {
                    if (RefreshMaterialUI(m_Materials[i]))
                    {
                        count++;
                    }
                }

                // Costs are written only for one to four visible materials. With two required
                // items, count is 2 and both costs update. With five or more visible slots, the
                // labels keep their old text.
                if (count >= 1 && 
                    count <= 4)
                {
                    UIHelper.SetLabelText(m_Consume.m_NumberLabel, _ObjectItemLevelUpInfo.levelUpMoney.ToString());
                    // The colour helper gets true when check_money returns false for the gold
                    // cost, with red for that case. The diamond label follows the same rule.
                    SetWidgetColorOrDefault(m_Consume.m_NumberLabel, PlayerInfo.check_money((int)CURRENCY_ITEM_ID.GOLD, _ObjectItemLevelUpInfo.levelUpMoney) == false, Color.red);

                    UIHelper.SetLabelText(m_Consume.m_DiamondUpdateNumberLabel, _ObjectItemLevelUpInfo.LevelUpDiamonds.ToString());
                    SetWidgetColorOrDefault(m_Consume.m_DiamondUpdateNumberLabel, PlayerInfo.check_money((int)CURRENCY_ITEM_ID.DIAMOND, _ObjectItemLevelUpInfo.LevelUpDiamonds) == false, Color.red);
                }

                //更新获取方式
                if (!m_NowGetWay)
                {
                    // The panel is loaded once and reused. After the max-level branch destroys it,
                    // Unity's overloaded null check treats the reference as false, so a new one
                    // loads here.
                    UIGetWay _GetWay = ResourcesLoad.LoadUI_RemovePanel<UIGetWay>();
                    m_NowGetWay = _GetWay;
                }
                UIGetWay.m_Caller = "Armor";            //主要是调用模型
                // Attached under m_GetWayRoot before the default material is selected, so
                // ShowMaterialWay runs on the attached panel.
                ResourcesLoad.AddToParent(m_GetWayRoot, m_NowGetWay);
                // Must follow the assignment of m_NowGetWay, because OnClickMaterialsBtn forwards
                // the material only when that reference is non-null.
                OnClickMaterialsBtn(m_Materials[0].m_MaterialRoot);//默认选中第一个材料

                // A jump out of the get-way panel hides the UIArmor panel and the second exhibit
                // camera; ReturnCallback restores both.
                m_NowGetWay.JumpCallback = delegate()
                {
                    UIManager.SetUIVisible("UIArmor", false);
                    UIFunctionRoot.Instance.ExhibitPlayerCamera2.gameObject.SetActive(false);
                };

                m_NowGetWay.ReturnCallback = delegate()                         //设置到跳转话的回调，以便跳转回来的时候再将UIArmor面板，打开
                {
                    UIManager.SetUIVisible("UIArmor", true);
                    UIFunctionRoot.Instance.ExhibitPlayerCamera2.gameObject.SetActive(true);
                };
            }
        }
        else //满级
        {
            // Only the current column is filled, again from levelup[level - 1]; for MaxLevel 10
            // that is levelup[9].
            ArmorLevelInfo _ObjectItemLevelUpInfoNow = m_ObjectItemTemplate.levelup[m_ObjectItemData.level - 1];
            UIHelper.SetLabelText(m_ObjectItem.m_ObjectItemNowAttributes[0], "+" + _ObjectItemLevelUpInfoNow.health);
            UIHelper.SetLabelText(m_ObjectItem.m_ObjectItemNowAttributes[1], "+" + _ObjectItemLevelUpInfoNow.defence);
            UIHelper.SetLabelText(m_ObjectItem.m_ObjectItemNowAttributes[2], m_ObjectItemTemplate.special_desc(_ObjectItemLevelUpInfoNow.special));
            UIHelper.SetLabelText(m_ObjectItem.m_ObjectItemAttributesNameS, LanguageParser.TranslateLanguageID(m_ObjectItemTemplate.specialName));

            m_MaxLevel.SetActive(true);
            m_NowAttributesNode.transform.localPosition = new Vector3(0, 120, 0);
            m_MaterialsNode.SetActive(false);
            m_AttributesNode.SetActive(false);
            m_Arrow.SetActive(false);
            m_UpdataBtn.gameObject.SetActive(false);
            m_DiamondUpdateBtn.gameObject.SetActive(false);
            // The non-max branch reads this zero position as its signal to shift the root back
            // left.
            m_RootNode.transform.localPosition = Vector3.zero;

            // Destroyed because a maxed armor needs no materials; the next non-max refresh loads a
            // new panel.
            if (m_NowGetWay)
            {
                Destroy(m_NowGetWay.gameObject);
            }
        }
    }

    /// <summary>
    /// Returns whether the slot is visible: false for a -1 slot, which it hides, and true after
    /// drawing any other slot.
    /// </summary>
    public bool RefreshMaterialUI(C_Materials m_Materials)
    {
        if (m_Materials.m_ItemTemplateId == -1)
        {
            UIHelper.SetVisible(m_Materials.m_MaterialRoot, false);

            return false;
        }

        m_Materials.m_MaterialTemp = new ItemTemplate();
        // The template is stored in the slot's m_MaterialTemp, which OnClickMaterialsBtn later
        // passes to the get-way panel.
        Item.GetItemTemplate(m_Materials.m_ItemTemplateId, out m_Materials.m_MaterialTemp);
        m_Materials.m_MaterialICON.atlas = m_Materials.m_MaterialTemp.LoadAtlas();

        UIHelper.SetSprite(m_Materials.m_MaterialICON, m_Materials.m_MaterialTemp.icon);
        UIHelper.SetSprite(m_Materials.m_MaterialBkg, m_Materials.m_MaterialTemp.coloricon);
        UIHelper.SetLabelText(m_Materials.m_MaterialName, LanguageParser.TranslateLanguageID(m_Materials.m_MaterialTemp.name));

        // A player holding 3 of a material that needs 5 sees "3/5".
        UIHelper.SetLabelText(m_Materials.m_MaterialNum, PlayerInfo.GetItemCount(m_Materials.m_ItemTemplateId) + "/" + m_Materials.need_number);

        // In the 3/5 case the count turns red and the add sprite appears; at 5/5 or above the
        // count is white and the add sprite is hidden.
        if (PlayerInfo.GetItemCount(m_Materials.m_ItemTemplateId) < m_Materials.need_number)
        {
            UIHelper.SetVisible(m_Materials.m_AddSprite, true);
            UIHelper.SetLabelColor(m_Materials.m_MaterialNum, Color.red);
        }
        else
        {
            UIHelper.SetVisible(m_Materials.m_AddSprite, false);
            UIHelper.SetLabelColor(m_Materials.m_MaterialNum, Color.white);
        }

        UIHelper.SetVisible(m_Materials.m_MaterialRoot, true);

        return true;
    }

    /// <summary>
    /// Only one slot is selected at a time: the slot whose root matches the sender is marked, and
    /// every other slot is cleared. A sender that matches no slot clears all marks.
    /// </summary>
    public void OnClickMaterialsBtn(GameObject m_Btn)
    {
        for (int i = 0; i < m_Materials.Count; i++)
        {
            if (m_Btn == m_Materials[i].m_MaterialRoot)
            {
                last_chosen_index = i;

                m_Materials[i].m_IsChosen = true;
                UIHelper.SetVisible<UISprite>(m_Materials[i].m_Chosen, m_Materials[i].m_IsChosen);

                // Before the get-way panel exists, only the selection mark changes.
                if (m_NowGetWay != null)
                {
                    m_NowGetWay.ShowMaterialWay(m_Materials[i].m_MaterialTemp, m_Materials[i].need_number);
                }
            }
            else
            {
                m_Materials[i].m_IsChosen = false;
                UIHelper.SetVisible<UISprite>(m_Materials[i].m_Chosen, m_Materials[i].m_IsChosen);
            }
        }
    }

    private void OnClickUpdataBtn(GameObject m_Btn)
    {
        // Requests an upgrade of the displayed armor with -1 as the second argument;
        // OnClickDiamondUpgrade sends 1 instead.
        Protocol_UpgradeArmor.Request(m_NewArmorTid, -1);

        //新手引导
        List<StepInfo> next_step = new List<StepInfo>();
        next_step.Add(new StepInfo(E_Teach.armorUpgrade, string.Empty));
        TeachController.ExecutionNextStep(next_step, gameObject);//跳步
    }

    private void OnClickCloseBtn(GameObject m_Btn)
    {
        //新手引导
        List<StepInfo> next_step = new List<StepInfo>();
        next_step.Add(new StepInfo(E_Teach.armorUpgrade, string.Empty));
        TeachController.ExecutionNextStep(next_step, gameObject);//跳步

        // Destroys the inspector-assigned panel root rather than this component's own object.
        Destroy(m_ThisGameObject);
    }

    public void OnClickDiamondUpgrade()
    {
        // Sends the same request as the gold button, but with 1 as the second argument, and does
        // not advance the tutorial step.
        Protocol_UpgradeArmor.Request(m_NewArmorTid, 1);
    }

    public void DestroySelf()
    {
        Destroy(m_ThisGameObject);
    }

    public string ListenerName() { return GetType().FullName; }

    /// <summary>
    /// Gold, diamond and template-item changes redraw the displayed armor, so counts, red dots and
    /// cost colours match the new balances. Other events are ignored.
    /// </summary>
    public void OnEvent(string event_name, object event_sender, object event_args)
    {
        switch (event_name)
        {
            case G_CONST.EVENT_ACCOUNT_GOLD_CHANGED:
            case G_CONST.EVENT_ACCOUNT_DIAMOND_CHANGED:
            case G_CONST.EVENT_ACCOUNT_TEMPLATE_ITEM_CHANGED:
                ShowObjectItemInfo(m_NewArmorTid);
                break;

            default:
                break;
        }
    }
}
