/*
 * Shows one kill-feed entry and removes it in two stages. show moves the entry from x -100 to x 0
 * on its row, fills in the killer and victim names, and marks each side blue when its camp equals
 * the local player's camp and red otherwise. hide fades all child sprites and labels, plus one
 * child texture, to transparent, and Update destroys the object once hide_time has passed. A
 * second hide call during the fade destroys it at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMain_Killinfo : MonoBehaviour {
    public UILabel m_kill_name_label;
    public UISprite m_kill_camp_sprite;
    public UILabel m_die_name_label;
    public UISprite m_die_camp_sprite;
    public UISprite m_kill_type_sprite;
    public TweenPosition m_tween_p;
    private TweenPosition tween_p;
    /// <summary>
    /// Row number set by show; rows sit 45 units apart going down, so row 2 is placed at y -90.
    /// </summary>
    private int info_index = 0;
   
    private bool start_hide = false;
    private float cur_hide_time = 0f;
    /// <summary>
    /// Length of the fade and of the wait before Update destroys the object, in seconds.
    /// </summary>
    private float hide_time = 0.5f;
    private float insert_time = 0.2f;

    private List<TweenAlpha> tween_a_list = new List<TweenAlpha>();


    void Start() {
    }

    void Update () {
        if ( start_hide ) {
            cur_hide_time += Time.deltaTime;
            if ( cur_hide_time >= hide_time ) {
                Destroy( gameObject );
            }
        }
    }
    
    public void show(string k_name, int k_camp, string d_name, int d_camp, int k_type, int index ) {
        info_index = index;
        gameObject.transform.localPosition = new Vector3( -100, index * -45, 0 );
        m_tween_p = TweenPosition.Begin( gameObject, insert_time, new Vector3( 0, index * -45, 0 ) );
        int user_camp = RTData.Instance.camp;
        UIHelper.SetLabelText( m_kill_name_label, k_name );
        if ( k_camp == user_camp ) {
            UIHelper.SetSprite( m_kill_camp_sprite, "blueteam" );
        } else {
            UIHelper.SetSprite( m_kill_camp_sprite, "redteam" );
        }

        UIHelper.SetLabelText( m_die_name_label, d_name );
        if ( d_camp == user_camp ) {
            UIHelper.SetSprite( m_die_camp_sprite, "blueteam" );

        } else {
            UIHelper.SetSprite( m_die_camp_sprite, "redteam" );
        }
        // Kill type 1 picks the headshot sprite; any other value falls back to the plain kill
        // sprite.
        switch ( k_type ) {
            case 1:
                UIHelper.SetSprite( m_kill_type_sprite, "HEAD_shoot" );
                break;
            default:
                UIHelper.SetSprite( m_kill_type_sprite, "KILL_player" );
                break;
        }
    }

    public void hide(int remove_index) {

        // Calls whose index is lower than this row's are ignored, so only the row being removed
        // and older rows respond.
        if ( remove_index < info_index ) {
            return;
        }
        if ( !start_hide ) {
            UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();

            for ( int i = 0; i < sprites.Length; i++ ) {
                tween_a_list.Add( TweenAlpha.Begin( sprites[i].gameObject, hide_time, 0 ) );
            }

            UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
            for ( int i = 0; i < labels.Length; i++ ) {
                tween_a_list.Add( TweenAlpha.Begin( labels[i].gameObject, hide_time, 0 ) );
            }
            UITexture texture = gameObject.GetComponentInChildren<UITexture>();
            if ( texture != null ) {
                tween_a_list.Add( TweenAlpha.Begin( texture.gameObject, hide_time, 0 ) );
            }
            start_hide = true;
        } else {
            for ( int i = 0; i < tween_a_list.Count; i++ ) {
                tween_a_list[i].enabled = false;
            }
            tween_a_list.Clear();
            Destroy( this.gameObject );
        }
    }
}
