using System.IO;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    /// <summary>Logs in, equips two weapons (a new account has none), walks home -> story map -> level 1-1 -> UIStandBy.</summary>
    static void ToStandBy()
    {
        StartToEnterButton();
        Play("click btnEnterGame\nwait 3");
        LS.LSWeaponModule.Inst.SetEquippedWeapon(0, LS.LSWeaponModule.Inst.AddWeapon(1002));
        LS.LSWeaponModule.Inst.SetEquippedWeapon(1, LS.LSWeaponModule.Inst.AddWeapon(1001));
        Play("click PVE\nwait 2\nclick EnterBtn\nwait 2");
    }

    static SkillData Skill(int id)
    {
        SkillData skill;
        PlayerInfo_Skill.GetSkillData(id, out skill);
        return skill;
    }

    [Fact]
    public void StandByShowsTheLoadoutBuysAndSlotsASkillAndEnters() => Isolated(() =>
    {
        ToStandBy();
        LS.LSAccountModule.Inst.GetAccountData().AddMoney(0, 500, null, G_CONST.LogReason.invalid);
        PlayerInfo.AddGolds(500);
        string shown = Play("show");
        Assert.Contains("label swName: weapon_2", shown);
        Assert.Contains("label priceLabel: 200", shown);

        int uses = Skill(1).useTimes;
        Play("click BuyBtn\nwait 1");
        Assert.Equal(uses + 1, Skill(1).useTimes);
        Assert.Equal(300, PlayerInfo.golds);

        Play("click Toggle\nwait 1");
        Assert.Equal(-1, Skill(1).slot);
        Play("click Toggle\nwait 1");
        Assert.True(Skill(1).slot >= 0);

        Play("click ContinueBtn\nwait 3");
        Assert.Equal("Level_1_1", Application.loadedLevelName);
        Assert.Contains("button FireBtn", Play("show"));
    });

    [Fact]
    public void TimeRunsOutIntoUIFailWhoseRetryStartsTheLevelAgain() => Isolated(() =>
    {
        ToStandBy();
        Play("click ContinueBtn\nwait 2");
        Assert.Contains("label uiCD_Normal: 04:59", Play("show"));
        string fail = Play("wait 315\nshow");
        Assert.Contains("label Title: Mission failed", fail);
        Assert.DoesNotContain("button FireBtn", fail);
        Assert.Contains("\"level_result\":\"timeOver\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "Local/upload.json")));

        Assert.Contains("label uiCD_Normal: 04:5", Play("click RetryBtn\nwait 3\nshow"));
        Play("wait 315\nclick WeaponBtn\nwait 3");
        Assert.Equal("GameFunction", Application.loadedLevelName);
        Assert.Equal(TurnUI.uiFailToWeapon, UIFunctionRoot.mTurnUI);
    });
}
