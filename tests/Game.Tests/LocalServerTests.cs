using System.Collections.Generic;
using System.IO;
using LS;
using UnityEngine;
using Xunit;

/// <summary>The local server's rules that no screen test reaches, driven as the game drives it: requests answered in the next frame, direct calls, the save.</summary>
public class LocalServerTests : GameTest
{
    /// <summary>Starts the program and logs in as the Player does.</summary>
    static void LogIn()
    {
        StartToEnterButton();
        Play("click btnEnterGame\nwait 3");
        Assert.Equal("GameFunction", Application.loadedLevelName);
    }

    /// <summary>Sends a request as the game does; the next frame answers it.</summary>
    static T Ask<T>(T msg) where T : MsgBase
    {
        Assert.True(LocalServer.Inst.Request(msg));
        PlayerLoop.Frame();
        return msg;
    }

    static LSAccountModuleData Account { get { return LSAccountModule.Inst.GetAccountData(); } }
    static LSItemModuleData Items { get { return LSItemModule.Inst.GetItemData(); } }
    static void Give(int item, int number) { Items.AddDirect(item, number, G_CONST.LogReason.invalid); }

    [Fact]
    public void SweepsDailyLimitsConfiguredAwardsSynthesisKillTasksAndThePvpUpload() => Isolated(() =>
    {
        using Stats stats = new Stats();
        LogIn();
        // a daily kill task, once the task list accepts it, counts the kills of its enemy only
        Assert.Contains(LSTaskModule.Instance.ActiveTaskList, t => t.TaskID == 102);
        GameStatistics.Instance.IncCounter("ENEMY_KILL", 4, "5");
        GameStatistics.Instance.IncCounter("ENEMY_KILL", 9, "6");
        Assert.Equal(4, LSTaskModule.Instance.GetTaskProgress(102));

        // a passed level is swept: its gold and drop again, its stars kept
        Ask(new MsgEnterStoryLevel("UISelect") { difficulty_area_level_id = 1101 });
        Ask(new MsgLeaveStoryLevel { difficulty_area_level_id = 1101, starRank = 7 });
        Assert.Equal(7, Ask(new MsgLeaveStoryLevel { difficulty_area_level_id = 1101, starRank = 1 }).starRank);
        Assert.Equal(100 + 100 + 50, Account.golds);
        Assert.Equal(2, Items.GetItemCount(201));

        // the seven-day sign-in gives once a day; a level award only for a configured level
        Ask(new MsgSevenSign());
        Ask(new MsgSevenSign());
        Assert.Equal(1, Account.SevenLoginAward);
        Ask(new MsgTakeLevelAward(7));
        Ask(new MsgTakeLevelAward(5));
        Assert.Equal(new List<int> { 5 }, Account.LevelAward);
        Assert.Equal(new[] { 250 + 200 + 1000, 10 + 20 }, new[] { Account.golds, Account.diamonds });

        // destroy and crazy exits reward until the day's entries are used
        Ask(new MsgEnterDestroy { templateid = 10 });
        Ask(new MsgLeaveDestroy { settle_type = 0, templateid = 10, score = 6000 });
        Assert.Equal(3, LSDestroyModule.Inst.GetData().leftEnterCount);
        Assert.Equal(2, Ask(new MsgLeaveDestroy { settle_type = 3, templateid = 10, score = 1200 }).leftEnterCount);
        Assert.Equal(1200, LSDestroyModule.Inst.GetData().highestScore);
        int golds = Account.golds;
        for (int i = 0; i < 4; i++)
            Ask(new MsgLeaveCrazy { settle_type = 1, templateid = 100001, wave = 1 });
        Assert.Equal(0, LSCrazyModule.Inst.GetData().leftEnterCount);
        Assert.Equal(golds + 3 * 100, Account.golds);

        Assert.False(LSItemModule.Inst.Synthetic(1003));
        Give(503, 30);
        Assert.True(LSItemModule.Inst.Synthetic(1003));
        Assert.True(LSWeaponModule.Inst.HasWeaponByTemplateID(1003));

        // a lost PVP battle: 10 + 2 a kill, uploaded as pvp_exp
        RTData.createInstance(true); // the match the start message sets up
        RTData.Instance.SetData(new List<RTBattleRole> { new RTBattleRole { camp = 1, playerName = PlayerInfo.nickname }, new RTBattleRole { camp = 2, playerName = "Bot" } });
        Ask(new MsgRTBattleSettle { result = 2, kill_count = 1, dead_count = 3 });
        Assert.True(stats.Uploaded("pvp_exp=12"));
    });

    [Fact]
    public void ASaveCutInsideAStringStartsFromTheBackup() => Isolated(() =>
    {
        WriteSave("\"LS.LSAccountModule\":{\"nickName\":\"Ann\"},\"LS.LSStoryLevelModule\":{\"dictStarRank\":{\"1101\":3}}");
        File.Move(SavePath, SavePath + ".bak");
        File.WriteAllText(SavePath, "{\"LS.LSAccountModule\":{\"nickName\":\"Ke");
        LogIn();
        Assert.Equal("Ann", Account.nickName);
        Assert.Equal(3, LSStoryLevelModule.Inst.StoryLevelData().dictStarRank[1101]);
    });

    [Fact]
    public void TheStartKeepsTheSavedSkillSlotsAndDropsFinishedTasksGoneFromTheTable() => Isolated(() =>
    {
        WriteSave("\"LS.LSSkillModule\":{\"dictSkills\":{\"2\":{\"skillID\":2,\"skillLevel\":1,\"slot\":-1,\"isUnlock\":true}}},"
            + "\"LS.LSTaskModule\":{\"FinishedTasks\":[1,99]}");
        LogIn();
        Assert.Equal(-1, LSSkillModule.Inst.GetSkillData().dictSkills[2].slot);
        // a new day: the daily tasks are accepted again past the finished task the table lost
        Assert.Contains(LSTaskModule.Instance.ActiveTaskList, t => t.TaskID == 102);
        Assert.Equal(new[] { 1 }, LSTaskModule.Instance.FinishedTasks);
    });
}
