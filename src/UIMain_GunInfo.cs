/*
 * HUD panel for weapon switching, the clip count and a timed two-digit "max strong" number. UIMain
 * hands itself in through Init, which has to come before TryChangeGun because a successful change
 * is reported back to it. ShowGunTextureInfo sets the current weapon's icon, previews the other
 * equipped weapon, then refreshes the clip label through ShowGunClipInfo. ShowMaxStrong shows the
 * number and starts a countdown that Update runs on the slider, hiding the number again once the
 * slider has drained and a short delay has passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMain_GunInfo : MonoBehaviour
{
    public UIButton m_ChangeGunBtn;
    public UISprite m_ChangeGunSprite;
    public UISprite m_ChangeGunCopySP;
    public UISprite m_ChangeGunSecSp;
    public UILabel m_ProjectileNumLabel;
    public GameObject m_SWeaponInfo;
    public List<UISprite> m_Numbers = new List<UISprite>();
    public Animator m_ChangeGunAnimator;
    public GameObject m_NumberRoot;
    public UISlider m_UISlider;
    /// <summary>
    /// -1 means there is no number to show: ShowMaxStrong does nothing then, and Update sets it
    /// back to -1 when the countdown ends.
    /// </summary>
    [HideInInspector]
    public int m_Number = -1;
    [HideInInspector]
    public bool m_IsMaxStrong = false;
    [HideInInspector]
    public float m_FuckingTime;
    [HideInInspector]
    public float m_FuckingEndTime;
    [HideInInspector]
    public float m_Time;
    UIMain m_pMain;

    public void Init(UIMain pUIMain)
    {
        m_pMain = pUIMain;
    }

    void OnEnable()
    {
        m_ChangeGunAnimator.enabled = false;
    }

    // Use this for initialization
    void Start()
    {
        UIHelper.AddBtnClickEventListener(m_ChangeGunBtn, OnClickChangeGunBtn);
        m_ChangeGunAnimator.enabled = false;
    }



    // Update is called once per frame
    void Update()
    {
        // Countdown steps alternate between frames. One frame adds deltaTime to m_FuckingTime; the
        // next sees it past 0.001 s, takes 0.004 off the slider and clears it. Draining from 1
        // therefore takes about 250 steps, or 500 frames.
        if (m_IsMaxStrong)
        {
            if (m_FuckingTime >= 0.001f)
            {
                if (m_UISlider.value>0)
                {
                    m_UISlider.value -= 0.004f;
                    m_FuckingTime = 0;
                }
                else
                {
                    // Once the slider is empty, wait 0.3 s of accumulated frame time, then hide
                    // the number and refill the slider to 1 for the next run.
                    if (m_FuckingEndTime>=0.3)
                    {
                        m_UISlider.value = 0;
                        m_IsMaxStrong = false;
                        UIHelper.SetVisible(m_NumberRoot,false);
                        m_UISlider.value = 1;
                        m_Number = -1;
                    }
                    else
                    {
                        m_FuckingEndTime += Time.deltaTime;
                    }
                }
            }
            else
            {
                m_FuckingTime += Time.deltaTime;
            }
        }
    }

    void OnClickChangeGunBtn(GameObject btn)
    {
        // The button is ignored until the sniper-rifle teaching step is either finished or the
        // step in progress.
        if (!TeachController.IsComplete(E_Teach.useSniperRifle)
            && TeachController.CurTeach != E_Teach.useSniperRifle)
        {
            return;
        }
        TryChangeGun();
        // During the weapon-change tutorial, the next hint points the player at the fire button.
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1104_ChangeWeapon) 
            && UIMain.m_UIMain != null &&
            UIMain.m_UIMain.m_UITeach_Click != null)
        {
            UIMain.m_UIMain.m_UITeach_Click.ShowClick(UIMain.m_UIMain.fireBtn.gameObject.transform, E_Teach_Click.Attack);
        }

        // Reports the sniper-rifle step so the teaching flow can move on.
        List<StepInfo> list = new List<StepInfo>();
        list.Add(new StepInfo(E_Teach.useSniperRifle, string.Empty, false));
        TeachController.ExecutionNextStep(list, gameObject, false);
    }

    public void TryChangeGun()
    {
        // The HUD only swaps when the player controller accepts the change. Rebind restarts the
        // switch animation from its first frame.
        if (PlayerController.Instance.OnUserBattleAction(EUserBattleAction.ChangeGun))
        {
            m_pMain.OnChangeGun();
            m_ChangeGunAnimator.enabled = true;
            m_ChangeGunAnimator.Rebind();
        }
    }

    public void ShowGunTextureInfo(WeaponBattle weapon)
    {
        // With no secondary weapon (-1), the preview is hidden and the button collider is turned
        // off so it cannot be tapped; the icon updates below still run.
        if (PlayerInfo.EquipedSecondaryWeapon == -1)
        {
            UIHelper.SetVisible(m_SWeaponInfo, false);
            m_ChangeGunBtn.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        m_ChangeGunSprite.spriteName = weapon.iconName;
        WeaponData weaponData = null;
        PlayerInfo.GetWeaponData(PlayerInfo.EquipedMainWeapon, out weaponData);
        ItemTemplate curMainWeapon = Item.ItemLinkIDToItemTemplate[weaponData.weaponID];
        // The preview shows whichever weapon is not in hand. If the current icon matches the main
        // weapon's large icon, the secondary's icon is shown; otherwise the main weapon's.
        if (weapon.iconName == curMainWeapon.iconForWeaponLarge)
        {
            WeaponData secondWeaponData = null;
            if(PlayerInfo.GetWeaponData(PlayerInfo.EquipedSecondaryWeapon,out secondWeaponData))
            {
                ItemTemplate t = Item.ItemLinkIDToItemTemplate[secondWeaponData.weaponID];
                m_ChangeGunSecSp.spriteName = t.iconForWeaponLarge;
                m_ChangeGunCopySP.spriteName = t.iconForWeaponLarge;
            }
        }
        else
        {
            m_ChangeGunSecSp.spriteName = curMainWeapon.iconForWeaponLarge;
            m_ChangeGunCopySP.spriteName = curMainWeapon.iconForWeaponLarge;
        }
        ShowGunClipInfo(weapon);
    }

    public void ShowGunClipInfo(WeaponBattle weapon)
    {
        // Shown as count over capacity, e.g. "7/30". The count is also passed to the
        // basic-operation teaching step as bulletCount.
        m_ProjectileNumLabel.text = string.Format("{0}/{1}", weapon.clipCount, weapon.clipCapacity);
        TeachController.SetTeachParam(
                        "bulletCount",
                        weapon.clipCount,
                        E_Teach.basicOperation);
    }

    private void ShowChangeGun()
    {
        ShowGunTextureInfo(PlayerController.Instance.currentWeapon);
    }

    public void ShowMaxStrong()
    {
        if (m_Number != -1)
        {
            // Digits are placed in reverse: for 35, m_Numbers[0] gets "Y_05" (ones) and
            // m_Numbers[1] gets "Y_03" (tens). charArray[1] is read, so the number needs at least
            // two characters.
            string str = m_Number.ToString();
            char[] charArray = new char[str.Length];
            charArray = str.ToCharArray();
            UIHelper.SetSprite(m_Numbers[0], "Y_0" + charArray[1].ToString(),null,false);
            UIHelper.SetSprite(m_Numbers[1], "Y_0" + charArray[0].ToString(), null, false);
            UIHelper.SetVisible(m_NumberRoot, true);
            m_IsMaxStrong = true;
        }
        else
        {
            return;
        }
    }
}
