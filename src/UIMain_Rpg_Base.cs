/*
 * Base class for a weapon's HUD panel, driven by the weapon through virtual hooks. Init hides the
 * panel and stores the weapon and the main UI. The show, hide and reload methods rely on that main
 * UI, so Init must run first.
 */
using UnityEngine;

public class UIMain_Rpg_Base : MonoBehaviour
{

    protected RPGBattle m_weapon;
    protected UIMain m_pUIMain;

    #region Common For All Kinds of Weapons

    [SerializeField]
    UILabel m_bullet_num_label;

    [SerializeField]
    UISprite[] m_aimCenter = new UISprite[5];

    #endregion

    public virtual void Init(RPGBattle weapon, UIMain pUIMain)
    {
        UIHelper.SetVisible(gameObject, false);
        m_weapon = weapon;
        m_pUIMain = pUIMain;
        UIHelper.SetLabelText(m_bullet_num_label, "1");
    }

    public virtual void OnActive() { }
    public virtual void OnDeActive() { }

    /// <summary>
    /// Showing the panel hides the main UI's squat aim center; OnHiden can bring it back.
    /// </summary>
    public virtual void OnShown() {
        UIHelper.SetVisible(gameObject, true);
        OnSightChanged();
        m_pUIMain.HideSquatAimCenter();
    }

    public virtual void OnHiden(bool show_squat_aim_center) {
        UIHelper.SetVisible(gameObject, false);
        if (show_squat_aim_center)
        {
            m_pUIMain.ShowSquatAimCenter();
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

    public void OnCrossEnemy(RPGBattle weapon, int aim_enemy_state)
    {
        Color aim_color;

        // State 0 gives white and any other value gives red, applied to every aim center sprite.
        switch (aim_enemy_state)
        {
            case 0:
                {
                    aim_color = Color.white;
                } break;
            default:
                {
                    aim_color = Color.red;
                    break;
                }
        }

        for (int i = 0; i < m_aimCenter.Length; ++i)
        {
            UIHelper.SetSpriteColor(m_aimCenter[i], aim_color);
        }
    }

    /// <summary>
    /// Firing reuses the sight hook, so a subclass that overrides OnSightChanged refreshes on every
    /// shot.
    /// </summary>
    public virtual void OnFire()
    {
        OnSightChanged();
    }

    public virtual void OnHitEnemy()
    {

    }

    public virtual void OnSightChanged() {
    }

    protected void InitBullets(int bullet_count)
    {
    }

    protected void UpdateBullets(int bullet_count, bool is_reload)
    {
    }
}
