/*
 * Sniper HUD with a single crosshair and lock box, a ring of per-round segments, a three-bar
 * overload meter refilled after each shot, and a hit marker. InitBullets builds the ring once, one
 * SniperBullet per round. UpdateBullets switches segments off from the end as the clip empties and
 * back on after a reload. OnFire starts a coroutine that refills the overload bars over the
 * weapon's shoot interval. During max armor the ring is hidden and a green "MAX" with a countdown
 * is shown; when the ending flag is set, Update puts the last recorded count back in the label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMain_Gun_Sniper : UIMain_Gun_Base
{
    public UISprite m_aimCenter;
    public TweenAlpha m_OnHitEnemy;

    public GameObject m_IsLockedRoot;
    public TweenAlpha m_IsLockedBox;
    public UISprite m_OverLoadOne;
    public UISprite m_OverLoadTwo;
    public UISprite m_OverLoadThree;
    public UILabel m_OverLoadPercent;
    public GameObject m_bulletRoot;
    public UILabel m_bullet_num_label;
    public GameObject m_BulletICON;

    public UISprite m_OneShow;

    /// <summary>
    /// Ring segments; index i stands for round i+1, so the highest indices go dark first.
    /// </summary>
    private List<SniperBullet> uiBullets = new List<SniperBullet>();

    [HideInInspector]
    private int m_Now_Bulletcount = -1;
    public override void Init(WeaponBattle weapon, UIMain pUIMain)
    {
        base.Init(weapon, pUIMain);
    }
    void Update()
    {
        base.Update();
        // One-off restore of the label after max armor, after which the flag is cleared.
        if (m_IsMaxArmorOver)
        {
            m_bullet_num_label.fontSize = 20;
            UIHelper.SetLabelText(m_bullet_num_label,m_Now_Bulletcount.ToString ());
            m_IsMaxArmorOver = false;
        }
    }

    public override void OnShown()
    {
        base.OnShown();
        UIHelper.SetVisible(m_OverLoadOne, true);
        UIHelper.SetVisible(m_OverLoadTwo, true);
        UIHelper.SetVisible(m_OverLoadThree, true);
        // A fresh display starts with the meter full.
        UIHelper.SetLabelText(m_OverLoadPercent, "100%");
    }

    public override void OnCrossEnemy(WeaponBattle weapon, int aim_enemy_state)
    {
        Color color;
        switch (aim_enemy_state)
        {
            case 0:
                color = Color.white;
                break;
            default:
                color = Color.red;
                break;
        }
        UIHelper.SetSpriteColor(m_aimCenter, color);
        m_IsLockedBox.Reset();
        // When not aimed at an enemy, the lock marker is hidden and the box fades out; when aimed,
        // it fades in. The Reset above makes each fade restart from its from value.
        if (color == Color.white)
        {
            UIHelper.SetVisible(m_IsLockedRoot, false);
            m_IsLockedBox.from = 1;
            m_IsLockedBox.to = 0;
            m_IsLockedBox.enabled = true;
        }
        else
        {
            m_IsLockedBox.from = 0;
            m_IsLockedBox.to = 1;
            m_IsLockedBox.enabled = true;
            UIHelper.SetVisible(m_IsLockedRoot, true);
            UIHelper.SetVisible(m_IsLockedBox.gameObject, true);
        }
    }

    public override void OnFire()
    {
        base.OnFire();
        // Unity cannot start a coroutine on an inactive object, so the meter refill is skipped
        // while hidden.
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(doShowOverLoadTime(m_weapon.shoot_interval));
        }
    }

    public override void OnHitEnemy()
    {
        m_OnHitEnemy.Reset();
        m_OnHitEnemy.from = 0;
        m_OnHitEnemy.to = 1;
        m_OnHitEnemy.enabled = true;
        // Registered with oneShot true, so the hide callback runs once per hit and does not
        // accumulate.
        EventDelegate.Add(m_OnHitEnemy.onFinished, OnHitEnemy_TweenOver, true);
        UIHelper.SetVisible(m_OnHitEnemy.gameObject, true);
    }

    private void OnHitEnemy_TweenOver()
    {
        UIHelper.SetVisible(m_OnHitEnemy.gameObject, false);
    }

    IEnumerator doShowOverLoadTime(float shoot_interval)
    {
        UIHelper.SetVisible(m_OverLoadOne, false);
        UIHelper.SetVisible(m_OverLoadTwo, false);
        UIHelper.SetVisible(m_OverLoadThree, false);
        // All bars stay hidden for one frame before the refill begins.
        yield return null;
        int m_Percent = 0;
        float passed_time = 0;
        while (passed_time < shoot_interval)
        {
            passed_time += Time.deltaTime;
            // The +5 makes the meter lead slightly. With a 1 s interval, bar one shows after about
            // 0.36 s (41%), bar two after 0.66 s (71%), and all three with 100% from about 0.95 s,
            // when the loop stops. A shoot_interval of zero or less skips the loop and leaves the
            // bars hidden.
            m_Percent = (int)(100 * passed_time / shoot_interval) + 5;
            if (m_Percent > 40)
            {
                UIHelper.SetVisible(m_OverLoadOne, true);
                if (m_Percent > 70)
                {
                    UIHelper.SetVisible(m_OverLoadTwo, true);
                    if (m_Percent >= 100)
                    {
                        m_Percent = 100;
                        UIHelper.SetVisible(m_OverLoadThree, true);
                        UIHelper.SetLabelText(m_OverLoadPercent,string.Format("{0}%", m_Percent));
                        break;
                    }
                }
            }
            UIHelper.SetLabelText(m_OverLoadPercent, string.Format("{0}%", m_Percent));
            yield return null;
        }
    }

    protected override void InitBullets(int bullet_count)
    {
        // Max armor shows a green "MAX" and countdown in place of the ammo icon, and hides the
        // ring.
        if (PlayerController.Instance.m_IsMaxArmor)
        {
            if (PlayerController.Instance.m_IsMaxArmor)
            {
                UIHelper.SetLabelText(m_bullet_num_label, "MAX");
                m_bullet_num_label.gameObject.transform.localPosition = new Vector3(0, -1, 0);
                m_bullet_num_label.fontSize = 22;
                UIHelper.SetVisible(m_Time,true);
                UIHelper.SetVisible(m_OneShow, true);
                m_OneShow.color = Color.green;
                UIHelper.SetVisible(m_BulletICON,false);
                UIHelper.SetLabelText(m_Time, (string.Format(LanguageParser.TranslateLanguageID("id#476"), (((int)(PlayerController.Instance.m_MaxArmorDuration - Time.realtimeSinceStartup)) + 1))));
                m_Time.color = Color.green;
                m_bullet_num_label.color = Color.green;
                for (int i = 0; i < uiBullets.Count; i++)
                {
                    UIHelper.SetVisible(uiBullets[i].gameObject, false);
                }
            }
            else
            {
                m_bullet_num_label.gameObject.transform.localPosition = new Vector3(-6, -1, 0);
                m_bullet_num_label.color = Color.white;
                UIHelper.SetLabelText(m_bullet_num_label, "∞");
                UIHelper.SetVisible(m_BulletICON, true);
                UIHelper.SetVisible(m_OneShow, false);
                UIHelper.SetVisible(m_Time, false);
            }
        }
        else
        {
            UIHelper.SetVisible(m_BulletICON, true);
            UIHelper.SetVisible(m_OneShow, false);
            UIHelper.SetVisible(m_Time, false);
            m_bullet_num_label.gameObject.transform.localPosition = new Vector3(-6, -1, 0);
            m_bullet_num_label.color = Color.white;
            UIHelper.SetLabelText(m_bullet_num_label, bullet_count.ToString());
            // Each segment covers 1/count of the ring and is turned −360/count degrees per index.
            // With 5 rounds, each covers 0.2 and they sit at 0°, −72°, −144°, −216° and −288°.
            float piece = 1f / bullet_count;
            float interval = -360f / bullet_count;
            // Segments are created only on the first call; later calls just show the existing
            // ones, so the first capacity fixes the ring size.
            if (uiBullets.Count == 0)
            {
                for (int i = 0; i < bullet_count; i++)
                {
                    SniperBullet sb = ResourcesLoad.LoadUI_RemovePanel<SniperBullet>();
                    ResourcesLoad.AddToParent(m_bulletRoot, sb.gameObject);
                    sb.init(piece, interval * i);
                    uiBullets.Add(sb);
                }
            }
            else
            {
                for (int i = 0; i < uiBullets.Count; i++)
                {
                    UIHelper.SetVisible(uiBullets[i].gameObject, true);
                }
            }
        }
    }

    protected override void UpdateBullets(int bullet_count, bool is_reload)
    {
        m_Now_Bulletcount = bullet_count;
        if (PlayerController.Instance.m_IsMaxArmor)
        {
            return;
        }
        if (!is_reload)
        {
            UIHelper.SetLabelText(m_bullet_num_label, bullet_count.ToString());
            // Turns off segments from the end down to index bullet_count: with 5 segments and 3
            // rounds, indices 4 and 3 go dark.
            for (int i = uiBullets.Count - 1; i > bullet_count - 1; i--)
            {
                uiBullets[i].setState(false);
            }
        }
        else
        {
            // After a reload the label shows the segment count rather than bullet_count, and every
            // segment lights again.
            UIHelper.SetLabelText(m_bullet_num_label, uiBullets.Count.ToString());
            for (int i = 0; i < uiBullets.Count; i++)
            {
                uiBullets[i].setState(true);
            }
        }
    }
}
