/*
 * Checks that each equippable skill casts from the battle HUD and spends one use. EnterWith builds
 * its state through the game's modules instead of a written save: it enters the home screen, marks
 * levels and lessons done, sets use counts and diamonds, and equips a weapon and the given skills.
 * It then enters level 1-1 and returns the player. Slot0 holds the first skill passed, and so on,
 * and the tests compare the effects on the player, the scene and Time.timeScale. Uses confirms
 * that both views of a skill's count agree.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SkillTests : GameTest
{
    /// <summary>
    /// A save past 2-5 whose grenade, RPG and UAV lessons are done, with 2 uses of each skill (none of
    /// MaxStrong) and 100 diamonds; equips the given skills and enters level 1-1.
    /// </summary>
    static PlayerController EnterWith(params int[] skills)
    {
        StartToEnterButton();
        // Giving these level IDs a star rank puts the save past 2-5.
        foreach (int level in new[] { 1105, 2101, 2102, 2103, 2104, 2105 })
            LS.LSStoryLevelModule.Inst.StoryLevelData().dictStarRank[level] = 1;
        foreach (SkillData skill in LS.LSSkillModule.Inst.GetSkillData().dictSkills.Values)
            skill.useTimes = skill.skillID == 9 ? 0 : 2;
        // Kind 1 is diamonds, which the first test spends down from these 100.
        LS.LSAccountModule.Inst.GetAccountData().AddMoney(1, 100, null, G_CONST.LogReason.invalid);
        Play("click btnEnterGame\nwait 3");
        // Finishes the teaching step running on entry; after it, the three skill lessons are each
        // started and then finished.
        TeachController.ExecutionNextStep(new List<StepInfo> { new StepInfo(TeachController.CurTeach) });
        foreach (E_Teach teach in new[] { E_Teach.useGrenades, E_Teach.useRPG, E_Teach.useUAV })
        {
            TeachController.StartTeaching(new List<E_Teach> { teach }, new GameObject("Lesson"), "");
            TeachController.ExecutionNextStep(new List<StepInfo> { new StepInfo(teach) });
        }
        // The new weapon's Oid goes straight into equip slot 1, so level 1-1 is fought with
        // template 1001.
        LS.LSWeaponModule.Inst.SetEquippedWeapon(1, LS.LSWeaponModule.Inst.AddWeapon(1001));
        foreach (int id in new[] { 2, 3, 4, 5 })
            PlayerInfo_Skill.UpdateSkillSlot(id, -1);
        // ForceEquipedSkillSlot is called in argument order, and the tests expect that order in
        // Slot0 to Slot3.
        foreach (int id in skills)
            PlayerInfo_Skill.ForceEquipedSkillSlot(id);
        Play("click PVE\nwait 2\nclick EnterBtn\nwait 2\nclick ContinueBtn\nwait 3");
        return PlayerController.Instance;
    }

    static int Uses(int id)
    {
        SkillData skill;
        PlayerInfo_Skill.GetSkillData(id, out skill);
        // The PlayerInfo_Skill copy and the module's dictionary must report the same count, so a
        // cast that updates only one of them fails here.
        Assert.Equal(skill.useTimes, LS.LSSkillModule.Inst.GetSkillData().dictSkills[id].useTimes);
        return skill.useTimes;
    }

    [Fact]
    public void ShieldUavMaxArmorAndABoughtMaxStrongCastFromTheHud() => Isolated(() =>
    {
        PlayerController player = EnterWith(5, 6, 7, 9);
        string shown = Play("click Slot0/UISkillIcon(Clone)\nclick Slot1/UISkillIcon(Clone)\nclick Slot2/UISkillIcon(Clone)\nclick Slot3/UISkillIcon(Clone)\nwait 2\nshow");
        Assert.NotNull(player.GetComponent<PlayerDemageReceiver>().energyShield);
        Assert.NotNull(Object.FindObjectOfType<AIControllerUAV>());
        Assert.True(player.m_IsMaxArmor);
        Assert.Equal(0.5f, ((WeaponBattle)player.currentWeapon).m_Proceed);
        Assert.Contains("sprite Number1: Y_05", shown);
        // Each skill goes from 2 uses to 1; skill 9 reads 0 because the use it bought was spent at
        // once.
        Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { Uses(5), Uses(6), Uses(7), Uses(9) });
        // 100 - 90 = 10 diamonds left after the one bought use.
        Assert.Equal(10, PlayerInfo.diamonds); // MaxStrong had no use left: its icon bought one for 90 diamonds
        Assert.Contains("label Cost: 90", shown);
    });

    [Fact]
    public void GrenadeRpgDefensiveArmorAndConcentrateCastFromTheHud() => Isolated(() =>
    {
        PlayerController player = EnterWith(3, 4, 8, 10);
        // The grenade and the RPG each need a second click on their aim button before a projectile
        // appears.
        Play("click Slot1/UISkillIcon(Clone)\nwait 1\nclick grenade\nwait 1");
        Assert.NotNull(Object.FindObjectOfType<AutoSeekingMissile>());
        Play("wait 2\nclick Slot2/UISkillIcon(Clone)\nwait 1\nclick RPG");
        Assert.NotNull(Object.FindObjectOfType<SimpleBullet>());
        int defence = player.characterAttribute.defence;
        Assert.Contains("sprite Number1: B_03", Play("wait 1\nclick Slot3/UISkillIcon(Clone)\nwait 1\nshow"));
        // Defensive armor adds 30%, truncated: a defence of 25 becomes 25 + 7 = 32.
        Assert.Equal(defence + (int)(defence * 0.3f), player.characterAttribute.defence);
        Play("click Slot0/UISkillIcon(Clone)\nwait 1");
        // Concentrate slows time to 0.1 of normal speed.
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Uses(3), Uses(4), Uses(8), Uses(10) });
        // the icon is ready again before the slowed skill ends: the second cast ends it at normal speed
        Play("wait 31\nclick Slot0/UISkillIcon(Clone)\nwait 1");
        Assert.Equal(1f, Time.timeScale);
    });
}
