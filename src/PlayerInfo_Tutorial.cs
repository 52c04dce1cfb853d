/*
 * Tracks which tutorials the player has finished and which one is active. Completion comes in
 * through InitTutorialStatus and is updated locally by UpdateTutorialFinished. The name tutorial
 * is the exception: it is judged only by whether PlayerInfo.nickname is set. NextAvailableTutorial
 * is the only method here that chooses a tutorial to activate.
 */
using System.Collections.Generic;
using NEventSystem;
using UnityEngine;
using LS;

public static class PlayerInfo_Tutorial
{
    /// <summary>
    /// Holds a finished flag per tutorial type. ClearTutorial empties it and InitTutorialStatus
    /// fills it.
    /// </summary>
    private static Dictionary<TutorialType, bool> dictTutorialStatus = new Dictionary<TutorialType, bool>();

    /// <summary>
    /// Tutorial_Invalid means no tutorial is running.
    /// </summary>
    private static TutorialType activedTutorialType = TutorialType.Tutorial_Invalid;


    public static int TUTORIAL_BUY_SNIPER_ITEM_ID = 1000;
    public static int SYNTHESIS_ITEM_TEMPLATE_ID = 6007;

    public static int EQUIP_WEAPON = -1;

    /// <summary>
    /// Types with no recorded status count as finished, so only tutorials explicitly initialized to
    /// 0 report unfinished.
    /// </summary>
    public static bool IsTutorialFinished(TutorialType tutorialType, int value = 1)
    {
        if (tutorialType == TutorialType.Tutorial_Name)
        {
            return !string.IsNullOrEmpty(PlayerInfo.nickname);
        }
        if (dictTutorialStatus.ContainsKey(tutorialType))
        {
            return dictTutorialStatus[tutorialType];
        }
        return true;
    }

    /// <summary>
    /// Also re-enables red dots through UIManager. Finishing Tutorial_1101 marks
    /// Tutorial_1101_AvoidGrenades finished too. The active tutorial is cleared only if it is the
    /// one just finished.
    /// </summary>
    public static void UpdateTutorialFinished(TutorialType tutorialType)
    {
        RedDotCtrl.isHide = false;
        UIManager.TriggerEventListener("EVENT_UI_RED_DOT_ALL_STATE", null, true);

		dictTutorialStatus[tutorialType] = true;
        if (tutorialType == TutorialType.Tutorial_1101 &&
            IsTutorialFinished(TutorialType.Tutorial_1101_AvoidGrenades, 1) == false)
        {
            dictTutorialStatus[TutorialType.Tutorial_1101_AvoidGrenades] = true;
        }

        if (activedTutorialType == tutorialType)
        {
            activedTutorialType = TutorialType.Tutorial_Invalid;
        }
    }

    public static void ClearTutorial()
    {
        dictTutorialStatus.Clear();
    }

    /// <summary>
    /// Any nonzero value means finished.
    /// </summary>
    public static void InitTutorialStatus(TutorialType tutorialType, int value)
    {
        dictTutorialStatus[tutorialType] = (value != 0);
    }

    public static TutorialType ActivedTutorialType
    {
        get
        {
            return activedTutorialType;
        }
        set
        {
            activedTutorialType = value;
        }
    }

    public static bool IsTutorialTypeActiving(TutorialType tutorialType)
    {
        return (activedTutorialType == tutorialType);
    }

    public static bool NoTutorialTypeActiving()
    {
        return activedTutorialType == TutorialType.Tutorial_Invalid;
    }

    public static void ClearActivingTutorialType()
    {
        activedTutorialType = TutorialType.Tutorial_Invalid;
    }

    /// <summary>
    /// Activates the name tutorial while the nickname is empty. In every other case, no tutorial is
    /// left active.
    /// </summary>
    public static void NextAvailableTutorial(string where)
    {
        if (IsTutorialFinished(TutorialType.Tutorial_Name) == false &&
            string.IsNullOrEmpty(PlayerInfo.nickname))
        {
            activedTutorialType = TutorialType.Tutorial_Name;
            return;
        }

		activedTutorialType = TutorialType.Tutorial_Invalid;
        return;
    }
}
