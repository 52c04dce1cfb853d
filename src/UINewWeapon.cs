/*
 * Presents a newly gained weapon. Show(itemid) fills the name sprite, type, description and stat
 * labels from the item template and the player's WeaponData, then loads a 3D model under
 * m_WeaponModeRoot and plays an intro rotation. Show also stores the weapon's current attributes
 * and Oid in static fields of UIDiscountWeapon for a later attribute comparison. The close button
 * can send an equip request for the weapon, then runs OnClickBtn and destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UINewWeapon : UIBase
{
    public static UINewWeapon m_UINewWeapon;
    public UIButton newWeaponBtn;
    public GameObject m_WeaponAnim;
    public GameObject m_MercenaryAnim;
    public C_WeaponArrit m_WeaponArrit; //new weapon information
    public C_MercenaryArrit m_MerceanryArrit;
    public AudioClip m_MercenaryAudioClip;
    public AudioClip m_WeaponAudioClip;
    private GameObject mCurWeapon;
    /// <summary>
    /// Invoked after the panel is deactivated and before it is destroyed.
    /// </summary>
    public Callback OnClickBtn;

    [HideInInspector]
    public int m_FirstInTo = -1;
    /// <summary>
    /// Stays -1 until a model has loaded.
    /// </summary>
    private int curWeaponInstanceID = -1;  // 实例化武器时需要的武器id
    private int showItemid;
    /// <summary>
    /// Set by each Show call; when true, the close button equips the shown weapon.
    /// </summary>
    private bool equip_on_close = true;

    void Start()
    {
        RegisterEvent();
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(newWeaponBtn, OnClicknewWeaponBtn);
    }

    public void Show(int itemid, bool equip_on_close = true)
    {
        this.equip_on_close = equip_on_close;
        // Only in this case is the button label replaced with the translated "id#157" text. When
        // true, the prefab's label is left as it is.
        if (!equip_on_close)
            UIHelper.SetLabelText(newWeaponBtn.GetComponentInChildren<UILabel>(), LanguageParser.TranslateLanguageID("id#157"));


        showItemid = itemid;
        ItemTemplate itemTpl = null;
        Item.GetItemTemplate(itemid, out itemTpl);
        if (itemTpl != null)
        {
            WeaponData weaponData = PlayerInfo.GetWeaponByWeaponId(itemTpl.linkID);
            if (weaponData != null)
            {
                //强化批注解锁功能使用装备属性比较弹框
                UIDiscountWeapon.weapon_Oldattrs = weaponData.GetAttrsForUI();
                UIDiscountWeapon.weapon_oid = weaponData.Oid;

                // Values pair by index: show_attr_ids[i] names the attribute and weaponAttrs[i]
                // holds its value. So show_attr_ids must list at most 8 ids in the same order as
                // the array below, and m_WeaponAttributes needs one label per id. For example,
                // label 0 gets the name of show_attr_ids[0] plus firePower formatted by
                // Item.AttrValueStr.
                int[] attrs = ItemTemplate.show_attr_ids;
                int[] weaponAttrs = new int[8] {
                    weaponData.firePower,
                    weaponData.criticalHit,
                    weaponData.penetration,
                    weaponData.fireSpeed,
                    weaponData.clipCapacity,
                    weaponData.reload_time,
                    weaponData.accurate,
                    weaponData.recoil,
                };
                for (int i = 0; i < attrs.Length; i++)
                {
                    UIHelper.SetLabelText(m_WeaponArrit.m_WeaponAttributes[i], E_ATTR.enum_name(attrs[i]) + " " + Item.AttrValueStr(attrs[i], weaponAttrs[i]));
                }

            }

            UIHelper.SetVisible(m_WeaponArrit.m_Title, true);
            UIHelper.SetSprite(m_WeaponArrit.m_WeaponName, weaponData.weaponID.ToString());
            UIHelper.SetLabelText(m_WeaponArrit.m_WeaponDes, LanguageParser.TranslateLanguageID(itemTpl.desc));
            UIHelper.SetLabelText(m_WeaponArrit.m_WeaponType, E_WEAPON.enum_name(itemTpl.subType));
            UIHelper.SetVisible(m_WeaponArrit.m_WeaponAttirRoot, true);
            // new weapon
            m_WeaponAnim.GetComponent<Animator>().enabled = true;

            if (m_WeaponAudioClip != null)
                SoundManager.PlaySFX(m_WeaponAudioClip, false);

            // Any earlier model is destroyed first, so after this block mCurWeapon is null and the
            // load below always runs.
            if (mCurWeapon != null)
            {
                Destroy(mCurWeapon);
                mCurWeapon = null;
            }
            if (mCurWeapon == null || curWeaponInstanceID != itemTpl.linkID)
            {
                mCurWeapon = WeaponAssembly.LoadWeaponModel(itemTpl.linkID);
                if (mCurWeapon != null)
                {
                    curWeaponInstanceID = itemTpl.linkID;
                    // Passing false keeps the model's local position, rotation and scale as
                    // loaded, now relative to the root. The fixed rotation on the next line then
                    // replaces the rotation.
                    mCurWeapon.transform.SetParent(m_WeaponArrit.m_WeaponModeRoot.transform, false);
                    mCurWeapon.transform.localEulerAngles = new Vector3(270, 85, 0);
                    // The root rotation tween and the camera position tween restart from their
                    // start values on every Show.
                    TweenRotation tr = m_WeaponArrit.m_WeaponModeRoot.GetComponent<TweenRotation>();
                    tr.Reset();
                    tr.enabled = true;
                    TweenPosition tp = m_WeaponArrit.m_WeaponCamera.GetComponent<TweenPosition>();
                    tp.Reset();
                    tp.enabled = true;
                    Rotator ro = m_WeaponArrit.m_WeaponModeRoot.GetComponent<Rotator>();
                    // The Rotator stays off during the intro tween. The callback below turns it on
                    // when the tween finishes, and it is added as one-shot, so it is removed after
                    // firing once.
                    ro.enabled = false;

                    EventDelegate.Callback call = delegate()
                    {
                        m_WeaponArrit.m_WeaponModeRoot.GetComponent<Rotator>().enabled = true;
                    };
                    EventDelegate.Add(tr.onFinished, call, true);
                }
            }

        }


    }

    void OnClicknewWeaponBtn(GameObject go)
    {
        // Looks the template up again from showItemid and sends the weapon's Oid with a 0
        // argument.
        if (this.equip_on_close)
        {
            ItemTemplate itemTpl = Item.GetItemTemplate(this.showItemid);
            WeaponData weaponData = PlayerInfo.GetWeaponByWeaponId(itemTpl.linkID);
            Protocol_SetEquipedWeapon.Request(weaponData.Oid, 0);
        }

        // Hidden first so the panel disappears at once, because Destroy only takes effect at the
        // end of the frame. OnClickBtn runs in between.
        this.gameObject.SetActive(false);

        if (OnClickBtn != null)
        {
            OnClickBtn.Invoke();
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Serializable groups of scene references, filled in the inspector and read by Show.
    /// </summary>
    [Serializable]
    public class C_WeaponArrit
    {
        public GameObject m_WeaponAttirRoot;
        public UISprite m_WeaponName;
        public UILabel m_WeaponDes;
        public UILabel m_WeaponType;
        public GameObject m_WeaponModeRoot;  // new weapon
        public GameObject m_WeaponCamera;
        public List<UILabel> m_WeaponAttributes;
        public GameObject m_Title;
    }

    /// <summary>
    /// The matching inspector group for the mercenary layout.
    /// </summary>
    [Serializable]
    public class C_MercenaryArrit
    {
        public GameObject m_MercenaryAttriRoot;
        public UISprite m_MercenaryName;
        public UILabel m_MercenaryType;
        public UILabel m_MercenarySkillName;
        public UILabel m_MercenarySkillDec;
        public UISprite m_MercenarySkillICON;
        public List<UILabel> m_MercenaryAttributes;
        public UITexture m_MercenaryTexture;
        public GameObject m_Title;
    }

}
