/*
 * Abstract base for per-weapon HUD widgets. Init keeps the weapon and UIMain and draws the initial
 * clip through InitBullets. OnFire and OnReload_Complete redraw through UpdateBullets and refresh
 * UIMain's clip text, while reload progress is passed straight to UIMain. Update keeps the
 * max-armor countdown label current, and subclasses supply the crosshair, hit feedback and bullet
 * drawing.
 */
using UnityEngine;

public abstract class UIMain_Gun_Base : MonoBehaviour
{
    protected WeaponBattle m_weapon;
    protected UIMain m_pUIMain;
    [HideInInspector]
    public bool m_IsMaxArmorOver = false;
    public UILabel m_Time;
    [HideInInspector]
    public float m_SkillTime = -1;
    public GameObject m_BeHit;

    public virtual void Init(WeaponBattle weapon, UIMain pUIMain)
    {
        // Stays hidden on init unless a max-armor phase is running or ending; OnShown makes it
        // visible.
        if (!PlayerController.Instance.m_IsMaxArmor&&!m_IsMaxArmorOver)
        {
        UIHelper.SetVisible(gameObject, false);
        }
        m_weapon = weapon;
        m_pUIMain = pUIMain;
        InitBullets(weapon.clipCapacity);
    }

    public virtual void Update()
    {
        if (PlayerController.Instance.m_IsMaxArmor)
        {
            // -1 means the countdown has not started. After the first value it updates only while
            // positive, so once it reaches 0 the label stops changing. Shown seconds add one: 2.7
            // s left shows 3.
            if (m_SkillTime ==-1)
            {
                m_SkillTime = (int)(PlayerController.Instance.m_MaxArmorDuration - Time.realtimeSinceStartup );
                UIHelper.SetLabelText(m_Time, (string.Format(LanguageParser.TranslateLanguageID("id#476"), (m_SkillTime +1))));
            }
            else if (m_SkillTime>0)
            {
                m_SkillTime = (int)(PlayerController.Instance.m_MaxArmorDuration - Time.realtimeSinceStartup);
                UIHelper.SetLabelText(m_Time, (string.Format(LanguageParser.TranslateLanguageID("id#476"), (m_SkillTime + 1))));
            }
        }
    }

    public abstract void OnCrossEnemy(WeaponBattle weapon, int aim_enemy_state);

    public virtual void OnActive(bool show_squat_aim_center)
    {
        if (show_squat_aim_center)
        {
            m_pUIMain.ShowSquatAimCenter();
        }
        else
        {
            m_pUIMain.HideSquatAimCenter();
        }
    }

    public virtual void OnDeActive()
    {

    }

    public virtual void OnShown()
    {
        UIHelper.SetVisible(gameObject, true);
        // Positions the crosshair for the current aim range as soon as the widget appears.
        OnSightChanged();
        m_pUIMain.HideSquatAimCenter();
    }

    public virtual void OnHiden(bool show_squat_aim_center)
    {
        UIHelper.SetVisible(gameObject, false);
        if (show_squat_aim_center)
        {
            m_pUIMain.ShowSquatAimCenter();
        }
        else
        {
            m_pUIMain.HideSquatAimCenter();
        }
    }

    public virtual void OnReload_Start(float reload_time)
    {
        m_pUIMain.ShowReload_Start(reload_time);
    }

    public virtual void OnReload_LeftTime(float reload_time, float passed_time)
    {
        m_pUIMain.ShowReload_LeftTime(reload_time, passed_time);
    }

    public virtual void OnReload_Complete()
    {
        m_pUIMain.ShowReload_End();
        m_pUIMain.ShowGunClipInfo(m_weapon);
        // A finished reload always draws a full clip, with is_reload true.
        UpdateBullets(m_weapon.clipCapacity, true);
    }

    public virtual void OnReload_Interrupt()
    {
        m_pUIMain.ShowReload_End();
    }

    public virtual void OnFire()
    {
        // Redraws with the post-shot clip count before refreshing the clip text and the spread.
        UpdateBullets(m_weapon.clipCount, false);
        m_pUIMain.ShowGunClipInfo(m_weapon);
        OnSightChanged();
    }

    public virtual void OnHitEnemy()
    {
    }

    protected abstract void InitBullets(int bullet_count);

    protected abstract void UpdateBullets(int bullet_count, bool is_reload);

    public virtual void OnSightChanged()
    {
    }
}
