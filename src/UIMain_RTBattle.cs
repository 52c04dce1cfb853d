/*
 * Runs the PVP battle HUD: kill and death digits and a kill feed of at most three entries. OnEvent
 * turns a kill event into a new feed entry below the others. Every ten seconds Update removes the
 * oldest entry by calling hide on all entries and sliding the feed container up one row. The
 * listener is registered in Start and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using NEventSystem;
using UnityEngine;

public class UIMain_RTBattle : MonoBehaviour, ffIEventListener {
    [SerializeField]
    private UISprite kill_count;
    [SerializeField]
    private UISprite dead_count;
    public UILabel m_guize;    
    public GameObject m_killInfo_gameobject;
    /// <summary>
    /// Row number given to the next entry; the shown code only increments it.
    /// </summary>
    private int killinfo_index;
    /// <summary>
    /// Row number passed to hide at the next removal, incremented after each one.
    /// </summary>
    private int killinfo_remove_index;
    private float cur_time;
    private TweenPosition tween_p;
    private int max_killinfo_count = 3;
    private float hide_time = 10f;
    void OnDestroy() {
        UIManager.DelEventListener( this );
    }

	void Start () {
        UIManager.AddEventListener( this );
        switch ( GameMode.CurGameMode ) {
            case eGameMode.PVP1: {
                    UIHelper.SetLabelText( m_guize, LanguageParser.TranslateLanguageID( "99000030" ) );
                }
                break;
        }
    }

    public void UpdateKillDead() {
        // The sprite name is the prefix plus the count, so 3 kills selects shuzi3.
        UIHelper.SetSprite( kill_count, "shuzi" + RTGame.hero_role_info.kill_count, null, false );
        UIHelper.SetSprite( dead_count, "shuzi" + RTGame.hero_role_info.dead_count, null, false );
    }
	void Update () {
        UIMain_Killinfo[] killinfo_list = m_killInfo_gameobject.GetComponentsInChildren<UIMain_Killinfo>( true );
        // The timer only advances while at least one entry exists.
        if ( killinfo_list.Length > 0 ) {
            cur_time += Time.deltaTime;
            if ( cur_time >= hide_time ) {
                cur_time -= hide_time;
                for ( int i = 0; i < killinfo_list.Length; i++ ) {
                    killinfo_list[i].hide( killinfo_remove_index );
                }
                killinfo_remove_index++;
                // An unfinished slide is stopped and the container is snapped to its target.
                // Removal 2 starts from y -5 and tweens to 40, so the container keeps pace with
                // the rows 45 units apart.
                if ( tween_p != null ) {
                    tween_p.enabled = false;
                    m_killInfo_gameobject.transform.localPosition = new Vector3( 465, -50 + 45 * ( killinfo_remove_index - 1 ) );
                }
                tween_p = TweenPosition.Begin( m_killInfo_gameobject, 0.5f, new Vector3( 465, -50 + 45 * killinfo_remove_index ) );
            }
        }
	}

    #region 系统 接口实现
    public string ListenerName() {
        return GetType().FullName;
    }

    public void OnEvent( string event_name, object event_sender, object event_args ) {
       
        if ( event_name == "EVENT_UI_PVP_KILLINFO" ) {
            List<int> event_args_list = (List<int>)event_args;
            string killer_name = String.Empty;
            int killer_camp = 0;
            string dier_name = String.Empty;
            int dier_camp = 0;
            // Item 0 is the killer's unique id. If it is the local player, the hero killed the
            // opponent; otherwise the opponent killed the hero. Item 2 is the kill type.
            if ( event_args_list[0] == RTData.Instance.playerUniqueId ) {
                killer_name = RTGame.hero_role_info.playerName;
                dier_name = RTGame.opp_role_info.playerName;
                killer_camp = RTGame.hero_role_info.camp;
                dier_camp = RTGame.opp_role_info.camp;
            } else {
                killer_name = RTGame.opp_role_info.playerName;
                dier_name = RTGame.hero_role_info.playerName;
                killer_camp = RTGame.opp_role_info.camp;
                dier_camp = RTGame.hero_role_info.camp;
            }
            UIMain_Killinfo[] killinfo_list = m_killInfo_gameobject.GetComponentsInChildren<UIMain_Killinfo>( true );
            // With three entries shown, cur_time is set past hide_time so Update removes the
            // oldest entry at once; 20 minus 10 leaves 10, so the next frame's Update removes
            // another.
            if ( killinfo_list.Length >= max_killinfo_count ) {
                cur_time = 20;
                Update();
            }
            UIMain_Killinfo killinfo_object = ResourcesLoad.LoadUI_RemovePanel<UIMain_Killinfo>( "UIMain" );
            ResourcesLoad.AddToParent<UIMain_Killinfo>( m_killInfo_gameobject, killinfo_object );
            killinfo_object.show( killer_name, killer_camp, dier_name, dier_camp, event_args_list[2], killinfo_index );
            killinfo_index++;
        }
    }
    #endregion
}
