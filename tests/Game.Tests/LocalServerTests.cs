using System.Collections.Generic;
using System.IO;
using System.Linq;
using LS;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>The local server driven as the game drives it: requests answered in the next frame, direct calls, the save.</summary>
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
    public void LoginEntersTheLobbyAndANicknameIsSaved() => Isolated(() =>
    {
        LogIn();
        Ask(new MsgSetNickName { nickname = "Ann" });
        Assert.Equal("Ann", PlayerInfo.nickname);
        Assert.Equal("Ann", Account.nickName);
        Assert.Contains("\"Ann\"", Save());
    });

    [Fact]
    public void StoryLevelsAwardFirstPassThenSweepAndStarsOpenTheAreaAward() => Isolated(() =>
    {
        LogIn();
        Ask(new MsgEnterStoryLevel("UISelect") { difficulty_area_level_id = 1101 });
        MsgLeaveStoryLevel first = Ask(new MsgLeaveStoryLevel { difficulty_area_level_id = 1101, starRank = 7 });
        Assert.Equal(new[] { 100, 50, 7, 10 }, new[] { first.golds, first.pveExp, first.starRank, first.dictAddSecretItems[2] });
        MsgLeaveStoryLevel sweep = Ask(new MsgLeaveStoryLevel { difficulty_area_level_id = 1101, starRank = 1 });
        Assert.Equal(7, sweep.starRank);
        Assert.Equal(100 + 100 + 50, Account.golds);
        Assert.Equal(2, Items.GetItemCount(201));
        Assert.Empty(Ask(new MsgTakeStarAward { difficulty_area_id = 11, award_index = 1 }).addItemsList);
        Ask(new MsgLeaveStoryLevel { difficulty_area_level_id = 1102, starRank = 3 });
        int golds = Account.golds;
        Ask(new MsgTakeStarAward { difficulty_area_id = 11, award_index = 1 });
        Ask(new MsgTakeStarAward { difficulty_area_id = 11, award_index = 1 });
        Assert.Equal(golds + 500, Account.golds);
    });

    [Fact]
    public void SkillsAreBoughtSlottedAndConsumed() => Isolated(() =>
    {
        LogIn();
        Give(1, 1000);
        SkillData skill = LSSkillModule.Inst.GetSkillData().dictSkills[2];
        int uses = skill.useTimes;
        Ask(new MsgBuySkill { shopID = 2 });
        Assert.Equal(uses + 1, skill.useTimes);
        Assert.Equal(600, Account.golds);
        Assert.Equal(600, PlayerInfo.golds);
        Ask(new MsgSlotSkill { skillID = 2, slot = 3 });
        Assert.Equal(3, skill.slot);
        Ask(new MsgConsumeSkill { skillID = 2, subTimes = uses + 5 });
        Assert.Equal(0, skill.useTimes);
    });

    [Fact]
    public void PvpSettlementCountsExperienceAndAWinEarnsAChestThatDiamondsOpen() => Isolated(() =>
    {
        LogIn();
        RTData.createInstance(true); // the match the start message sets up
        RTData.Instance.SetData(new List<RTBattleRole> { new RTBattleRole { camp = 1, playerName = PlayerInfo.nickname }, new RTBattleRole { camp = 2, playerName = "Bot" } });
        MsgRTBattleSettle won = Ask(new MsgRTBattleSettle { result = 1, kill_count = 5, dead_count = 2 });
        Assert.Equal(new[] { 30 + 5 * 2, 10 + 2 * 2 }, new[] { won.hero.exp, won.opp.exp });
        MsgRTBattleSettle lost = Ask(new MsgRTBattleSettle { result = 2, kill_count = 1, dead_count = 3 });
        Assert.Equal(new[] { 10 + 1 * 2, 30 + 3 * 2 }, new[] { lost.hero.exp, lost.opp.exp });
        LSRTBattleModuleData pvp = LSRTBattleModule.Inst.GetData();
        Assert.Equal(new[] { 1, 2, 52 }, new[] { pvp.pvpWinCount, pvp.pvpTotalCount, pvp.pvpExp });
        Assert.Equal(2, GameStatistics.Instance.GetCounter(GameStatistics.PVP_COUNT));
        Assert.Equal("52", WebServer.Inst.Uploads.Last(u => u.type == ZaldeZo.EReqType.pvp_battle).fields["pvp_exp"]);

        LSPvpChestModule chests = LSPvpChestModule.Instance;
        LSPvpChestModule.ChestDataRaw chest = Assert.Single(chests.rawDatas);
        List<StMultiItemPack> packs;
        Assert.True(chests.StartOpen(1, chest.position));
        Assert.False(chests.EndOpen(1, chest.position, false, out packs));
        Give(2, 1000);
        Assert.True(chests.EndOpen(1, chest.position, true, out packs));
        Assert.True(chest.finished);
        Assert.Equal(1000 - 3 + packs.SelectMany(p => p.addItemList).Where(i => i.id == 2).Sum(i => i.number), Account.diamonds); // 900 s at 360 s a diamond
    });

    [Fact]
    public void RanksPlaceThePlayerAmongTheRobots() => Isolated(() =>
    {
        LogIn();
        List<CommonRank> fighting = Ask(new MsgQueryFightingRank()).rankList;
        Assert.Equal(new[] { "Wolf6", "", "Cobra7" }, new[] { fighting[6].PlayerName, fighting[7].PlayerName, fighting[8].PlayerName });
        Assert.Equal(10, fighting.Count);
        Ask(new MsgRefreshFightingRank(100));
        fighting = Ask(new MsgQueryFightingRank()).rankList;
        Assert.Equal(new[] { 11, 41 }, new[] { fighting.Count, fighting[10].Rank });
        List<CommonRank> pvp = Ask(new MsgQueryRTBattleRank()).rankList;
        Assert.Equal(new[] { 11, 41 }, new[] { pvp.Count, pvp[10].Rank });
    });

    [Fact]
    public void SevenDaySignInGivesTheFirstDayOnceADay() => Isolated(() =>
    {
        LogIn();
        Ask(new MsgSevenSign());
        Ask(new MsgSevenSign());
        Assert.Equal(200, Account.golds);
        Assert.Equal(1, Account.SevenLoginAward);
    });

    [Fact]
    public void ShopRequestsChargeAndGrant() => Isolated(() =>
    {
        LogIn();
        Give(1, 2000);
        MsgBuyWeapon weapon = Ask(new MsgBuyWeapon(1));
        Assert.Equal(1001, Assert.Single(weapon.addWeapons).itemTemplateID);
        Assert.Equal(0, Account.golds);

        Give(2, 15);
        Ask(new MsgQuickBuyItem { item_template_id = 201, item_number = 3 });
        Assert.Equal(0, Account.diamonds);
        Assert.Equal(3, Items.GetItemCount(201));

        Give(2, 100);
        Assert.Empty(Ask(new MsgBuyCommodity(1, 2)).addItemsList);
        Give(2, 100);
        MsgBuyCommodity box = Ask(new MsgBuyCommodity(1, 2));
        Assert.Equal(200 - 160, box.Diamonds);
        Assert.Equal(2, Account.BuyDiscountInfo[1]);
        Assert.NotEmpty(box.addItemsList);
    });

    [Fact]
    public void LevelAwardIsGivenForAConfiguredLevelOnly() => Isolated(() =>
    {
        LogIn();
        Ask(new MsgTakeLevelAward(7));
        Ask(new MsgTakeLevelAward(5));
        Assert.Equal(new List<int> { 5 }, Account.LevelAward);
        Assert.Equal(new[] { 1000, 20 }, new[] { Account.golds, Account.diamonds });
    });

    [Fact]
    public void DestroyAndCrazyExitsRewardUntilTheDailyEntriesAreUsed() => Isolated(() =>
    {
        LogIn();
        Ask(new MsgEnterDestroy { templateid = 10 });
        Assert.Equal(eGameMode.DestroyBattle, GameMode.CurGameMode);
        Ask(new MsgLeaveDestroy { settle_type = 0, templateid = 10, score = 6000 });
        Assert.Equal(new[] { 3, 0 }, new[] { LSDestroyModule.Inst.GetData().leftEnterCount, Account.golds });
        MsgLeaveDestroy won = Ask(new MsgLeaveDestroy { settle_type = 3, templateid = 10, score = 1200 });
        Assert.Equal(2, won.leftEnterCount);
        Assert.Equal(new[] { 500, 10 }, new[] { Account.golds, Account.diamonds });
        Assert.Equal(1200, LSDestroyModule.Inst.GetData().highestScore);

        for (int i = 0; i < 4; i++)
            Ask(new MsgLeaveCrazy { settle_type = 1, templateid = 100001, wave = 1 });
        Assert.Equal(0, LSCrazyModule.Inst.GetData().leftEnterCount);
        Assert.Equal(500 + 3 * 100, Account.golds);
    });

    [Fact]
    public void RechargeGrantsTheVipProduct() => Isolated(() =>
    {
        LogIn();
        MsgRechage vip = Ask(new MsgRechage(4));
        Assert.Equal(100, Account.diamonds);
        Assert.Equal(1, Account.vipLv);
        Assert.Equal(1, PlayerInfo.vipLv);
        Assert.Equal(30, vip.welfware_info.take_count_limit);
        Assert.Equal(1, Account.dictProductTotalBuy[4]);
    });

    [Fact]
    public void WeaponsStarUpAdvanceEquipAndUpgradeFully() => Isolated(() =>
    {
        LogIn();
        LSWeaponModule weapons = LSWeaponModule.Inst;
        WeaponData rifle = weapons.MainWeapon, gun = weapons.AddWeapon(1001);
        Assert.Equal(LSWeaponModule.StarterWeaponTemplateID, rifle.itemTemplateID);
        Assert.Null(weapons.AddWeapon(1001));
        Assert.False(weapons.StarUp(gun.Oid, 0));
        Give(1, 300);
        Give(3, 10);
        Assert.True(weapons.StarUp(gun.Oid, 0));
        Give(2, 20);
        Assert.True(weapons.AdvanceUp(gun.Oid, 1));
        Assert.Equal(new[] { 1u, 1u }, new[] { gun.weaponStarLv, gun.weaponAdvanceLv });
        Assert.Equal(new[] { 0, 0, 0 }, new[] { Account.golds, Account._hejin, Account.diamonds });
        weapons.SetEquippedWeapon(1, gun);
        weapons.SetEquippedWeapon(0, gun);
        Assert.Equal(new List<int> { gun.Oid, rifle.Oid }, weapons.Equipped);
        weapons.FullUpgrade(gun.Oid, null);
        Assert.Equal(new[] { (uint)gun.MaxStarLv, (uint)gun.MaxAdvanceRank }, new[] { gun.weaponStarLv, gun.weaponAdvanceLv });
        Assert.False(weapons.StarUp(gun.Oid, 1));
    });

    [Fact]
    public void SynthesisUsesTheChipsAndArmorUpgradesForDiamonds() => Isolated(() =>
    {
        LogIn();
        Assert.False(LSItemModule.Inst.Synthetic(1003));
        Give(503, 30);
        Assert.True(LSItemModule.Inst.Synthetic(1003));
        Assert.True(LSWeaponModule.Inst.HasWeaponByTemplateID(1003));
        Assert.Equal(0, Items.GetItemCount(503));

        ArmorLevelData armor = LSArmorModule.Instance.Armors[1];
        Assert.False(LSArmorModule.Instance.UpgradeArmor(1, 1));
        Give(2, armor.NextLevelInfo.LevelUpDiamonds);
        Assert.True(LSArmorModule.Instance.UpgradeArmor(1, 1));
        Assert.Equal(2, armor.level);
        Assert.Equal(0, Account.diamonds);
    });

    [Fact]
    public void TasksFollowStatisticsAndGiveRewards() => Isolated(() =>
    {
        LogIn();
        LSTaskModule tasks = LSTaskModule.Instance;
        Assert.Equal(new[] { 1, 3, 101, 102 }, tasks.ActiveTaskList.Select(t => t.TaskID).OrderBy(id => id));
        GameStatistics.Instance.IncCounter("ENEMY_KILL", 4, "5");
        GameStatistics.Instance.IncCounter("ENEMY_KILL", 9, "6");
        Assert.Equal(4, tasks.GetTaskProgress(102));
        tasks.FinishingTask(1);
        tasks.FinishingTask(101);
        Assert.Contains(2, tasks.ActiveTaskList.Select(t => t.TaskID));
        Assert.Equal(20, tasks.vibrant);
        tasks.FinishVibrantStage(20);
        Assert.Equal(new[] { 500 + 300 + 500, 10 }, new[] { Account.golds, Account.diamonds });
    });

    /// <summary>Starts a new local server as the first scene does, one init action a frame; it loads the save.</summary>
    static void RestartServer()
    {
        Object.DestroyImmediate(LocalServer.Inst);
        List<System.Action> init = new List<System.Action>();
        new GameObject("LocalServer").AddComponent<LocalServer>().Init(init);
        foreach (System.Action action in init)
        {
            action();
            PlayerLoop.Frame();
        }
    }

    [Fact]
    public void TheSaveIsLoadedByTheNextStartAndTheBackupStandsInForABrokenOne() => Isolated(() =>
    {
        LogIn();
        Ask(new MsgSetNickName { nickname = "Ann" });
        Ask(new MsgLeaveStoryLevel { difficulty_area_level_id = 1101, starRank = 3 });
        LSWeaponModule.Inst.MainWeapon = LSWeaponModule.Inst.AddWeapon(1003);
        PlayerLoop.Frame();
        for (int start = 0; start < 2; start++)
        {
            RestartServer();
            Assert.Equal("Ann", Account.nickName);
            Assert.Equal(3, LSStoryLevelModule.Inst.StoryLevelData().dictStarRank[1101]);
            Assert.Equal(1003, LSWeaponModule.Inst.MainWeapon.itemTemplateID);
            File.WriteAllText(SavePath, "{\"LS.LSAccountModule\":{\"nickName\":");
        }
    });
}
