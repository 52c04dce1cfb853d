/*
 * PVP result screen. Show picks a win or failure banner from the local hero role, writes both
 * sides' kill counts, and fills the first player row of each side from the message's hero and opp
 * entries. Continue loads the GameFunction scene.
 */
using UnityEngine;
using LS;

public class UIPVPWin : UIBase 
{
    public GameObject[] m_bluePlayer_gameobject;
    public GameObject[] m_redPlayer_gameobject;

    public UILabel m_blueKill_label;
    public UILabel m_redKill_label;

    public UISprite m_result_sprite;

    public UIButton m_continue_button;

    void Start()
    {
        RegisterEvent();
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(m_continue_button.gameObject, OnClickContinueBtn);
    }

    void OnClickContinueBtn(GameObject go)
    {
        // Stored in a static field before the load, so the value is still set when the
        // GameFunction scene starts.
        UIFunctionRoot.mTurnUI = TurnUI.uiPersonvPerson;
        UIHelper.LoadLevel("GameFunction", 0);
    }
    
    public void Show(MsgRTBattleSettle msg)
    {
        if (RTGame.hero_role_info.IsWinner())
            UIHelper.SetSprite(m_result_sprite, "PVP_Win");
        else
            UIHelper.SetSprite(m_result_sprite, "PVP_Failure");
        UIHelper.SetLabelText(m_blueKill_label, msg.hero.kill_count.ToString());
        UIHelper.SetLabelText(m_redKill_label, msg.opp.kill_count.ToString());

        // Only element 0 of each side's array is filled and activated; other rows keep their
        // prefab state.
        UIPVPWinPlayer pvpwinplayer = m_bluePlayer_gameobject[0].GetComponent<UIPVPWinPlayer>();
        pvpwinplayer.gameObject.SetActive(true);
        pvpwinplayer.Show(msg.hero.name, msg.hero.kill_count, msg.hero.dead_count, msg.hero.exp);

        UIPVPWinPlayer pvpwinplayer1 = m_redPlayer_gameobject[0].GetComponent<UIPVPWinPlayer>();
        pvpwinplayer1.gameObject.SetActive(true);
        pvpwinplayer1.Show(msg.opp.name, msg.opp.kill_count, msg.opp.dead_count, msg.opp.exp);
    }

}
