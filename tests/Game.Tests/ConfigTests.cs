/*
 * Runs the config readers in a fresh isolated run and spot-checks values from the shipped configs:
 * a translated text, an item template and its link-id map, level drops and the next area, an
 * experience level and a battle-alive bonus.
 */
using System;
using Xunit;

public class ConfigTests : GameTest
{
    [Fact]
    public void TheStartReadersLoadTheShippedConfigs() => Isolated(() =>
    {
        // UIGameLogo's reader list, in its order.
        Action[] readers = { LanguageParser.ReadFile, Item.ReadFile, Level.ReadFile, Error.ReadFile, TaskInfo.ReadFile,
            BattleAliveConfig.ReadFile, SignInInfo.ReadFile, Shop.Instance.ReadShopConfig, PVELevelInfo.ReadFile,
            EntityAttrData.ReadFile, SensitiveWords.ReadFile, PlayerInfo_Armor.ReadConfig, MonthSign.ReadFile,
            VipConfig.InitVipData, Mall.ReadFile, PlayerInfo_Skill.ReadFile, DestroyBattleConfigRead.ReadFile,
            CrazyBattleConfigRead.ReadFile, LevelAwardInfo.ReadFile, GunInheritConfig.ReadFile, ChestConfig.ReadFile,
            RTConfig.ReadFile, PlayerInfo_IAP.ReadFile, PlayerInfo_Welfare.ReadFile };
        // Each reader runs once; an exception from any of them fails the test.
        foreach (Action read in readers)
            read();

        Assert.Equal("Loading... 20%", string.Format(LanguageParser.TranslateLanguageID("Loading"), 20));
        ItemTemplate weapon = Item.GetItemTemplate(1001);
        Assert.Equal(1, weapon.linkID);
        // Assert.Same requires the link-id map to hold the very template object, not an equal one.
        Assert.Same(weapon, Item.ItemLinkIDToItemTemplate[1]);
        Assert.Equal(500, Item.GetAdvanceUpRequirements(weapon, 0)[1]);
        Assert.True(Level.GetLevelInfo(1101).first_drop.Contains(201));
        Assert.Equal(2101, Level.next_difficulty_area_level(1105));
        Assert.Equal(2, PVELevelInfo.GetExpLevel(150));
        Assert.Equal(30, BattleAliveConfig.GetBattleAliveInfo(8).damage_up_percent);
    });
}
