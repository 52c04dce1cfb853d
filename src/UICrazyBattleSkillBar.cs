/*
 * Runs the battle's special-skill bar. Kills add energy until the bar is full, then one button
 * press fires a timed skill chosen by the kind of weapon held. RefreshSkillBarState, called by
 * CrazyBattle for each kill, fills the bar and enables the button. OnClickSkillBtn picks the kind
 * and calls StartSkills, which applies the effect and starts WaitForTime to undo it. While a skill
 * runs, Update drains the bar over the skill's duration; otherwise it keeps the icon lit or grey
 * to match the energy.
 */
using UnityEngine;
using System.Collections;

public class UICrazyBattleSkillBar : UIBase
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy; CrazyBattle reads the auto-skill flag and reports
    /// kills through it.
    /// </summary>
    public static UICrazyBattleSkillBar C_UICrazyBattleSkillBar = null;
    public UISprite m_SkillBar = null;
    public UIButton m_SkillButton = null;
    public UISprite m_SkillICON = null;
    public GameObject m_SkillEnergy = null;
    [HideInInspector]
    public bool m_IsSkillOn = false;
    /// <summary>
    /// Fraction of a full bar. It is not capped, so kills past full push it above 1, and it is
    /// reset to 0 only when a skill ends.
    /// </summary>
    [HideInInspector]
    public float Energy = 0.0F;
    /// <summary>
    /// -1 until the first icon refresh. After that it holds the current weapon's skill kind,
    /// rewritten by RefreshSkillICON on every frame no skill runs.
    /// </summary>
    [HideInInspector]
    public int m_WeaponType = -1;

    /// <summary>
    /// Skill durations in seconds per weapon kind; each sets both how long the effect lasts and how
    /// fast Update drains the bar.
    /// </summary>
    public float AutoWeaponTime;
    public float SniperWeaponTime;
    public float HeavyWeaponTime;
    public float ScatterWeaponTime;
    public float LaserWeaponSkillTime;
    /// <summary>
    /// Power given to every weapon by the laser skill; the gun info number shows it times 100.
    /// </summary>
    public float LaserWeaponSkillPowerSV;

    [HideInInspector]
    public bool m_IsHeavyWeaponSkill;
    [HideInInspector]
    public bool m_IsAutoWeaponSkill;
    /// <summary>
    /// Distance to the target found by the auto skill's search in StartSkills; CrazyBattle keeps
    /// its own copy for its own search.
    /// </summary>
    [HideInInspector]
    public float m_PassWay;
    /// <summary>
    /// Bar drained per second during a skill: 1 divided by the skill's duration.
    /// </summary>
    [HideInInspector]
    public float m_CoolDown;
    [HideInInspector]
    public float m_CDTime;
    /// <summary>
    /// Seconds of draining done so far; reset to 0 when a skill starts.
    /// </summary>
    [HideInInspector]
    public float m_AccTime;
    [HideInInspector]
    public bool m_IsSniperWeaponSkill;

    void Start()
    {
        C_UICrazyBattleSkillBar = this;
        m_SkillButton.isEnabled = false;
        RefreshSkillBarState(0);
    }

    void OnDestroy()
    {
        C_UICrazyBattleSkillBar = null;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_IsSkillOn)
        {
            // Cases here and in StartSkills are plain ints 0 to 4, while WaitForTime ends skills
            // by C_WeaponType values; both must agree for a skill to start and end.
            switch (m_WeaponType)
            { 
                case 0:
                    // Example: AutoWeaponTime 5 gives 0.2 per second, so a full bar empties over
                    // about 5 seconds, and draining stops once m_AccTime reaches 5. A duration of
                    // 0 divides to infinity, but the time check fails at once, so nothing drains.
                    m_CoolDown = 1.0F / AutoWeaponTime;
                    if (m_AccTime < AutoWeaponTime)
                    {
                        m_SkillBar.fillAmount = m_SkillBar.fillAmount - m_CoolDown * Time.deltaTime;
                        m_AccTime += Time.deltaTime;
                    }
                    
                    break;

                case 1:
                    m_CoolDown = 1.0F / SniperWeaponTime;
                    if (m_AccTime < SniperWeaponTime)
                    {
                        m_SkillBar.fillAmount = m_SkillBar.fillAmount - m_CoolDown * Time.deltaTime;
                        m_AccTime += Time.deltaTime;
                    }

                    break;

                case 2:
                    m_CoolDown = 1.0F / HeavyWeaponTime;
                    if (m_AccTime < HeavyWeaponTime)
                    {
                        m_SkillBar.fillAmount = m_SkillBar.fillAmount - m_CoolDown * Time.deltaTime;
                        m_AccTime += Time.deltaTime;
                    }
                    break;

                case 3:
                    m_CoolDown = 1.0F / ScatterWeaponTime;
                    if (m_AccTime < ScatterWeaponTime)
                    {
                        m_SkillBar.fillAmount = m_SkillBar.fillAmount - m_CoolDown * Time.deltaTime;
                        m_AccTime += Time.deltaTime;
                    }

                    break;

                case 4:
                    m_CoolDown = 1.0F / LaserWeaponSkillTime;
                    if (m_AccTime < LaserWeaponSkillTime)
                    {
                        m_SkillBar.fillAmount = m_SkillBar.fillAmount - m_CoolDown * Time.deltaTime;
                        m_AccTime += Time.deltaTime;
                    }

                    break;

                default:

                    break;
            }
        }
        else
        {
            // With no skill running the icon is refreshed every frame, so it follows weapon
            // switches and m_WeaponType tracks the held weapon.
            if(Energy >= 1.0F)
            {
                RefreshSkillICON(true);
            }
            else
            {
                RefreshSkillICON(false);
            }
        }
    }

    /// <summary>
    /// Applies the effect for m_WeaponType and schedules its end after that kind's duration; does
    /// nothing unless a skill is on and a kind is known.
    /// </summary>
    void StartSkills()
    {
        if (m_IsSkillOn && m_WeaponType != -1)
        {
            switch (m_WeaponType)
            {
                case 0: //Auto Weapon

                    m_AccTime = 0.0F;

                    // Same nearest-monster search as in CrazyBattle's kill callback: index 0 seeds
                    // the distance, closer monsters replace the target, and destroyed entries are
                    // removed with i stepped back. An empty list leaves the previous target in
                    // place.
                    for (int i = 0; i < CrazyBattle.m_CrazyBattle.m_MonsterList.Count; i++ )
                    {
                        if( i == 0)
                        {
                            if (CrazyBattle.m_CrazyBattle.m_MonsterList[i])
                            {
                                m_PassWay = (CrazyBattle.m_CrazyBattle.m_MonsterList[i].transform.position - PlayerController.Instance.gameObject.transform.position).magnitude;
                                CrazyBattle.m_CrazyBattle.m_HitMonster = CrazyBattle.m_CrazyBattle.m_MonsterList[i];
                            }
                            else
                            {
                                CrazyBattle.m_CrazyBattle.m_MonsterList.RemoveAt(i);
                                i--;
                            }
                        }
                        else
                        {
                            if (CrazyBattle.m_CrazyBattle.m_MonsterList[i])
                            {
                                if ((CrazyBattle.m_CrazyBattle.m_MonsterList[i].transform.position - PlayerController.Instance.gameObject.transform.position).magnitude < m_PassWay)
                                {
                                    m_PassWay = (CrazyBattle.m_CrazyBattle.m_MonsterList[i].transform.position - PlayerController.Instance.gameObject.transform.position).magnitude;
                                    CrazyBattle.m_CrazyBattle.m_HitMonster = CrazyBattle.m_CrazyBattle.m_MonsterList[i];
                                }
                            }
                            else
                            {
                                CrazyBattle.m_CrazyBattle.m_MonsterList.RemoveAt(i);
                                i--;
                            }
                        }
                    }

                    // Hides the skill cast buttons and sets the flag that makes CrazyBattle
                    // re-pick the target after each kill until the skill ends.
                    UIHelper.SetVisible(UIMain.m_UIMain.castSkillsParent, false);
                    m_IsAutoWeaponSkill = true;

                    StartCoroutine(WaitForTime(AutoWeaponTime, m_WeaponType));

                    break;

                case 1: //Sniper Weapon

                    m_AccTime = 0.0F;

                    // Freezes the AI for the skill's duration; WaitForTime calls FreezeAllEnd.
                    AISystem.Instance.FreezeAllStart(true);
                    m_IsSniperWeaponSkill = true;

                    StartCoroutine(WaitForTime(SniperWeaponTime, m_WeaponType));

                    break;

                case 2: //Heavy Weapon

                    m_AccTime = 0.0F;

                    m_IsHeavyWeaponSkill = true;

                    StartCoroutine(WaitForTime(HeavyWeaponTime, m_WeaponType));
                    break;

                case 3: //Scatter Weapon

                    m_AccTime = 0.0F;

                    // Each weapon is marked max armor and its gun UI is re-initialized to show it.
                    // The player's armor flag and end time, counted from realtimeSinceStartup, get
                    // the same values on every pass.
                    for (int i = 0; i < PlayerController.Instance.weapons.Count; i++)
                    {
                        WeaponBattle m_WB = PlayerController.Instance.weapons[i];

                        m_WB.m_IsMaxArmor = true;
                        PlayerController.Instance.m_MaxArmorDuration = HeavyWeaponTime + Time.realtimeSinceStartup;
                        PlayerController.Instance.m_IsMaxArmor = true;
                        m_WB.m_UIMain_Gun_Base.Init(m_WB, UIMain.m_UIMain);
                    }

                    StartCoroutine(WaitForTime(ScatterWeaponTime, m_WeaponType));

                    break;

                case 4: //Laser Weapon

                    m_AccTime = 0.0F;

                    for (int i = 0; i < PlayerController.Instance.weapons.Count; i++)
                    {
                        WeaponBattle m_WB = PlayerController.Instance.weapons[i];

                        m_WB.m_IsMaxStrong = true;
                        m_WB.m_Proceed = LaserWeaponSkillPowerSV;
                        // Example: a power of 1.257 shows as 125, since the cast to int drops the
                        // fraction.
                        UIMain.m_UIMain.m_UIMain_GunInfo.m_Number = (int)(LaserWeaponSkillPowerSV * 100.0F);
                        UIMain.m_UIMain.m_UIMain_GunInfo.ShowMaxStrong();
                    }

                    StartCoroutine(WaitForTime(LaserWeaponSkillTime, m_WeaponType));
                    break;

                default:

                    Debug.LogError("Unknow Weapon Type!!");
                    break;
            }
        }
    }

    /// <summary>
    /// Ends a skill after its duration. The parameter hides the field, so the kind ended is the one
    /// started, even if a kill during the skill made RefreshSkillICON rewrite m_WeaponType for a
    /// newly held weapon. Energy returns to 0 for every kind, so the next kill fills from empty.
    /// </summary>
    IEnumerator WaitForTime(float m_WaitTime, int m_WeaponType)
    {
        yield return new WaitForSeconds(m_WaitTime);

        Energy = 0.0F;

        switch(m_WeaponType)
        {
            case (int)C_WeaponType.C_Auto:

                UIHelper.SetVisible(UIMain.m_UIMain.castSkillsParent, true);
                m_IsAutoWeaponSkill = false;
                m_IsSkillOn = false;

                break;

            case (int)C_WeaponType.C_Sniper:

                AISystem.Instance.FreezeAllEnd();
                m_IsSniperWeaponSkill = false;
                m_IsSkillOn = false;
                break;

            case (int)C_WeaponType.C_Heavy:

                m_IsHeavyWeaponSkill = false;
                m_IsSkillOn = false;
                break;

            case (int)C_WeaponType.C_Scatter:

                // Clears max armor on every weapon and on the player, hides each gun's timer and
                // marks its skill time as over before re-initializing the gun UI.
                for (int i = 0; i < PlayerController.Instance.weapons.Count; i++)
                {
                    WeaponBattle m_WB = PlayerController.Instance.weapons[i];
                    m_WB.m_IsMaxArmor = false;
                    PlayerController.Instance.m_IsMaxArmor = false;
                    UIHelper.SetVisible(m_WB.m_UIMain_Gun_Base.m_Time, false);
                    m_WB.m_UIMain_Gun_Base.m_IsMaxArmorOver = true;
                    m_WB.m_UIMain_Gun_Base.m_SkillTime = -1F;
                    m_WB.m_UIMain_Gun_Base.Init(m_WB, UIMain.m_UIMain);
                }

                m_IsSkillOn = false;
                break;

            case (int)C_WeaponType.C_Laser:

                // Turns off max strong and sets each weapon's power back to 0.
                for (int i = 0; i < PlayerController.Instance.weapons.Count; i++)
                {
                    WeaponBattle m_WB = PlayerController.Instance.weapons[i];

                    m_WB.m_IsMaxStrong = false;
                    m_WB.m_Proceed = 0.0F;
                }
                m_IsSkillOn = false;
                break;
        }
    }

    /// <summary>
    /// Called once per kill with that monster's energy, and once with 0 from Start. Dividing by
    /// 100.0F keeps the fraction: energy 30 adds 0.3, so four such kills give 1.2 and fill the bar.
    /// Kills during a skill add nothing and only keep the icon lit.
    /// </summary>
    public void RefreshSkillBarState(int m_MonsterEnergy)
    {
        if (!m_IsSkillOn)
        {
            Energy += m_MonsterEnergy / 100.0F;
            m_SkillBar.fillAmount = Energy;

            if (Energy >= 1.0F)
            {
                RefreshSkillICON(true);
                m_SkillButton.isEnabled = true;
                // The click handler is attached here each time the bar is found full.
                UIHelper.AddBtnClickEventListener(m_SkillButton, OnClickSkillBtn);
            }
            else
            {
                RefreshSkillICON(false);
            }
        }
        else
        {
            RefreshSkillICON(true);
        }
    }

    /// <summary>
    /// Picks the skill kind from the held weapon's flags in a fixed order: auto, sniper, heavy,
    /// scatter, laser. It then greys the icon and starts the skill. A weapon with none of the flags
    /// logs an error and returns before the button is disabled. Otherwise the button is disabled,
    /// including when a skill is already running.
    /// </summary>
    void OnClickSkillBtn(GameObject go)
    {
        if (m_IsSkillOn == false)
        {
            if (PlayerController.Instance.currentWeapon.isAutoWeapon)
            {
                UIHelper.SetSprite(m_SkillICON, "AutoAttack_Gray");
                m_WeaponType = (int)C_WeaponType.C_Auto;
                m_IsSkillOn = true;
                StartSkills();
            }
            else if (PlayerController.Instance.currentWeapon.isSniperWeapon)
            {
                UIHelper.SetSprite(m_SkillICON, "TimeStop_Gray");
                m_WeaponType = (int)C_WeaponType.C_Sniper;
                m_IsSkillOn = true;
                StartSkills();
            }
            else if (PlayerController.Instance.currentWeapon.isHeavyWeapon)
            {
                UIHelper.SetSprite(m_SkillICON, "Inmotor_Gray");
                m_WeaponType = (int)C_WeaponType.C_Heavy;
                m_IsSkillOn = true;
                StartSkills();
            }
            else if (PlayerController.Instance.currentWeapon.isScatterWeapon)
            {
                UIHelper.SetSprite(m_SkillICON, "MaxArmor_Gray");
                m_WeaponType = (int)C_WeaponType.C_Scatter;
                m_IsSkillOn = true;
                StartSkills();
            }
            else if (PlayerController.Instance.currentWeapon.isLaserWeapon)
            {
                UIHelper.SetSprite(m_SkillICON, "MaxStrong_Gray");
                m_WeaponType = (int)C_WeaponType.C_Laser;
                m_IsSkillOn = true;
                StartSkills();
            }
            else
            {
                Debug.LogError("UNKnow Weapon Type!!");
                return;
            }
        }

        m_SkillButton.isEnabled = false;
    }

    /// <summary>
    /// For the held weapon's kind, a true m_State shows the energy marker and the lit sprite; a
    /// false one hides the marker and shows the grey sprite. The kind is stored in m_WeaponType. An
    /// unknown weapon logs an error and changes nothing.
    /// </summary>
    public void RefreshSkillICON(bool m_State)
    {
        if (PlayerController.Instance.currentWeapon.isAutoWeapon)
        {
            if (m_State == true)
            {
                UIHelper.SetVisible(m_SkillEnergy, true);
                UIHelper.SetSprite(m_SkillICON, "AutoAttack");
            }
            else
            {
                UIHelper.SetVisible(m_SkillEnergy, false);
                UIHelper.SetSprite(m_SkillICON, "AutoAttack_Gray");
            }
            m_WeaponType = (int)C_WeaponType.C_Auto;
        }
        else if (PlayerController.Instance.currentWeapon.isSniperWeapon)
        {
            if (m_State == true)
            {
                UIHelper.SetVisible(m_SkillEnergy, true);
                UIHelper.SetSprite(m_SkillICON, "TimeStop");
            }
            else
            {
                UIHelper.SetVisible(m_SkillEnergy, false);
                UIHelper.SetSprite(m_SkillICON, "TimeStop_Gray");
            }
            m_WeaponType = (int)C_WeaponType.C_Sniper;
        }
        else if (PlayerController.Instance.currentWeapon.isHeavyWeapon)
        {
            if (m_State == true)
            {
                UIHelper.SetVisible(m_SkillEnergy, true);
                UIHelper.SetSprite(m_SkillICON, "Inmotor");
            }
            else
            {
                UIHelper.SetVisible(m_SkillEnergy, false);
                UIHelper.SetSprite(m_SkillICON, "Inmotor_Gray");
            }
            m_WeaponType = (int)C_WeaponType.C_Heavy;
        }
        else if (PlayerController.Instance.currentWeapon.isScatterWeapon)
        {
            if (m_State == true)
            {
                UIHelper.SetVisible(m_SkillEnergy, true);
                UIHelper.SetSprite(m_SkillICON, "MaxArmor");
            }
            else
            {
                UIHelper.SetVisible(m_SkillEnergy, false);
                UIHelper.SetSprite(m_SkillICON, "MaxArmor_Gray");
            }
            m_WeaponType = (int)C_WeaponType.C_Scatter;
        }
        else if (PlayerController.Instance.currentWeapon.isLaserWeapon)
        {
            if (m_State == true)
            {
                UIHelper.SetVisible(m_SkillEnergy, true);
                UIHelper.SetSprite(m_SkillICON, "MaxStrong");
            }
            else
            {
                UIHelper.SetVisible(m_SkillEnergy, false);
                UIHelper.SetSprite(m_SkillICON, "MaxStrong_Gray");
            }
            m_WeaponType = (int)C_WeaponType.C_Laser;
        }
        else
        {
            Debug.LogError("UNKnow Weapon Type!!");
            return;
        }
    }
}
