/*
 * Drives the lobby through scripted Play commands and checks screen text, PlayerInfo fields and
 * the saved JSON for daily tasks, rankings, PVP chests, mode entry screens and the seven-day login
 * tab. Each test runs inside Isolated, often seeds a save with WriteSave before
 * StartToEnterButton, then enters the home with btnEnterGame and a five-second wait. Between
 * script steps the tests call the LS modules directly, such as raising a statistics counter or
 * adding a chest point, to reach states the UI alone would take long to build. PvpModesOpen is the
 * save fragment that the chest and mode tests start from.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LobbyTasksChestsAndModesTests : GameTest
{
    /// <summary>
    /// A module fragment with no enclosing braces, holding star ranks for three levels and no area
    /// awards; callers join further modules onto it with a leading comma.
    /// </summary>
    const string PvpModesOpen = "\"LS.LSStoryLevelModule\":{\"dictStarRank\":{\"3101\":1,\"3102\":1,\"3103\":1},\"dictAreaStarAward\":{}}";

    [Fact]
    public void TasksFinishADailyTaskTakeAVibrancyStageAndGoToALevel() => Isolated(() =>
    {
        StartToEnterButton();
        Play("click btnEnterGame\nwait 5\nclick Task\nwait 1");
        // three levels cleared (the story level's leave counts each) finish daily task 101: 20 vibrancy, 300 gold
        LS.GameStatistics.Instance.IncCounter("PASS_BARRIER", 3);
        // show prints the visible widgets as lines like "label name: text", which the asserts
        // below search as plain substrings.
        string shown = Play("click btnDaily\nwait 1\nclick DoneBtn\nwait 1\nclick Stage1\nwait 3\nshow");

        Assert.Contains("label labelVibrant: 20", shown);
        Assert.Equal(800, PlayerInfo.golds); // 300 from the task, 500 from the 20-point stage
        // Save returns the save file's JSON text, so the finished task and the taken vibrancy
        // stage are checked as they were stored.
        string save = Save();
        Assert.Contains("\"FinishedTasks\":[101]", save);
        Assert.Contains("\"VibrantTaked\":[20]", save);

        // main task 1 (clear level 1101) leads to the story map
        Assert.Contains("label Name: Clear the first level", Play("click btnMain\nwait 1\nshow"));
        // GoBtn on the main task is expected to close TaskSystem and open UISelect, the story map.
        Play("click GoBtn\nwait 1");
        Assert.True(UIManager.GetUIObject("UISelect").activeInHierarchy);
        // activeSelf reads the object's own flag, so this passes only when TaskSystem itself was
        // turned off, not merely hidden under an inactive parent.
        Assert.False(UIManager.GetUIObject("TaskSystem").activeSelf);
    });

    [Fact]
    public void RankingTabsShowThePvpAndPowerBoards() => Isolated(() =>
    {
        StartToEnterButton();
        // The PVP board is the tab the Ranking screen opens on.
        string pvp = Play("click btnEnterGame\nwait 5\nclick Ranking\nwait 1\nshow");
        Assert.Contains("label LDescOne: Falcon0", pvp);
        Assert.Contains("label LRank: 41", pvp); // a new player below the 40 robots
        string power = Play("click btnFighting\nwait 1\nshow");
        Assert.Contains("label LDescThree: 200000", power);
        // The power board shows the player's own fighting value from the account data, beside an
        // entry of 200000.
        Assert.Contains("label LDescThree: " + LS.LSAccountModule.Inst.GetAccountData().fighting, power);
        // The 41st-place row belongs to the PVP board only, so its absence shows the tab really
        // switched.
        Assert.DoesNotContain("label LRank: 41", power);
    });

    [Fact]
    public void APvpWinChestUnlocksAndOpensWithDiamonds() => Isolated(() =>
    {
        // Ten diamonds are enough for the instant open below, which spends 3.
        WriteSave(PvpModesOpen + ",\"LS.LSAccountModule\":{\"_diamonds\":10}");
        StartToEnterButton();
        Play("click btnEnterGame\nwait 5");
        LS.LSPvpChestModule.Instance.AddPoint(0); // a PVP win's point fills slot 0 (1 point needed)
        // The script opens PVP, clicks close, opens the Chest screen and unlocks the standby chest
        // in slot 0, which sets started.
        Play("click PVP\nwait 1\nclick close\nwait 2\nclick Chest\nwait 1\nclick standby_unlockButton\nwait 1");
        Assert.True(LS.LSPvpChestModule.Instance.rawDatas[0].started);

        // progress_instantOpenButton belongs to a chest that is already unlocking and pays
        // diamonds for the time left.
        string shown = Play("click progress_instantOpenButton\nwait 1\nshow");
        Assert.Contains("label uiName: Gold", shown); // the first pack, money
        Assert.True(LS.LSPvpChestModule.Instance.rawDatas[0].finished);
        Assert.Equal(3, LS.GameStatistics.Instance.GetCounter("SPEND_DIAMOND")); // 15 min left at 6 min a diamond
    });

    [Fact]
    public void AChestWhoseTimeIsUpOpensForFree() => Isolated(() =>
    {
        // a chest unlocked 1000 s ago; it takes 900 s
        WriteSave(PvpModesOpen + ",\"LS.LSPvpChestModule\":{\"rawDatas\":[{\"position\":0,\"chestId\":\"101\",\"started\":true,\"_startTime\":"
            + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1000) + "}]}");
        StartToEnterButton();
        // unlocking_continueButton belongs to a chest in the unlocking state; with more than its
        // 900 s gone, it opens without diamonds.
        string shown = Play("click btnEnterGame\nwait 5\nclick PVP\nwait 1\nclick Chest\nwait 1\nclick unlocking_continueButton\nwait 1\nshow");
        Assert.Contains("label uiName: Gold", shown);
        Assert.Contains("label Label: Continue", shown); // the dialog's button, from its language key
        Assert.True(LS.LSPvpChestModule.Instance.rawDatas[0].finished);
        Assert.Equal(0, LS.GameStatistics.Instance.GetCounter("SPEND_DIAMOND"));
        Assert.False(LS.LSPvpChestModule.Instance.EndOpen(0, 0, false, out _)); // an opened chest gives no second reward
    });

    [Fact]
    public void AChestDoesNotOpenWithoutTheDiamonds() => Isolated(() =>
    {
        // No diamond balance is saved, so the instant open below has none to spend.
        WriteSave(PvpModesOpen);
        StartToEnterButton();
        Play("click btnEnterGame\nwait 5");
        LS.LSPvpChestModule.Instance.AddPoint(0);
        Play("click PVP\nwait 1\nclick close\nwait 2\nclick Chest\nwait 1\nclick standby_instantOpenButton\nwait 1");
        // Without diamonds, the instant open shows UIQuickBuy and leaves the chest unfinished.
        Assert.True(UIManager.GetUIObject("UIQuickBuy").activeInHierarchy);
        Assert.False(LS.LSPvpChestModule.Instance.rawDatas[0].finished);
    });

    [Fact]
    public void ModeScreensShowTheirPlaysAndLeadToStandBy() => Isolated(() =>
    {
        // signed in today, so the home shows no sign-in popup on the way back
        WriteSave(PvpModesOpen + ",\"LS.LSAccountModule\":{\"SevenLoginTime\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "}");
        StartToEnterButton();
        // Destroy opens the destroy mode screen, which shows three plays left for the day.
        Assert.Contains("label playTimesLeftLabel: Plays left: 3", Play("click btnEnterGame\nwait 5\nclick Destroy\nwait 1\nshow"));
        Play("click enterZombieLevelBtn\nwait 1");
        // UIStandBy.caller holds the name of the mode that opened the stand-by screen, a different
        // one for each of the three modes here.
        Assert.Equal("OnDestroyBattle", UIStandBy.caller);
        Assert.True(UIManager.GetUIObject("UIStandBy").activeInHierarchy);

        // ReturnBtn on the stand-by screen and then returnBtn on the mode screen lead back home
        // before CrazyBattle is opened.
        Assert.Contains("label labelLefeEnterCount: Plays left: 3", Play("click ReturnBtn\nwait 1\nclick returnBtn\nwait 1\nclick CrazyBattle\nwait 1\nshow"));
        Play("click btnEnter\nwait 1");
        Assert.Equal("OnCrazyBattle", UIStandBy.caller);

        // Recruit is the PVP rank this save shows on the PVP screen.
        Assert.Contains("label lRank: Recruit", Play("click ReturnBtn\nwait 1\nclick btnReturn\nwait 1\nclick PVP\nwait 1\nshow"));
        Play("click Match1v1\nwait 1");
        Assert.Equal("OnMatch1v1", UIStandBy.caller);
        Assert.True(UIManager.GetUIObject("UIStandBy").activeInHierarchy);
    });

    [Fact]
    public void TheLoginAwardTabOffersOnlyTodaysDayAndARefusedSignChangesNothing() => Isolated(() =>
    {
        // day 1 taken yesterday: day 2 is today's, days 3-7 not reached
        WriteSave("\"LS.LSAccountModule\":{\"nickName\":\"Ann\",\"SevenLoginAward\":1,\"SevenLoginTime\":" + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 86400) + "}");
        StartToEnterButton();
        string tab = Play("click btnEnterGame\nwait 5\nclick NoticeClose\nwait 1\nclick Activity_Btn\nwait 2\nclick LoginAward\nwait 1\nshow");
        // show lists a button's title label and then its background sprite on the next line:
        // Ten_Buy for today's claimable day, Btn_Gray for a day not reached.
        Assert.Contains("label m_title_label: Day 2\nsprite m_btnBG_sprite: Ten_Buy", tab);
        Assert.Contains("label m_title_label: Day 3\nsprite m_btnBG_sprite: Btn_Gray", tab);
        Play("click m_btn\nwait 1\nclick DropClose\nwait 1");
        Assert.Equal(400, PlayerInfo.golds);
        // the tab is not redrawn: its day 2 button asks again and the server refuses
        Assert.DoesNotContain("DropClose", Play("click m_btn\nwait 1\nshow"));
        Assert.Equal(3, PlayerInfo.TakeSignInData);
    });
}
