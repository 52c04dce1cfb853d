/*
 * Receives animation key frame events on the player model. Only the death key does anything: it
 * opens the revive purchase UI under the main UI's center anchor.
 */
using UnityEngine;

public class PlayerAnimationKeyFrame : MonoBehaviour
{
    public PlayerController playerCtrl;

    public void OnSquatToStandKeyFrameEvent()
    {
    }

    public void OnChangeGunKeyFrameEvent()
    {
    }

    public void OnReloadKeyFrameEvent()
    {
    }

    //此函数为动画事件回调，如果名字修改需要修改动画中的动画事件！
    void OnDieAnimationKey()
    {
        // Skipped when there is no controller, when the player is already marked dead, or in PvP.
        if (playerCtrl == null || playerCtrl.IsDead || GameMode.IsPVP)
        {
            return;
        }

        GameObject uiBattleAlive = UIManager.ShowUI("UIBattleAlive", false, false);
        uiBattleAlive.transform.SetParent(UIMain.m_UIMain.anchorNonbattleCenter, false);
        UIBattleAlive battleAlive = uiBattleAlive.GetComponent<UIBattleAlive>();
        battleAlive.ShowAlvieBuy(playerCtrl.dead_count);
    }
}
