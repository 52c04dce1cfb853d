/*
 * Persists across scene loads and turns an Escape key release into a platform exit prompt or an
 * in-battle pause dialog, depending on game mode and scene. The dialog's left button leaves the
 * current battle with a mode-specific server message and loads GameFunction. Its right button
 * resumes play and closes the dialog.
 */
using UnityEngine;
using LS;

/// <summary>
/// 按一下ESC键弹出暂停对话框
/// </summary>
[AddComponentMenu("Scripts/UI/EscapeKeyHandler")]
public class EscapeKeyHandler : MonoBehaviour
{
    public EscapeKeyHandler()
    {

    }

	void Start()
	{
        GameObject.DontDestroyOnLoad(this.gameObject);
	}

	void Update()
	{
        // GetKeyUp fires once per press, on release; nothing happens while a bullet effect plays
        // or in GamePreLoad.
        bool keyESCPressed = Input.GetKeyUp(KeyCode.Escape);
        if (keyESCPressed && !GameMode.IsBulletPlayingEffect)
        {
            // loadingScene时ESC不起作用
            if (Application.loadedLevelName == "GamePreLoad")
                return;

            // Tested first, so any mode inside the GameFunction scene gets ExitWithUI rather than
            // the pause dialog.
            if (GameMode.CurGameMode == eGameMode.Peace || Application.loadedLevelName == "GameFunction")
            {   // 和平时期游戏后台化
                IChannel.instance.ExitWithUI();
            }
			else if ( GameMode.CurGameMode == eGameMode.NormalBattle)
			{   // 闯关模式，允许点击暂停
				// In NormalBattle the dialog only opens once Tutorial_Name is finished.
				if(PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_Name))
				{
					ShowPauseMessageBox();
				}
			}
			else
            {   // 战斗时期弹出暂停
				ShowPauseMessageBox();
            }
        }

    }


    /// <summary>
    /// 点击ESC后弹出暂停对话框
    /// </summary>
    public static void ShowPauseMessageBox()
    {
        string title = LanguageParser.TranslateLanguageID("99990039");
        string content = LanguageParser.TranslateLanguageID("99990040");

        string leftBtnLabel = LanguageParser.TranslateLanguageID("99990041");
        string rightBtnLabel = LanguageParser.TranslateLanguageID("99990042");

        string thirdBtnLabel = null;

        UIHelper.showMessageBox(title, content, leftBtnLabel, rightBtnLabel, thirdBtnLabel,
                                                            ExitBattleGame, PauseRightBtn, Vector3.zero);

		// Only NormalBattle pauses here, matching ExitBattleGame and PauseRightBtn, which resume
		// only in that mode.
		if ( GameMode.CurGameMode == eGameMode.NormalBattle )
			GameManager.PauseGame();
    }

    public static void ExitBattleGame()
    {
        if (GameMode.CurGameMode == eGameMode.NormalBattle)
        {
            GameManager.ResumeGame();
            if (null != GameManager.Instance)
            {
				MsgLeaveStoryLevel msg = new MsgLeaveStoryLevel();
				msg.difficulty_area_level_id = PlayerInfo.CurrentDifficultyAreaLevelId;
				msg.starRank = -1;
				LS.LocalServer.Inst.Request( msg );
            }
        }
        else if (GameMode.CurGameMode == eGameMode.DestroyBattle)
        {
            MsgLeaveDestroy msg = new MsgLeaveDestroy();
            msg.settle_type = 0;
            msg.templateid = PlayerInfo_Crazy._templateid;
            LS.LocalServer.Inst.Request(msg);
        }
        else if (GameMode.CurGameMode == eGameMode.CrazyBattle)
        {
			
            MsgLeaveCrazy msg = new MsgLeaveCrazy();
            msg.settle_type = 0;
            msg.templateid = PlayerInfo_Crazy._templateid;
            LS.LocalServer.Inst.Request(msg);
        }
        else if (GameMode.IsPVP)
        {
            // isGameOver keeps the run-away sync from being sent more than once.
            if (!RTData.Instance.isGameOver)
            {
                RTData.Instance.Sync(RT_SYNC.RT_SYNC_RunAway, null);
                RTData.Instance.isGameOver = true;
            }
            UIFunctionRoot.mTurnUI = TurnUI.uiPersonvPerson;
        }

        // Every path ends here, switching to Peace and loading GameFunction even when no mode
        // branch matched.
        GameMode.CurGameMode = eGameMode.Peace;
        UIHelper.LoadLevel("GameFunction");
    }

    private static void PauseRightBtn()
    {
        if (GameMode.CurGameMode == eGameMode.NormalBattle)
        {
            GameManager.ResumeGame();
        }
        UIManager.HideUI("UITip");
    }

}
