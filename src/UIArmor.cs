/*
 * Drives the armor screen: each part button shows a level from PlayerInfo_Armor, clicking a part
 * below its max level opens a UIArmorPartOrganize panel for that part, and the one-key button
 * upgrades everything through Protocol_UpgradeArmor. RefreshAllArmorPartUI rebuilds the part
 * labels, the average level, the attribute labels and the power value. It is rerun together with
 * RefreshArmorRedDot whenever gold, a listed material or an upgrade result changes. While tutorial
 * 2102 is active, OnEnable plays a typed dialog, its continue click pins a pointer onto the first
 * part button, and the next part click hides that pointer again.
 */
using System.Collections.Generic;
using NEventSystem;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class UIArmor : UIBase,ffIEventListener {

    public TutorialClick m_TutorialClick;
    public GameObject m_BoxCollider;
    public Tutorial m_Tutorial;

    /// <summary>
    /// Indexed in step with PlayerInfo_Armor.listArmorShowOrder, so it needs at least that many
    /// entries; entry 0 is the button the tutorial pointer is attached to.
    /// </summary>
    public List<UIArmorPartBtn> armorPartBtnList;
    /// <summary>
    /// 升星界面使用的晶石按钮
    /// </summary>
    public List<UIArmorUpMaterialBtn> upgradeMaterialBtnList;

    /// <summary>
    /// Filled by RefreshAllArmorPartUI with one special attribute per part plus two summary slots,
    /// so it needs at least the part count plus two labels.
    /// </summary>
    public List<UILabel> m_AttrLabel = new List<UILabel>(); 
    /// <summary>
    /// Scratch totals reused by every refresh; they are zeroed and rebuilt each time rather than
    /// reallocated.
    /// </summary>
    private DefenseAttr m_DefenseAttr = new DefenseAttr();

    public UIButton backBtn;
    public UILabel m_LevelAVG;
    public UILabel m_PowerValue;
    public GameObject m_Bkg;
    public GameObject m_UIArmorPartOrganizeRoot;

    [SerializeField]
    protected UILabel OneKeyUpgradeCostLabel;
    [SerializeField]
    protected UIButton OneKeyUpgradeButton;
    [SerializeField]
    protected UILabel MaxLevelLabel;

    [Serializable]
    public class TutorialClick
    {
        public GameObject m_TutorialClickRoot;
    }

    [Serializable]
    public class Tutorial
    {
        public GameObject m_ClickBtn;
        public UISprite m_Commond;
        public GameObject m_Npc;
        public UILabel m_Des;
        public GameObject m_TutorialRoot;
    }

    [Serializable]
    public class DefenseAttr
    {
        public int m_LevelAvg;
        public int m_CharacterHP;
        public int m_CharacterDefense;
        public List<string> m_SpecialAttr = new List<string>();
    }

	/// <summary>
	/// Set on each part click and sent by OnClickUpgradeArmorBtn; it stays 0 until a part has been
	/// clicked.
	/// </summary>
	int curSelectedArmorTid = 0;
	internal GameObject curSelectedArmorBtn = null;
    /// <summary>
    /// Lets part clicks hide the tutorial pointer and collider even when tutorial 2102 is no longer
    /// active.
    /// </summary>
    internal bool m_IsNeedSecTutorail = false;

    public static UIArmor m_UIArmor = null;
    /// <summary>
    /// Unity runs this after the first OnEnable, so the static handle and the PlayerInfo
    /// registration exist only from then on; events then reach OnEvent until OnDestroy removes the
    /// listener.
    /// </summary>
    void Start()
    {
        m_UIArmor = this;
        PlayerInfo.Instance.AddEventListener(this);
        Protocol_UpgradeArmor.armorUI = this;
    }

    void OnEnable()
    {
        RegisterEvent();

        RefreshAllArmorPartUI();
        RefreshArmorRedDot();

        // During the armor tutorial the dialog text is set immediately, but WaitTime types it out
        // only after a half-second delay.
        if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_Armor))
        {
            UIHelper.SetVisible(m_Tutorial.m_TutorialRoot, true);
            UIHelper.SetLabelText(m_Tutorial.m_Des, LanguageParser.TranslateLanguageID("guild058"));
            StartCoroutine(WaitTime(0.5f));
        }

        if (UIFunctionRoot.Instance.ExhibitPlayer_Root)
        {
            UIFunctionRoot.Instance.ExhibitPlayer_Root.SetActive(true);
            UIFunctionRoot.Instance.ExhibitPlayerCamera2.gameObject.SetActive(true);
            UIFunctionRoot.Instance.ExhibitPlayerCamera1.gameObject.SetActive(false);
            // The start and end points are the same spot, 1.2 units left of playerCamerPoint, so
            // this very short tween just places the second exhibit camera there.
            UIHelper.SetWidgetTweenPosition(UIFunctionRoot.Instance.ExhibitPlayerCamera2.gameObject, 0.01f, UIFunctionRoot.Instance.playerCamerPoint + new Vector3(-1.2f,0.0f,0f), UIFunctionRoot.Instance.playerCamerPoint + new Vector3(-1.2f, 0.0f, 0f), null);
        }
        List<StepInfo> stepLists = new List<StepInfo>();
        stepLists.Add(new StepInfo(E_Teach.armorUpgrade, "", false));
        TeachController.ExecutionNextStep(stepLists, gameObject,false);
    }

    /// <summary>
    /// Reveals the tutorial text through a TypewriterEffect at 60 characters per second;
    /// OnWriterFinished arms the continue button only when typing ends, so earlier clicks on it do
    /// nothing.
    /// </summary>
    IEnumerator WaitTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        m_Tutorial.m_Des.gameObject.SetActive(true);
        TypewriterEffect TwEffect = null;
        m_Tutorial.m_Commond.gameObject.SetActive(true);
        m_Tutorial.m_Des.gameObject.AddComponent<TypewriterEffect>();
        TwEffect = m_Tutorial.m_Des.GetComponent<TypewriterEffect>();
        TwEffect.OnWriterFinished = OnWriterFinished;
        TwEffect.charsPerSecond = 60;
        TwEffect.enabled = true;
    }

    void OnWriterFinished(GameObject obj)
    {
        UIHelper.AddBtnClickEventListener(m_Tutorial.m_ClickBtn, OnClickContinueText);
    }
    void OnClickContinueText(GameObject go)
    {
        // Clears the continue handler so a second click cannot rerun this, shows the blocking
        // collider, and swaps the dialog for the click pointer.
        UIHelper.SetVisible(m_BoxCollider, true);
        UIHelper.AddBtnClickEventListener(m_Tutorial.m_ClickBtn, null);
        UIHelper.SetVisible(m_Tutorial.m_TutorialRoot, false);
        UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, true);
        // Raises the depths of the first part button's background, icon and labels to 32–34 so
        // they draw in front of lower-depth widgets, then reparents the pointer onto that button
        // at its origin.
        UISprite tempSprite = armorPartBtnList[0].transform.FindChild("part1_bk").GetComponent<UISprite>();
        tempSprite.depth = 32;
        tempSprite.transform.FindChild("part1_Icon").GetComponentInChildren<UISprite>().depth = 33;
        armorPartBtnList[0].GetComponentInChildren<UILabel>().depth = 34;
        armorPartBtnList[0].transform.FindChild("Label").GetComponent<UILabel>().depth = 34;
        m_TutorialClick.m_TutorialClickRoot.transform.parent = armorPartBtnList[0].gameObject.transform;
        m_TutorialClick.m_TutorialClickRoot.transform.localPosition = Vector3.zero;
    }

    protected override void RegisterEvent()
    {
        
        for (int i = 0; i < armorPartBtnList.Count; i++)
        {
            UIHelper.AddBtnClickEventListener(armorPartBtnList[i].gameObject, OnClickArmorPartBtn);
            UIHelper.AddBtnClickEventListener(backBtn.gameObject, OnClickBackBtn);
        }
        UIHelper.AddBtnClickEventListener(OneKeyUpgradeButton, (go) => OnClickOneKeyUpgrade());
    }

    public void OnClickArmorPartBtn(GameObject go)
    {
        UIArmorPartBtn btn = go.GetComponent<UIArmorPartBtn>();
        // A part already at max level opens nothing and leaves any tutorial pointer showing.
        ArmorLevelData data = PlayerInfo_Armor.GetArmorData(btn.armorTid);
        if (data.level >= data.MaxLevel)
            return;
        
        // The pointer and collider are hidden only if they are currently showing, either in the
        // first tutorial or when a second tutorial pass is flagged.
        if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_Armor))
        {
            if (m_TutorialClick.m_TutorialClickRoot.activeSelf == true)
            {
                UIHelper.SetVisible(m_BoxCollider, false);
                UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, false);
            }
        }
        else
        {
            if (m_IsNeedSecTutorail == true)
            {
                if (m_TutorialClick.m_TutorialClickRoot.activeSelf == true)
                {
                    UIHelper.SetVisible(m_BoxCollider, false);
                    UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, false);
                }
            }
        }
        // Loads the organize panel, parents it under m_UIArmorPartOrganizeRoot and fills it for
        // this part; the tid and button remembered afterwards are what the upgrade click uses.
        UIArmorPartOrganize partOrganize = ResourcesLoad.LoadUI_RemovePanel<UIArmorPartOrganize>();
        ResourcesLoad.AddToParent<UIArmorPartOrganize>(m_UIArmorPartOrganizeRoot, partOrganize);
        partOrganize.ShowObjectItemInfo(btn.armorTid);
        UIHelper.SetVisible(m_UIArmorPartOrganizeRoot, true);
        this.curSelectedArmorTid = btn.armorTid;
        this.curSelectedArmorBtn = go;
    }
    public void OnClickUpgradeArmorBtn(GameObject go)
    {
        Protocol_UpgradeArmor.armorUI = this;
        Protocol_UpgradeArmor.Request(curSelectedArmorTid,-1);
    }
    public void OnClickBkg(GameObject go)
    {
        UIHelper.SetVisible(m_Bkg, false);
    }
    public void RefreshAllArmorPartUI()
    {
        // The query is deferred, so each later use reruns GetArmorData for every part in show
        // order.
        var list = PlayerInfo_Armor.listArmorShowOrder.Select(i => PlayerInfo_Armor.GetArmorData(i));
        // All is true for an empty show order, so Average, which throws on an empty sequence, is
        // reached only when at least one part exists.
        bool maxLevel = list.All(a => a.level >= a.MaxLevel);
        UIHelper.SetVisible(OneKeyUpgradeButton, !maxLevel);
        UIHelper.SetVisible(MaxLevelLabel, maxLevel);

        if(!maxLevel)
        {
            // The mean is truncated: levels 3, 4, 4 and 4 average 3.75 and show as 3.
            int level = (int)list.Select(a => a.level).Average();
            m_LevelAVG.ShowDefaultText(level);
            C_IAPProductDetail product = PlayerInfo_IAP.GetProduct(PlayerInfo_IAP.PRODUCT_ID_ARMOR_MAX);
            C_IAP_Config iap = product != null ? PlayerInfo_IAP.GetIAP(product.iapId) : null;
            UIHelper.SetLabelText(OneKeyUpgradeCostLabel, iap.str_pay_cny);
        }
        else
        {
            // When every part is maxed, the average label copies the max-level label's text.
            UIHelper.SetLabelText(m_LevelAVG, MaxLevelLabel.text);
        }
        // The totals are zeroed first because this method runs repeatedly on the same object.
        m_DefenseAttr.m_SpecialAttr.Clear();
        m_DefenseAttr.m_LevelAvg = 0;
        m_DefenseAttr.m_CharacterHP = 0;
        m_DefenseAttr.m_CharacterDefense = 0;
        for (int i = 0; i < PlayerInfo_Armor.listArmorShowOrder.Count; i++)
        {
            armorPartBtnList[i].RefreshArmorPartUI(PlayerInfo_Armor.listArmorShowOrder[i]);
            ArmorLevelData data = PlayerInfo_Armor.GetArmorData(PlayerInfo_Armor.listArmorShowOrder[i]);
            ArmorTemplateInfo template = PlayerInfo_Armor.GetArmorTemplate(PlayerInfo_Armor.listArmorShowOrder[i]);
            ArmorLevelInfo info = data.LevelInfo;

            // Sums each part's level, health and defence, and collects its special description
            // text in show order.
            m_DefenseAttr.m_LevelAvg += data.level;
            m_DefenseAttr.m_CharacterHP += info.health;
            m_DefenseAttr.m_CharacterDefense += info.defence;
            m_DefenseAttr.m_SpecialAttr.Add(template.special_desc(info.special));
        }
        
        // Writes label i for i up to the special count plus one. The first slots get the special
        // texts; of the two extra slots, index 5 gets total HP and the other gets total defense
        // plus the power label. With four parts, labels 0–3 hold specials, 4 holds defense and 5
        // holds HP.
        for (int i = 0; i < m_DefenseAttr.m_SpecialAttr.Count+2;i++)
        {//至少应当有2个属性
            if (i < m_DefenseAttr.m_SpecialAttr.Count)
            {
                UIHelper.SetLabelText(m_AttrLabel[i], m_DefenseAttr.m_SpecialAttr[i]);
            }
            else if (i == 5)
            {
                UIHelper.SetLabelText(m_AttrLabel[i], m_DefenseAttr.m_CharacterHP.ToString());
            }
            else
            {
                UIHelper.SetLabelText(m_AttrLabel[i], m_DefenseAttr.m_CharacterDefense.ToString());
                string fightingForce = LanguageParser.TranslateLanguageID("id#154");
                UIHelper.SetLabelText(m_PowerValue, fightingForce + ": " + PlayerInfo.GetPlayerFightingForce(true).ToString());
            }
        }
    }
    public void OnClickBackBtn(GameObject go)
    {
        // Destroys the screen by its UI name before the shared return handling runs.
        UIManager.DestroyUI("UIArmor");
        this.HandleReturnLogic();
    }
    public void RefreshArmorRedDot()
    {
        // No red dots are touched while the armor tutorial is active; their visibility stays as it
        // was.
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_Armor))
            return;
        for (int i = 0; i < PlayerInfo_Armor.listArmorShowOrder.Count; i++)
        {
            // Each part's dot shows IsArmorCanLevelUp for the part at the same show-order
            // position.
            UIHelper.SetVisible(armorPartBtnList[i].m_RedDot, PlayerInfo_Armor.IsArmorCanLevelUp(PlayerInfo_Armor.listArmorShowOrder[i]));
        }
    }
   

    /// <summary>
    /// The event system identifies this listener by its full type name.
    /// </summary>
    public string ListenerName()
    {
        return this.GetType().FullName;
    }

    public void OnEvent(string event_name, object event_sender, object event_args)
    {
        // Gold changes can alter which parts can level up, so both the labels and the red dots are
        // rebuilt.
        if (event_name == "EVENT_ACCOUNT_GOLD_CHANGED")
        {
            RefreshAllArmorPartUI();
            RefreshArmorRedDot();
        }
        else if (event_name == "EVENT_ACCOUNT_TEMPLATE_ITEM_CHANGED")
        {
            // event_args is unboxed as an item template id. A refresh happens only if that id
            // matches a material in the open organize panel, reached through its static instance,
            // which must exist. That material is then refreshed and clicked again so the panel
            // redisplays it, and the loop stops at the first match.
            for (int i = 0; i < UIArmorPartOrganize.m_UIArmorPartOrganize.m_Materials.Count; i++)
            {
                if (UIArmorPartOrganize.m_UIArmorPartOrganize.m_Materials[i].m_MaterialTemp.id == (int)event_args)
                {
                    RefreshAllArmorPartUI();
                    RefreshArmorRedDot();
                    UIArmorPartOrganize.m_UIArmorPartOrganize.RefreshMaterialUI(UIArmorPartOrganize.m_UIArmorPartOrganize.m_Materials[i]);
                    UIArmorPartOrganize.m_UIArmorPartOrganize.OnClickMaterialsBtn(UIArmorPartOrganize.m_UIArmorPartOrganize.m_Materials[i].m_MaterialRoot);
                    break;
                }
            }
        }
    }

    void OnDestroy()
    {
        PlayerInfo.Instance.DelEventListener(this);
    }

    public void OnClickOneKeyUpgrade()
    {
        // The attributes are snapshotted before the request so the popup can compare old and new
        // values once the async upgrade completes.
        Dictionary<int, float> attrsBefore = PlayerInfo_Armor.armorAddition.ToAttribtueDictionary();
        Protocol_UpgradeArmor.OneKeyUpgradeAsync(() =>
        {
            // Once the upgrade completes, this opens UIArmor_Max without making it the main UI,
            // fills it with the before and after attributes, then refreshes this screen.
            var successful = UIHelper.ShowUIDontBecomeMain(UIFunctionRoot.sFuncUIRootNode, "UIArmor_Max").GetComponent<UISuccessful>();
            successful.ShowByAttrs(attrsBefore, PlayerInfo_Armor.armorAddition.ToAttribtueDictionary());
            RefreshAllArmorPartUI();
            RefreshArmorRedDot();
        });
    }
}
