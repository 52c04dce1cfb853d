/*
 * Auto-weapon HUD that draws the clip as a curved gauge with a number label riding along its arc,
 * plus a four-arm crosshair and a hit flash. The base class calls InitBullets on Init and
 * UpdateBullets on each shot and reload. Both store the capacity, the last count and a restore
 * colour, which Update reads. While the player's max-armor state is on, the gauge turns green and
 * fills up; when m_IsMaxArmorOver is set, Update drains it back to the last recorded count and
 * restores the saved colour.
 */
using UnityEngine;

public class UIMain_Gun_Auto : UIMain_Gun_Base
{
    public UISprite[] m_aimCenter = new UISprite[5];
    public UILabel m_bullet_num_label;
    public UISprite m_bullet;
    public UISprite m_shellcase;
    public UISprite m_BulletICON;
    public GameObject m_num_label_root;

    /// <summary>
    /// Gauge tints for a full clip, for fewer than capacity/1.7 rounds, and for fewer than
    /// capacity/2/1.2 rounds.
    /// </summary>
    private static Color m_FullColor = new Color(157f / 255f, 220f / 255f, 223f / 255f);
    private static Color m_HalfColor = new Color(240f / 255f, 108f / 255f, 108f / 255f);
    private static Color m_EmptColor = new Color(191f / 255f, 24f / 255f, 24f / 255f);
    private Color m_NewColor = m_FullColor;
    [HideInInspector]
    private Color m_Color = new Color();
    private int bullets_capacity;
    [HideInInspector]
    private int m_Now_Bulletcount = -1;
    private TweenColor m_bulletTweenColor;

    //第一次换弹
    bool firstReload = true;

    public override void Init(WeaponBattle weapon, UIMain pUIMain)
    {
        base.Init(weapon, pUIMain);
    }
    void Update()
    {
        base.Update();

        // During max armor the gauge is forced green and grows by 0.03 per frame until full; from
        // a fill of 0.4 that takes 20 frames.
        if (PlayerController.Instance.m_IsMaxArmor)
        {
            if (m_bullet.fillAmount < 1)
            {
                if (m_bullet.color != Color.green)
                {
                    m_bullet.color = Color.green;
                }
                m_bullet.fillAmount += 0.03f;
                m_shellcase.fillAmount = 1 - m_bullet.fillAmount;
                // The label sits on a circle of radius 270 at angle 22 − 44 × (empty share)
                // degrees. A full clip puts it at +22° (about 250, 101), half at 0° (270, 0), and
                // empty at −22° (about 250, −101).
                float m_SinResult = Mathf.Sin(Mathf.PI * (22f - (44 * m_shellcase.fillAmount)) / 180) * 270f;
                float m_CosResult = Mathf.Cos(Mathf.PI * (22f - (44 * m_shellcase.fillAmount)) / 180) * 270f;
                m_num_label_root.transform.localPosition = new Vector3(m_CosResult, m_SinResult, 0);
            }
        }

        // While this base-class flag is set, font, child sprite and colours are restored and the
        // gauge drains toward the real count.
        if (m_IsMaxArmorOver)
        {
            m_bullet_num_label.fontSize = 20;
            UISprite m_LemiteOne = m_num_label_root.transform.FindChild("SMG_AmmoShow02").GetComponent<UISprite>();
            UIHelper.SetVisible(m_LemiteOne, true);

       
                m_bullet.color = m_Color;
                m_BulletICON.color = m_Color;
                m_bullet_num_label.color = m_Color;
            
            // Drain 0.03 per frame until the fill reaches count/capacity; for 12 of 30 it stops at
            // 0.4. With no count yet (-1), the flag is cleared at once.
            if (m_bullet.fillAmount > ((float)m_Now_Bulletcount/bullets_capacity) && m_Now_Bulletcount!=-1)
            {
                m_bullet.fillAmount -= 0.03f;
                m_shellcase.fillAmount = 1 - m_bullet.fillAmount;
                float m_SinResult = Mathf.Sin(Mathf.PI * (22f - (44 * m_shellcase.fillAmount)) / 180) * 270f;
                float m_CosResult = Mathf.Cos(Mathf.PI * (22f - (44 * m_shellcase.fillAmount)) / 180) * 270f;
                m_num_label_root.transform.localPosition = new Vector3(m_CosResult, m_SinResult, 0);
                UIHelper.SetLabelText(m_bullet_num_label, m_Now_Bulletcount.ToString());
            }
            else
            {
                if (m_Now_Bulletcount != -1)
                {
                    UIHelper.SetLabelText(m_bullet_num_label, m_Now_Bulletcount.ToString());
                }
                // Clearing the flag ends the restore, so later frames leave the gauge alone.
                m_IsMaxArmorOver = false;
            }
        }
    }

    public override void OnCrossEnemy(WeaponBattle weapon, int aim_enemy_state)
    {
        Color color;
        // State 0 is white and any other value red; every sprite in m_aimCenter gets the colour.
        switch (aim_enemy_state)
        {
            case 0:
                color = Color.white;
                break;
            default:
                color = Color.red;
                break;
        }
        for (int i = 0; i < m_aimCenter.Length; i++)
        {
            UIHelper.SetSpriteColor(m_aimCenter[i], color);
        }
    }

    public override void OnSightChanged()
    {
        // The first four sprites become the top, bottom, left and right arms at distance
        // ui_aim_range_now; the fifth is not moved.
        float length = m_weapon.ui_aim_range_now;
        m_aimCenter[0].transform.localPosition = new Vector3(0, length, 0);
        m_aimCenter[1].transform.localPosition = new Vector3(0, -length, 0);
        m_aimCenter[2].transform.localPosition = new Vector3(-length, 0, 0);
        m_aimCenter[3].transform.localPosition = new Vector3(length, 0, 0);
    }

    public override void OnHitEnemy()
    {
        UIHelper.SetVisible(m_BeHit, true);
        TweenAlpha twee = m_BeHit.GetComponent<TweenAlpha>();
        // Reset before enabling so the fade replays from its start on every hit.
        twee.Reset();
        twee.enabled = true;
    }

    public void OnHitEnemyEffectOver()
    {
        UIHelper.SetVisible(m_BeHit, false);
    }

    protected override void InitBullets(int bullet_count)
    {
        bullets_capacity = bullet_count;
        m_bulletTweenColor = m_bullet.GetComponent<TweenColor>();
        BulletsICONUpdate(bullet_count);
        // The label colour is saved as the restore colour only when no max-armor phase is running
        // or ending, so green is never captured.
        if (!PlayerController.Instance.m_IsMaxArmor&&!m_IsMaxArmorOver)
        {
            m_Color = m_bullet_num_label.color;
        }
        if (PlayerController.Instance.m_IsMaxArmor)
        {
            if (PlayerController.Instance.m_IsMaxArmor)
            {
                UIHelper.SetLabelText(m_bullet_num_label, LanguageParser.TranslateLanguageID("01800001"));
                m_bullet_num_label.fontSize = 22;
                UISprite m_LemiteOne = m_num_label_root.transform.FindChild("SMG_AmmoShow02").GetComponent<UISprite>();
                UIHelper.SetVisible(m_LemiteOne, false);
                UIHelper.SetVisible(m_Time, true);
                // Remaining seconds are shown plus one: if m_MaxArmorDuration is 4.3 s ahead of
                // realtimeSinceStartup, (int)4.3 + 1 shows 5.
                UIHelper.SetLabelText(m_Time, string.Format(LanguageParser.TranslateLanguageID("id#476"), (((int)(PlayerController.Instance.m_MaxArmorDuration - Time.realtimeSinceStartup)) + 1)));
                m_Time.color = Color.green;
                m_bullet.color = Color.green;
                m_BulletICON.color = Color.green;
                m_bullet_num_label.color = Color.green;
            }
            else
            {
                UIHelper.SetLabelText(m_bullet_num_label, "∞");
            }
        }
        else
        {
            if (m_Now_Bulletcount != -1)
            {
                // Re-init with a known count redraws the gauge for it: 12 of 30 gives fill 0.4,
                // shellcase 0.6 and an angle of −4.4°. While the max-armor ending runs, Update's
                // drain does this instead.
                if (!m_IsMaxArmorOver)
                {
                    m_bullet.fillAmount = (float)m_Now_Bulletcount / bullets_capacity;
                    m_shellcase.fillAmount = 1 - m_bullet.fillAmount;
                    float m_SinResult = Mathf.Sin(Mathf.PI * (22f - (44 * m_shellcase.fillAmount)) / 180) * 270f;
                    float m_CosResult = Mathf.Cos(Mathf.PI * (22f - (44 * m_shellcase.fillAmount)) / 180) * 270f;
                    m_num_label_root.transform.localPosition = new Vector3(m_CosResult, m_SinResult, 0);
                    UIHelper.SetLabelText(m_bullet_num_label, m_Now_Bulletcount.ToString());   
                }
            }
            else
            {
                // The first initialisation shows a full clip.
                UIHelper.SetLabelText(m_bullet_num_label, bullet_count.ToString());
                m_bullet.fillAmount = 1;
                m_shellcase.fillAmount = 0;
                float m_SinResult = Mathf.Sin(Mathf.PI * (22f - (44 * m_shellcase.fillAmount))/180)*270f;
                float m_CosResult = Mathf.Cos(Mathf.PI * (22f - (44 * m_shellcase.fillAmount)) / 180) * 270f;
                m_num_label_root.transform.localPosition = new Vector3(m_CosResult, m_SinResult, 0);
            }
        }
    }

    private void BulletsICONUpdate(int bullet_count)
    {
        // Moves the bullet icon right as the number grows: x is 31, 43 or 56 for one, two or three
        // characters, and any other length leaves it where it was.
        switch (bullet_count.ToString().Length)
        {
            
            case 3:
                m_BulletICON.gameObject.transform.localPosition = new Vector3(56, -4.8f, 0);
                break;
            case 2:
                m_BulletICON.gameObject.transform.localPosition = new Vector3(43, -4.8f, 0);
                break;
            case 1:
                m_BulletICON.gameObject.transform.localPosition = new Vector3(31, -4.8f, 0);
                break;
        }
    }

    protected override void UpdateBullets(int bullet_count, bool is_reload)
    {
        // Recorded before the max-armor return so the drain after max armor has a target.
        m_Now_Bulletcount = bullet_count;
        BulletsICONUpdate(bullet_count);

        if (PlayerController.Instance.m_IsMaxArmor)
        {
            if (PlayerController.Instance.m_IsMaxArmor)
            {
                m_bullet.color = Color.green;
            }
            return;
        }


        // In the newbie tutorial, at 9 or fewer rounds in the current weapon's clip, every shot
        // points at and shows the reload button.
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Newbie) &&
            PlayerController.Instance.currentWeapon.clipCount <= 9 && UIMain.m_UIMain != null)
        {
            UIMain.m_UIMain.m_UITeach_Click.ShowClick(UIMain.m_UIMain.reloadBtn.transform, E_Teach_Click.Reload);
            UIMain.m_UIMain.ShowReloadButton();

            // The dialogue line is shown once. firstReload stays true, and the line is retried on
            // the next shot, if an existing talk child has no UIMercenaryTalk.
            if (firstReload)
            {
                // An existing talk panel is reused and its animation replayed through Rebind;
                // otherwise a new one is loaded into the talk root.
                if (UIMain.m_UIMain.m_MercenaryTalkRoot.transform.childCount != 0)
                {
                    UIMercenaryTalk ui = UIMain.m_UIMain.m_MercenaryTalkRoot.GetComponentInChildren<UIMercenaryTalk>();
                    if (ui != null)
                    {
                        UIHelper.SetLabelText(ui.m_MercenaryLable, LanguageParser.TranslateLanguageID("Novice_Teach_04"));
                        Animator temp_Anima = ui.GetComponent<Animator>();
                        temp_Anima.Rebind();
                        temp_Anima.enabled = true;

                        firstReload = false;
                    }
                }
                else
                {
                    UIMercenaryTalk m_UIMercenary = ResourcesLoad.LoadUI_RemovePanel<UIMercenaryTalk>();
                    ResourcesLoad.AddToParent<UIMercenaryTalk>(UIMain.m_UIMain.m_MercenaryTalkRoot, m_UIMercenary);
                    UIHelper.SetLabelText(m_UIMercenary.m_MercenaryLable, LanguageParser.TranslateLanguageID("Novice_Teach_04"));

                    Animator temp_Anima = m_UIMercenary.GetComponent<Animator>();
                    temp_Anima.enabled = true;

                    firstReload = false;
                }
            }
        }

        if (!is_reload)
        {
            UIHelper.SetLabelText(m_bullet_num_label, bullet_count.ToString());
            m_bullet.fillAmount = (float)bullet_count / bullets_capacity;
            m_shellcase.fillAmount = 1 - m_bullet.fillAmount;
            // The colour tween is stopped here and re-enabled only when a low threshold is
            // crossed.
            m_bulletTweenColor.enabled = false;

            // Reaching capacity resets every tint to full.
            if (bullet_count == bullets_capacity)
            {
                m_bullet.color = m_FullColor;
                m_BulletICON.color = m_FullColor;
                m_Color = m_FullColor;
                m_bullet_num_label.color = m_FullColor;
            }

            // capacity/2 is integer division before /1.2. For 30, the empty tint applies below
            // 12.5 (12 or fewer) and the half tint below 30/1.7 ≈ 17.6 (13 to 17). Counts 18 to 29
            // keep whatever tint was last set.
            if (bullet_count < bullets_capacity / 2 / 1.2)
            {
                m_bullet_num_label.color = m_EmptColor;
                m_bulletTweenColor.Reset();
                m_bulletTweenColor.from = m_HalfColor;
                m_bulletTweenColor.to = m_EmptColor;
                m_NewColor = m_EmptColor;
                m_BulletICON.color = m_EmptColor;
                m_Color = m_EmptColor;
                m_bulletTweenColor.enabled = true;
            }
            else if (bullet_count < bullets_capacity / 1.7)
            {
                m_bullet_num_label.color = m_HalfColor;
                m_bulletTweenColor.Reset();
                m_bulletTweenColor.from = m_FullColor;
                m_bulletTweenColor.to = m_HalfColor;
                m_NewColor = m_HalfColor;
                m_BulletICON.color = m_HalfColor;
                m_Color = m_HalfColor;
                m_bulletTweenColor.enabled = true;

            }

            float m_SinResult = Mathf.Sin(Mathf.PI * (22f - (44 * m_shellcase.fillAmount)) / 180) * 270f;
            float m_CosResult = Mathf.Cos(Mathf.PI * (22f - (44 * m_shellcase.fillAmount)) / 180) * 270f;
            m_num_label_root.transform.localPosition = new Vector3(m_CosResult, m_SinResult, 0);
        }
        else
        {
            // A completed reload shows a full clip: capacity in the label, fill 1, full tint, and
            // the label back at +22°.
            UIHelper.SetLabelText(m_bullet_num_label, bullets_capacity.ToString());
            m_bulletTweenColor.enabled = false;
            m_bullet.fillAmount = 1;
            m_bullet.color = m_FullColor;
            m_BulletICON.color = m_FullColor;
            m_Color = m_FullColor;

            m_shellcase.fillAmount = 0;
            m_bullet_num_label.color = m_FullColor;
            float m_SinResult = Mathf.Sin(Mathf.PI * (22f - (44 * m_shellcase.fillAmount)) / 180) * 270f;
            float m_CosResult = Mathf.Cos(Mathf.PI * (22f - (44 * m_shellcase.fillAmount)) / 180) * 270f;
            m_num_label_root.transform.localPosition = new Vector3(m_CosResult, m_SinResult, 0);
        }
    }
}
