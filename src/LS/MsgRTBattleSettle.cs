/*
 * Applies a PvP settlement reply on the client. A nonzero result saves the PvP record and ends the
 * match state, then plays the win or loss effect. After a delayed callback it hides the main UI,
 * opens the result screen with this message, and pauses the game at frame end.
 */
using UnityEngine;

namespace LS
{
    // /////////////////-战斗核心接口-///////////////////////////
    // 战斗结束-结算
    public class MsgRTBattleSettle : MsgBase
    {
        public int kill_count;                          // 击杀数
        public int dead_count;                          // 死亡次数
        public int result;                              // 战斗结果  1(胜利) 2(失败)
        public RTBattleSettleRole hero = new RTBattleSettleRole();    // 主玩家信息
        public RTBattleSettleRole opp = new RTBattleSettleRole();     // 对方玩家信息
        public LSRTBattleModuleData rtbattleData;

        public MessageType MessageType() { return LS.MessageType.MT_RTBattleSettke; }

        public void OnResponse()
        {
            if (result == 0) return;

            // 更新战斗经验与战斗等级
            PlayerInfo.SaveRTBattleData(rtbattleData.pvpExp, rtbattleData.pvpLevel, (rtbattleData.pvpTotalCount > 0 ? rtbattleData.pvpWinCount * 100 / rtbattleData.pvpTotalCount : 100), LSRankMgrModule.Inst.PlayerPVPRank + 1);

            RTData.Instance.isGameOver = true;
            GameManager.Instance.isTheGame = false;
            GameManager.ResumeGame();

            UIMain.m_UIMain.showPVPResultEffect(result == 1);

            // Scheduled with a delay of 3.0, so the result effect plays before the result screen
            // replaces the main UI.
            GameManager.DelayDo(() =>
            {
                UnityEditorDebugLog.PrintLog("MsgRTBattleSettle.OnResponse: GameManager.DelayDo");
                UIHelper.SetVisible<UIFunctionRoot>(UIFunctionRoot.Instance, true);
                UIFunctionRoot.Instance.uiTopRootNode.SetActive(false);
                UIFunctionRoot.Instance.SetAudioLitenserEnable(false);
                UIManager.SetUIVisible(UI_Name.UIMain, false);

                // 弹出结算界面
                GameObject UIObj = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, UI_Name.UIPVP_Win);
                // The result screen receives this message so it can show the hero and opp rows
                // filled by the server.
                UIObj.GetComponent<UIPVPWin>().Show(this);

                GameManager.PaseGame_AtFrameEnd();
            }, 3.0f);
        }
    }
}
