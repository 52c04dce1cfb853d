/*
 * Checks home-screen features end to end: naming on the first visit, settings, the story map,
 * weapon swap, rebuild and purchase, and armor upgrades. EnterWithSave writes the given modules,
 * starts the game and enters the home. Rich gives a named account with gold, diamonds, hejin and
 * three of item 201, and Taught marks teaching steps 7 to 10 complete. The tests assert on show
 * output, PlayerInfo fields and the saved JSON, so each one passes only when screen, memory and
 * save agree.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
    /// <summary>Writes a save (module name: its data as JSON) before the start, then enters the home screen.</summary>
    static void EnterWithSave(string modules)
    {
        WriteSave(modules);
        StartToEnterButton();
        Play("click btnEnterGame\nwait 5");
    }


    /// <summary>
    /// Gold 5000 and diamonds 500 are the balances later checks subtract from, such as 5000 - 800 =
    /// 4200 gold in the rebuild test and 5000 - 200 = 4800 in the armor test.
    /// </summary>
    const string Rich = "\"LS.LSAccountModule\":{\"nickName\":\"Bob\",\"_golds\":5000,\"_diamonds\":500,\"_hejin\":100},\"LS.LSItemModule\":{\"dictItems\":{\"201\":3}}";
    const string Taught = "\"TeachingData\":{\"completeTeach\":[7,8,9,10]}";

    [Fact]
    public void TheFirstHomeVisitAsksForANameAndRefusesASensitiveOne() => Isolated(() =>
    {
        StartToEnterButton();
        Play("click btnEnterGame\nwait 5");
        // the_gm is refused with "Invalid name", leaving the nickname empty and the name dialog
        // still open.
        Assert.Contains("label ErrorInfo: Invalid name", Play("type Input the_gm\nclick StartGameBtn\nwait 1\nshow"));
        Assert.Equal("", PlayerInfo.nickname);
        // An accepted name closes the dialog, so its StartGameBtn no longer appears in the show
        // output.
        Assert.DoesNotContain("button StartGameBtn", Play("type Input Bobby\nclick StartGameBtn\nwait 1\nshow"));
        Assert.Contains("\"nickName\":\"Bobby\"", Save());
    });

    [Fact]
    public void TheSettingsMuteAndKeepTheTouchSmoothness() => Isolated(() =>
    {
        EnterWithSave(Rich);
        // The value is written after the home has loaded; the option screen reads it when opened
        // and shows 80 for the stored 160.
        C_LocalData.SetInt("touchSmooth", 160);
        string open = Play("click Option\nwait 1\nshow");
        Assert.Contains("label TouchValue: 80", open);
        // The first MusicState click sets soundVolume to 0 while its label reads On; the second
        // click sets the volume back to 1.
        Assert.Contains("label uiMusicOption: On", Play("click MusicState\nshow"));
        Assert.Equal(0f, NGUITools.soundVolume);
        Play("click MusicState\nclick ReturnBtn\nwait 1");
        Assert.Equal(1f, NGUITools.soundVolume);
        // Leaving with ReturnBtn leaves the stored touch smoothness at 160.
        Assert.Equal(160, C_LocalData.GetInt("touchSmooth", 0));
    });

    [Fact]
    public void TheStoryMapPicksLevelsSwitchesDifficultyAndPaysTheAreaStarAward() => Isolated(() =>
    {
        // Levels 1101 to 1105 hold star rank 7, which opens the map on 2-1 and makes the area 1
        // award claimable.
        EnterWithSave(Rich + ",\"LS.LSStoryLevelModule\":{\"dictStarRank\":{\"1101\":7,\"1102\":7,\"1103\":7,\"1104\":7,\"1105\":7}}," + Taught);
        Assert.Contains("label taskName: 2–1 Harbour City 1", Play("click PVE\nwait 2\nshow"));
        // Entrance_1_3 moves the map back to area 1, whose award button reads Claim.
        string area1 = Play("click Entrance_1_3\nwait 1\nshow");
        Assert.Contains("label taskName: 1–3 Desert Outpost 3", area1);
        Assert.Contains("label Available: Claim", area1);
        Play("click AwardBtn\nwait 1");
        // 5500 is Rich's 5000 gold plus the 500 that the area award pays.
        Assert.Equal(5500, PlayerInfo.golds);
        Assert.Contains("\"dictAreaStarAward\":{\"11\":2}", Save());
        // Hard 1-1 asks for player level 5: entering shows the lock instead of the stand-by screen.
        string hard = Play("click Hard\nwait 2\nclick EnterBtn\nwait 1\nshow");
        Assert.Contains("label taskName: 1–1 Desert Outpost 1 (Hard)", hard);
        Assert.Contains("label Content1: Unlocks at level 5", hard);
    });

    [Fact]
    public void TheCharacterScreenSwapsAndChangesWeaponsAndEquipsABoughtOne() => Isolated(() =>
    {
        // Weapon 1 is the main gun and weapon 2 is idle; nextOid 3 is the Oid the weapon bought
        // later gets, which the main slot is asserted to hold.
        EnterWithSave(Rich + ",\"LS.LSWeaponModule\":{\"Weapons\":{\"1\":{\"Oid\":1,\"itemTemplateID\":1002},\"2\":{\"Oid\":2,\"itemTemplateID\":1003}},\"nextOid\":3,\"mainOid\":1}," + Taught);
        // The secondary slot takes the idle weapon 2, then the two swap hands.
        Play("click Character\nwait 1\nclick fwChangeBtn\nwait 1\nclick show\nwait 1\nclick changeBtn\nwait 1");
        // EquipedSecondaryWeapon holds an Oid, here 2, once the idle weapon fills the secondary
        // slot.
        Assert.Equal(2, PlayerInfo.EquipedSecondaryWeapon);
        Assert.Contains("label swName: Boar Shotgun", Play("click m_ChangeGunBtn\nwait 2\nshow"));
        // After the swap, the save has the main and secondary Oids exchanged.
        Assert.Contains("\"mainOid\":2,\"secondaryOid\":1", Save());
        // A weapon bought in the shop is shown by UINewWeapon, whose button equips it as the main one.
        Assert.Contains("button newWeaponBtn", Play("click backBtn\nwait 1\nclick Shop\nwait 1\nclick Sniper\nclick purchase\nwait 1\nclick Buy\nwait 1\nshow"));
        Play("click newWeaponBtn\nwait 1");
        Assert.Equal(3, PlayerInfo.EquipedMainWeapon);
        Assert.Contains("\"mainOid\":3", Save());
    });

    [Fact]
    public void TheWeaponRebuildAdvancesAndStarsUpWithMaterialsAndDiamondsAndOffersInheritance() => Isolated(() =>
    {
        // Weapon 1 starts with no advance or star level; weapon 2 is another sniper at advance
        // level 3, which the inheritance tab offers.
        EnterWithSave(Rich + ",\"LS.LSWeaponModule\":{\"Weapons\":{\"1\":{\"Oid\":1,\"itemTemplateID\":1001},\"2\":{\"Oid\":2,\"itemTemplateID\":1006,\"weaponAdvanceLv\":3}},\"nextOid\":3,\"mainOid\":1}," + Taught);
        // The first advance costs 500 gold; after a material advance and a diamond advance, the
        // next one costs 1500.
        Assert.Contains("label moneyCost: 500", Play("click Character\nwait 1\nclick swUpgradeBtn\nwait 1\nshow"));
        string advanced = Play("click AdvanceBtn\nwait 1\nclick CloseBtn\nclick AdvanceDiamondBtn\nwait 1\nshow");
        Assert.Contains("label fire: 360", advanced);
        Assert.Contains("label moneyCost: 1500", advanced);
        Play("click CloseBtn\nclick TabStar\nwait 1\nclick StarBtn\nwait 1\nclick CloseBtn\nclick StarDiamondBtn\nwait 1\nclick CloseBtn");
        // Two advances and two star-ups leave weapon 1 at level 2 in both; the entry is matched as
        // a whole, so any extra field in the saved entry would fail the check.
        Assert.Contains("{\"Oid\":1,\"itemTemplateID\":1001,\"weaponAdvanceLv\":2,\"weaponStarLv\":2}", Save());
        // From Rich's 5000 gold and 500 diamonds, the four steps spend 800 gold and 100 diamonds.
        Assert.Equal(4200, PlayerInfo.golds);
        Assert.Equal(400, PlayerInfo.diamonds);
        // The other sniper, one rank higher, offers its rank for 60 diamonds.
        string inherit = Play("click TabInherit\nclick AdvanceInheritBtn\nwait 1\nshow");
        Assert.Contains("label name: Eagle Sniper", inherit);
        Assert.Contains("label Cost: 60", inherit);
    });

    [Fact]
    public void TheArmorPartsUpgradeWithMaterialsAndDiamondsAndShowThePowerGain() => Isolated(() =>
    {
        EnterWithSave(Rich + "," + Taught);
        // Part1 opens the first armor part, whose panel shows 200 in m_NumberLabel before any
        // upgrade.
        Assert.Contains("label m_NumberLabel: 200", Play("click Character\nwait 1\nclick armorBtn\nwait 1\nclick Part1\nwait 1\nshow"));
        string upgraded = Play("click UpdataBtn\nwait 0.5\nshow");
        Assert.Contains("label m_PowerValue: Power: 86012", upgraded);
        Assert.Contains("sprite D3: ", upgraded);
        Play("click DiamondUpdateBtn\nwait 1");
        // The material upgrade and the diamond upgrade are saved under tid 5 at level 3, costing
        // 200 gold and 8 diamonds.
        Assert.Contains("\"5\":{\"tid\":5,\"level\":3}", Save());
        Assert.Equal(4800, PlayerInfo.golds);
        Assert.Equal(492, PlayerInfo.diamonds);
        // Where to get the material: its first drop level on the story map.
        Assert.Contains("label taskName: 1–1 Desert Outpost 1", Play("click Go0\nwait 1\nshow"));
    });
}
