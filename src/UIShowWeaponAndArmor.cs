/*
 * Drives the main-screen panel that shows the equipped main and secondary weapons. OnEnable fills
 * both slots from PlayerInfo weapon data, locks buttons according to tutorial progress and
 * refreshes the red-dot markers. Upgrade clicks first store the chosen weapon in
 * UIEquipRebuilds.mCurWeaponId and then fire a Callback field that other code assigns. The swap
 * button disables a set of colliders, sends Protocol_SetEquipedWeapon.Switch and replays the panel
 * animator. It then redraws the weapons after 0.4 seconds and restores the colliders after 1.2
 * seconds, keeping the pending colliders in fields so OnDisable can restore them if the panel is
 * hidden first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 主界面的查看主副武器和装备的界面
/// </summary>
public class UIShowWeaponAndArmor : UIBase
{
    ///主界面点击 武器和装备上 出现的那个红点
    public List<UISprite> m_MainRedDot;
    // 副武器改造按钮
    public UIButton fwChangeBtn;
    // 副武器进阶按钮
    public UIButton fwUpgradeBtn;
    //切换主副武器按钮
    public GameObject m_ChangeGunBtn;
    //切换主副武器按钮变灰
    public UISprite m_ChangeGun;

    #region 副武器相关
    // 副武器名称标签
    public UILabel fw;

    /// <summary>
    /// Filled with the item template name only when the weapon's quality level is 1 to 4; otherwise
    /// it keeps its previous text.
    /// </summary>
    public UILabel fwName;

    // 副武器战力
    public UILabel fwPowerValue;

    // 副武器图标
    public UISprite fwpic;

    // 副武器包装图片
    public UISprite fwTop;

    // 副武器进阶等级
    public UIAdvanceLevel fwWeaponLevel;
    #endregion

    #region 主武器相关
    // 主武器改造按钮
    public UIButton swChangeBtn;
    // 主武器进阶按钮
    public UIButton swUpgradeBtn;
    // 主武器名称标签
    public UILabel sw;

    /// <summary>
    /// Filled the same way as fwName, from the main weapon's template, only for quality levels 1 to
    /// 4.
    /// </summary>
    public UILabel swName;

    // 主武器战力
    public UILabel swPowerValue;

    // 主武器图标
    public UISprite swpic;

    // 主武器包装图片
    public UISprite swTop;

    // 主武器进阶等级
    public UIAdvanceLevel swWeaponLevel;
    #endregion

    #region 添加
    // 副武器按钮
    public GameObject fwRoot;

    // 主武器按钮
    public GameObject swRoot;
    #endregion

    /// <summary>
    /// Fired by OnEquipRebuild after an upgrade button or a weapon slot is clicked, once
    /// UIEquipRebuilds.mCurWeaponId already holds the chosen weapon instance.
    /// </summary>
    public Callback OnRebuildWeapon; // 改造武器回调

    /// <summary>
    /// Fired through OnArmorRebuild; when it is null, nothing happens.
    /// </summary>
    public Callback OnShowArmor; // 查看装备回调

    public Callback OnChangeWeapon; // 切换主副武器回调

    /// <summary>
    /// Fired by a click on fwChangeBtn; when it is null, the click does nothing.
    /// </summary>
    public Callback OnFwChangeWeapon; // 副武器切换回调

    /// <summary>
    /// Fired by a click on swChangeBtn; when it is null, the click does nothing.
    /// </summary>
    public Callback OnSwChangeWeapon; // 主武器切换回调

    /// <summary>
    /// Reassigned in OnEnable, so other code reaches the instance that was enabled most recently.
    /// </summary>
    public static UIShowWeaponAndArmor m_UIShowWeaponAndArmor;
    /// <summary>
    /// Set in OnEnable to ShowMainCharacterWeaponAndArmorInfo, so a caller can force the main slot
    /// visible and redraw both weapons.
    /// </summary>
    public Callback showMainCharacterInfo;

    /// <summary>
    /// Shown only when no secondary weapon resolves and the sniper purchase tutorial is unfinished.
    /// </summary>
    public GameObject m_Locked;
    /// <summary>
    /// Hidden in both tutorial branches of InitWeapon; this class never shows it.
    /// </summary>
    public GameObject m_Titp;

    // Colliders and animator locked by the last swap click, until they are unlocked again.
    private List<BoxCollider> m_PendingBoxes;
    /// <summary>
    /// Set together with m_PendingBoxes, so it is non-null whenever that list is.
    /// </summary>
    private Animator m_PendingAnim;

    /// <summary>
    /// Registers click handlers once when the object is created, so every button and root field
    /// must already be assigned by then.
    /// </summary>
    protected override void Awake()
    {
        RegisterEvent();
    }

    private void OnEnable()
    {
        // Index 0 is the main-weapon dot and index 1 the secondary one, so the list needs at least
        // two entries.
        m_MainRedDot[0].gameObject.SetActive(false);
        m_MainRedDot[1].gameObject.SetActive(false);
        showMainCharacterInfo = ShowMainCharacterWeaponAndArmorInfo;

        InitWeapon();
        RefreshRedDot();
        
        m_UIShowWeaponAndArmor = this;

        // Before the sniper is bought, only swChangeBtn is locked. After buying but before
        // equipping, the main change and upgrade buttons and the main slot tap are all disabled.
        if (PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1103_BuySniper) == false)
        {
            if (swChangeBtn.GetComponentInChildren<UISprite>().gameObject != null)
            {
                UIHelper.SetSprite(swChangeBtn.GetComponentInChildren<UISprite>().gameObject, "Btn_Gray_Lock");
                swChangeBtn.GetComponentInChildren<UILabel>().effectStyle = UILabel.Effect.Shadow;
                swChangeBtn.GetComponentInChildren<UILabel>().effectDistance = new Vector2(1f, 1f);
                swChangeBtn.GetComponentInChildren<UILabel>().effectColor = new Color(1f, 1f, 1f);
                // The RGB values 47, 16, 0 on a 0 to 255 scale give dark brown text with a white
                // shadow offset by one unit.
                UIHelper.SetLabelColor(swChangeBtn.GetComponentInChildren<UILabel>().gameObject, new Color(47f / 255f, 16f / 255f, 0f / 255f));
                swChangeBtn.isEnabled = false;
                swChangeBtn.GetComponent<BoxCollider>().enabled = false;
            }
        }

        else if (PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1103_EquipSniper) == false)
        {
            if (swChangeBtn.GetComponentInChildren<UISprite>().gameObject != null)
            {
                UIHelper.SetSprite(swChangeBtn.GetComponentInChildren<UISprite>().gameObject, "Btn_Gray");
                swChangeBtn.GetComponentInChildren<UILabel>().effectStyle = UILabel.Effect.Shadow;
                swChangeBtn.GetComponentInChildren<UILabel>().effectDistance = new Vector2(1f, 1f);
                swChangeBtn.GetComponentInChildren<UILabel>().effectColor = new Color(1f, 1f, 1f);
                UIHelper.SetLabelColor(swChangeBtn.GetComponentInChildren<UILabel>().gameObject, new Color(47f / 255f, 16f / 255f, 0f / 255f));
                swChangeBtn.isEnabled = false;
                swChangeBtn.GetComponent<BoxCollider>().enabled = false;
            }

            if (swUpgradeBtn.GetComponentInChildren<UISprite>().gameObject != null)
            {
                UIHelper.SetSprite(swUpgradeBtn.GetComponentInChildren<UISprite>().gameObject, "Btn_Gray");
                swUpgradeBtn.GetComponentInChildren<UILabel>().effectStyle = UILabel.Effect.Shadow;
                swChangeBtn.GetComponentInChildren<UILabel>().effectDistance = new Vector2(1f, 1f);
                swUpgradeBtn.GetComponentInChildren<UILabel>().effectColor = new Color(1f, 1f, 1f);
                UIHelper.SetLabelColor(swUpgradeBtn.GetComponentInChildren<UILabel>().gameObject, new Color(47f / 255f, 16f / 255f, 0f / 255f));
                swUpgradeBtn.isEnabled = false;
                swUpgradeBtn.GetComponent<BoxCollider>().enabled = false;

                // Disables the main slot's own collider as well, so tapping the slot cannot open
                // the rebuild screen through OnClickSwUpgradeBtn.
                swRoot.GetComponent<BoxCollider>().enabled = false;
            }
        }

        // Runs after InitWeapon, so this overrides the visibility InitWeapon gave fwRoot and the
        // swap button. Both are shown only once the sniper teach is complete or in progress.
        if (TeachController.IsComplete(E_Teach.useSniperRifle) || TeachController.CurTeach == E_Teach.useSniperRifle)
        {
            UIHelper.SetVisible(fwRoot, true);
            UIHelper.SetVisible(m_ChangeGunBtn, true);
        }
        else
        {
            UIHelper.SetVisible(fwRoot, false);
            UIHelper.SetVisible(m_ChangeGunBtn, false);
        }
    }

    /// <summary>
    /// Unity stops a MonoBehaviour's coroutines when it is disabled, so WaitTimeForBtn would never
    /// re-enable the colliders. This block does that work instead when a swap is still pending.
    /// </summary>
    private void OnDisable()
    {
        if (m_PendingBoxes != null)
        {
            m_ChangeGun.spriteName = "changegun";
            for (int i = 0; i < m_PendingBoxes.Count; i++)
            {
                m_PendingBoxes[i].enabled = true;
            }
            m_PendingAnim.enabled = false;
            m_PendingBoxes = null;
        }
    }

    /// <summary>
    /// 设置枪的等级
    /// </summary>
    public void InitWeapon()
    {
        // Starts from everything visible, then lets the tutorial branches below hide parts of the
        // secondary slot.
        UIHelper.SetVisible(fwRoot, true);
        UIHelper.SetVisible(swRoot, true);
        UIHelper.SetVisible(m_ChangeGunBtn, true);
        WeaponData weaponData_Fw = null;
        // A true result means the equipped secondary instance id resolved to weapon data, whose
        // weaponID keys the item template lookup.
        if (PlayerInfo.GetWeaponData(PlayerInfo.EquipedSecondaryWeapon, out weaponData_Fw))
        {
            ItemTemplate item_fw = Item.ItemLinkIDToItemTemplate[weaponData_Fw.weaponID];
            UIHelper.SetVisible(m_Locked, false);
            UIHelper.SetVisible<UILabel>(fw, true);
            UIHelper.SetVisible<UIAdvanceLevel>(fwWeaponLevel, true);
            UIHelper.SetVisible<UILabel>(fwPowerValue, true);
            UIHelper.SetVisible<UISprite>(fwpic, true);
            UIHelper.SetVisible<UILabel>(fwName, true);
            UIHelper.SetVisible<UISprite>(fwTop, true);
            UIHelper.SetVisible<UIButton>(fwUpgradeBtn, true);
            UIHelper.SetVisible<UIButton>(fwChangeBtn, true);
            fwRoot.gameObject.GetComponent<BoxCollider>().enabled = true;
            // The quality level picks the frame sprite, for example level 3 gives "Level_Three".
            // Any other value leaves both the frame and the name label unchanged.
            if (weaponData_Fw.weaponQualityLv == 1)
            {
                UIHelper.SetSprite(fwTop, "Level_One");
                UIHelper.SetLabelText(fwName, item_fw.name);
            }
            else if (weaponData_Fw.weaponQualityLv == 2)
            {
                UIHelper.SetSprite(fwTop, "Level_Two");
                UIHelper.SetLabelText(fwName, item_fw.name);
            }
            else if (weaponData_Fw.weaponQualityLv == 3)
            {
                UIHelper.SetSprite(fwTop, "Level_Three");
                UIHelper.SetLabelText(fwName, item_fw.name);
            }
            else if (weaponData_Fw.weaponQualityLv == 4)
            {
                UIHelper.SetSprite(fwTop, "Level_Four");
                UIHelper.SetLabelText(fwName, item_fw.name);
            }
            UIHelper.SetSprite(fwpic, item_fw.iconForWeaponLarge);
            // Uses NGUI inline colour codes: the translated caption is drawn in [ffd900] yellow
            // and the score in [ffffff] white, so a score of 1520 appears as the caption followed
            // by 1520 in white.
            UIHelper.SetLabelText(fwPowerValue, "[ffd900]" + LanguageParser.TranslateLanguageID("04200505") + "[ffffff]" + weaponData_Fw.weaponScore);
            fwWeaponLevel.Level = (int)weaponData_Fw.weaponAdvanceLv;
            UIHelper.SetLabelText(fw, E_WEAPON.enum_name(weaponData_Fw.subtype));
        }
        else if (PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1103_BuySniper) == false)
        {
            UIHelper.SetVisible(m_Locked, true);
            UIHelper.SetVisible<UILabel>(fw, false);
            UIHelper.SetVisible<UIAdvanceLevel>(fwWeaponLevel, false);
            UIHelper.SetVisible<UILabel>(fwPowerValue, false);
            UIHelper.SetVisible<UISprite>(fwpic, false);
            UIHelper.SetVisible<UILabel>(fwName, false);
            UIHelper.SetVisible<UISprite>(fwTop, false);
            UIHelper.SetVisible<UIButton>(fwUpgradeBtn, false);
            UIHelper.SetVisible<UIButton>(fwChangeBtn, false);
            UIHelper.SetVisible(m_Titp, false);
            UIHelper.SetVisible(m_ChangeGunBtn, false);
            fwRoot.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        else if (PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1103_EquipSniper) == false)
        {
            UIHelper.SetVisible(m_Locked, false);
            UIHelper.SetVisible<UIButton>(fwChangeBtn, true);
            UIHelper.SetVisible<UILabel>(fw, false);
            UIHelper.SetVisible<UIAdvanceLevel>(fwWeaponLevel, false);
            UIHelper.SetVisible<UILabel>(fwPowerValue, false);
            UIHelper.SetVisible<UISprite>(fwpic, false);
            UIHelper.SetVisible<UILabel>(fwName, false);
            UIHelper.SetVisible<UISprite>(fwTop, false);
            UIHelper.SetVisible<UIButton>(fwUpgradeBtn, false);
            UIHelper.SetVisible(m_Titp, false);
            UIHelper.SetVisible(m_ChangeGunBtn, false);
            fwRoot.gameObject.GetComponent<BoxCollider>().enabled = false;
        }

        WeaponData weaponData_Sw = null;
        // The main slot has no fallback branch; if the lookup fails, its labels and sprites keep
        // their previous contents.
        if (PlayerInfo.GetWeaponData(PlayerInfo.EquipedMainWeapon, out weaponData_Sw))
        {
            ItemTemplate item_sw = Item.ItemLinkIDToItemTemplate[weaponData_Sw.weaponID];
            if (weaponData_Sw.weaponQualityLv == 1)
            {
                UIHelper.SetSprite(swTop, "Level_One");
                UIHelper.SetLabelText(swName, item_sw.name);
            }
            else if (weaponData_Sw.weaponQualityLv == 2)
            {
                UIHelper.SetSprite(swTop, "Level_Two");
                UIHelper.SetLabelText(swName, item_sw.name);
            }
            else if (weaponData_Sw.weaponQualityLv == 3)
            {
                UIHelper.SetSprite(swTop, "Level_Three");
                UIHelper.SetLabelText(swName, item_sw.name);
            }
            else if (weaponData_Sw.weaponQualityLv == 4)
            {
                UIHelper.SetSprite(swTop, "Level_Four");
                UIHelper.SetLabelText(swName, item_sw.name);
            }
            UIHelper.SetSprite(swpic, item_sw.iconForWeaponLarge);
            UIHelper.SetLabelText(swPowerValue, "[ffd900]" + LanguageParser.TranslateLanguageID("04200505") + "[ffffff]" + weaponData_Sw.weaponScore);
            swWeaponLevel.Level = (int)weaponData_Sw.weaponAdvanceLv;
            UIHelper.SetLabelText(sw, E_WEAPON.enum_name(weaponData_Sw.subtype));
        }
    }

    /// <summary>
    /// The upgrade and change buttons go through UIHelper. Taps on the slot roots reuse the upgrade
    /// handlers through UIEventListener, whose onClick assignment replaces any earlier handler on
    /// that object.
    /// </summary>
    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(fwUpgradeBtn, OnClickFwUpgradeBtn);
        UIHelper.AddBtnClickEventListener(fwChangeBtn, OnClickFwChangeBtn);
        UIHelper.AddBtnClickEventListener(swUpgradeBtn, OnClickSwUpgradeBtn);
        UIHelper.AddBtnClickEventListener(swChangeBtn, OnClickSwChangeBtn);

        UIEventListener.Get(fwRoot.gameObject).onClick = OnClickFwUpgradeBtn;
        UIEventListener.Get(swRoot.gameObject).onClick = OnClickSwUpgradeBtn;
        UIEventListener.Get(m_ChangeGunBtn).onClick = OnClickChangeGunBtn;
    }

    /// <summary>
    /// Locks the panel for the swap animation, sends the switch request and schedules the redraw
    /// and the unlock.
    /// </summary>
    private void OnClickChangeGunBtn(GameObject go)
    {
        // The team button and the armor button are added only when their panels exist and, for the
        // armor button, only after the armor tutorial is finished.
        List<BoxCollider> boxColliders = new List<BoxCollider>();

        if (UIStandBy.m_UIStandBy != null)
        {
            BoxCollider teambutton = UIStandBy.m_UIStandBy.m_TeamBtn.GetComponent<BoxCollider>();
            boxColliders.Add(teambutton);
        }

        BoxCollider changegun = m_ChangeGunBtn.GetComponent<BoxCollider>();
        if (UICharacter.m_Chararcter != null)
        {
            if (PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_2102_Armor))
            {
                BoxCollider changebutton = UICharacter.m_Chararcter.armorBtn.GetComponent<BoxCollider>();
                boxColliders.Add(changebutton);
            }
        }

        BoxCollider fwChangeButton = fwChangeBtn.GetComponent<BoxCollider>();
        BoxCollider swChangeButton = swChangeBtn.GetComponent<BoxCollider>();
        BoxCollider fwUpgradeButton = fwUpgradeBtn.GetComponent<BoxCollider>();
        BoxCollider swUpgradeButton = swUpgradeBtn.GetComponent<BoxCollider>();
        BoxCollider fwButton = fwRoot.GetComponent<BoxCollider>();
        BoxCollider swButton = swRoot.GetComponent<BoxCollider>();

        boxColliders.Add(changegun);
        boxColliders.Add(fwChangeButton);
        boxColliders.Add(swChangeButton);
        boxColliders.Add(fwUpgradeButton);
        boxColliders.Add(swUpgradeButton);
        boxColliders.Add(fwButton);
        boxColliders.Add(swButton);

        // Disabling every collected collider blocks a second swap and any navigation while the
        // animation plays.
        for ( int j = 0 ; j < boxColliders.Count ; j++)
        {
            boxColliders[j].enabled = false;
        }

        m_ChangeGun.spriteName = "changegun_gray";

        Protocol_SetEquipedWeapon.Switch();
        Animator Anim = GetComponent<Animator>();
        Anim.enabled = true;
        // Rebind resets the animator to its default state, so the animation starts from the
        // beginning on each click.
        Anim.Rebind();

        // The weapons are redrawn 0.4 seconds after the switch is sent rather than immediately.
        StartCoroutine(WaitTime(0.4f));

        // Stored so OnDisable can undo the lock if the panel is hidden before the 1.2-second
        // coroutine finishes.
        m_PendingBoxes = boxColliders;
        m_PendingAnim = Anim;
        StartCoroutine(WaitTimeForBtn(1.2f, boxColliders, Anim));
    }

    private IEnumerator WaitTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Redraws from PlayerInfo, so the slots show whichever weapons it reports as equipped at
        // that moment.
        InitWeapon();
        RefreshRedDot();
    }

    /// <summary>
    /// Enables every collider in the list regardless of its state before the click, restores the
    /// swap sprite and stops the animator.
    /// </summary>
    private IEnumerator WaitTimeForBtn(float waitTime, List<BoxCollider> m_Box, Animator m_Anim)
    {
        yield return new WaitForSeconds(waitTime);
        m_ChangeGun.spriteName = "changegun";

        for (int i = 0; i < m_Box.Count; i++)
        {
            m_Box[i].enabled = true;
        }

        m_Anim.enabled = false;
        // Clearing the field tells OnDisable that nothing is pending anymore.
        m_PendingBoxes = null;
    }
    /// <summary>
    /// 副武器升级(改造界面，那个钳子)
    /// </summary>
    /// <param name="go"></param>
    private void OnClickFwUpgradeBtn(GameObject go)
    {
        // The rebuild screen reads mCurWeaponId, so it must be set before the callback fires.
        UIEquipRebuilds.mCurWeaponId = PlayerInfo.EquipedSecondaryWeapon;
        OnEquipRebuild();
    }
    /// <summary>
    /// 主武器升级
    /// </summary>
    /// <param name="go"></param>
    private void OnClickSwUpgradeBtn(GameObject go)
    {
        UIEquipRebuilds.mCurWeaponId = PlayerInfo.EquipedMainWeapon;
        OnEquipRebuild();
    }

    /// <summary>
    /// Shared by both upgrade buttons and both slot taps; with no listener assigned, the click is
    /// ignored.
    /// </summary>
    private void OnEquipRebuild()
    {
        if (OnRebuildWeapon != null)
        {
            OnRebuildWeapon();
        }
    }

    private void OnArmorRebuild()
    {
        if (OnShowArmor != null)
        {
            OnShowArmor();
        }
    }

    private void OnClickFwChangeBtn(GameObject go)
    {
        if (OnFwChangeWeapon != null)
        {
            OnFwChangeWeapon();
        }
    }

    private void OnClickSwChangeBtn(GameObject go)
    {
        if (OnSwChangeWeapon != null)
        {
            OnSwChangeWeapon();
        }
    }

    /// <summary>
    /// Returns the item link id of the weapon instance oid, or -1 when no weapon data is found for
    /// it.
    /// </summary>
    private int GetWeaponID(int oid)
    {
        WeaponData wd = null;
        if (PlayerInfo.GetWeaponData(oid, out wd))
        {
            return wd.weaponID;
        }
        return -1;
    }

    /// <summary>
    /// 显示主角武器和装备信息
    /// </summary>
    private void ShowMainCharacterWeaponAndArmorInfo()
    {
        // The main slot is activated before the redraw, so InitWeapon fills a visible slot.
        swRoot.SetActive(true);
        InitWeapon();
        RefreshRedDot();
    }

    /// <summary>
    /// 刷新红点
    /// </summary>
    private void RefreshRedDot()
    {
        // Both dots are hidden first, so a dot stays visible only when the checks below turn it
        // back on.
        m_MainRedDot[0].gameObject.SetActive(false);
        m_MainRedDot[1].gameObject.SetActive(false);

        if (UIEquipRebuilds.GetWeaponCanInteractive(PlayerInfo.EquipedMainWeapon))
        {
            m_MainRedDot[0].gameObject.SetActive(true);
        }

        // Skipped when no secondary weapon is equipped, so the invalid instance id is never passed
        // to GetWeaponCanInteractive.
        if (PlayerInfo.EquipedSecondaryWeapon != G_CONST.INVALID_WEAPON_INSTANCE_ID)
        {
            if (UIEquipRebuilds.GetWeaponCanInteractive(PlayerInfo.EquipedSecondaryWeapon))
            {
                m_MainRedDot[1].gameObject.SetActive(true);
            }
        }

        // While the sniper equip tutorial is unfinished, the secondary dot is forced off even if
        // the check above turned it on.
        if (PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1103_EquipSniper) == false)
        {
            UIHelper.SetVisible<UISprite>(m_MainRedDot[1], false);
        }
    }
}
