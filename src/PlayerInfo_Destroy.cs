/*
 * Holds static state for the Destroy battle mode. OnInit seeds the remaining entries and the best
 * score, and OnEnter switches the game mode and loads the configured level. OnRecvSettleResult
 * applies the leave message, hands its drops to UIWin_Destroy and notifies GameManager when one
 * exists.
 */
using LS;
using UnityEngine;

public static class PlayerInfo_Destroy
{
    private static int _consume = 0;
    public static int consume { get { return _consume; } }
    private static int _score;
    public static int score { get { return _score; } }
    private static int _templateid;
    public static int templateid { get { return _templateid; } }
    private static bool _isOpen;
    public static bool isOpen
    {
        get
        {
            if (!_isOpen)
            {
                _isOpen = TeachController.IsComplete(E_Teach.openSystemHuiMie);
            }
            return _isOpen;
        }
    }


    public static void OnInit(LSDestroyModuleData data)
    {
        _consume = data.leftEnterCount;
        _score = data.highestScore;
    }


    public static void OnEnter(int templateid)
    {
        DestroyBattleConfig db_config;
        // An unknown template id leaves the stored template, the game mode and the scene
        // untouched.
        if (DestroyBattleConfigRead.GetDestroyBattleConfig(templateid, out db_config))
        {
            _templateid = templateid;
            GameMode.CurGameMode = eGameMode.DestroyBattle;
            UIHelper.LoadLevel(db_config.m_LevelName, E_BackgroundType.MultiPlayerBackground);
        }

    }


    public static void OnRecvSettleResult(MsgLeaveDestroy msg)
    {
        _consume = msg.leftEnterCount;
        // Keeps only the best score, so a lower settled score (800 against a stored 1200, say) is
        // ignored.
        if (msg.score > _score)
            _score = msg.score;
        _templateid = 0;

        UIWin_Destroy.dropItems = msg.addItemsList;

        if (GameManager.Instance != null)
            GameManager.Instance.OnResponseFinishMission();
    }
}
