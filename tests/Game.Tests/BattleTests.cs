/*
 * Drives the story level's battle through the Player's typed commands: each test runs isolated,
 * reaches the stand-by screen with ToStandBy, then clicks, waits and reads the printed screen.
 * Results are checked on the shown labels, on the game's static player state and on the queries
 * reaching a Stats server. Money given during a test is added both to the local server's account
 * and to PlayerInfo so the two stores agree. Passing true to ToStandBy writes a save of finished
 * battle lessons before the start, so no lesson takes over the level.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    /// <summary>Logs in, equips two weapons (a new account has none), walks home -> story map -> level 1-1 -> UIStandBy.
    /// A player past area 1 has run the battle lessons.</summary>
    static void ToStandBy(bool passedArea1 = false)
    {
        // The save has to exist before StartToEnterButton starts the game that reads it; it lists
        // the grenade, RPG, UAV and sniper rifle lessons as complete.
        if (passedArea1)
            WriteSave("\"TeachingData\":{\"completeTeach\":[" + (int)E_Teach.useGrenades + "," + (int)E_Teach.useRPG + "," + (int)E_Teach.useUAV + "," + (int)E_Teach.useSniperRifle + "]}");
        StartToEnterButton();
        if (passedArea1)
            LS.LSStoryLevelModule.Inst.StoryLevelData().dictStarRank[1105] = 1;
        Play("click btnEnterGame\nwait 3");
        // AddWeapon's result, the new weapon, is equipped into slot 1.
        LS.LSWeaponModule.Inst.SetEquippedWeapon(1, LS.LSWeaponModule.Inst.AddWeapon(1001));
        Play("click PVE\nwait 2\nclick EnterBtn\nwait 2");
    }

    static SkillData Skill(int id)
    {
        // Reads the record afresh on each call, so a count taken before a click can be compared
        // with one taken after it.
        SkillData skill;
        PlayerInfo_Skill.GetSkillData(id, out skill);
        return skill;
    }

    [Fact]
    public void StandByShowsTheLoadoutBuysAndSlotsASkillAndEnters() => Isolated(() =>
    {
        ToStandBy();
        // 500 gold go to both the account and PlayerInfo; buying one use at the shown price of 400
        // leaves 100.
        LS.LSAccountModule.Inst.GetAccountData().AddMoney(0, 500, null, G_CONST.LogReason.invalid);
        PlayerInfo.AddGolds(500);
        string shown = Play("show");
        Assert.Contains("label swName: Hornet Rifle", shown);
        Assert.Contains("label priceLabel: 400", shown);

        int uses = Skill(2).useTimes;
        Play("click BuyBtn\nwait 1");
        Assert.Equal(uses + 1, Skill(2).useTimes);
        Assert.Equal(100, PlayerInfo.golds);

        // The first Toggle click takes skill 2 out of its slot (-1); the second puts it into a
        // slot again.
        Play("click Toggle\nwait 1");
        Assert.Equal(-1, Skill(2).slot);
        Play("click Toggle\nwait 1");
        Assert.True(Skill(2).slot >= 0);

        Play("click ContinueBtn\nwait 3");
        Assert.Equal("Level_1_1", Application.loadedLevelName);
        Assert.Contains("button FireBtn", Play("show"));
    });

    [Fact]
    public void TimeRunsOutIntoUIFailWhoseRetryStartsTheLevelAgain() => Isolated(() =>
    {
        using Stats stats = new Stats();
        ToStandBy();
        Play("click ContinueBtn\nwait 2");
        // The countdown starts just under 5:00, so waiting 315 s runs it past zero into UIFail.
        Assert.Contains("label uiCD_Normal: 04:59", Play("show"));
        string fail = Play("wait 315\nshow");
        Assert.Contains("label Title: Mission failed", fail);
        Assert.DoesNotContain("button FireBtn", fail);
        Assert.True(stats.Uploaded("level_result=timeOver"));

        // Only "04:5" is matched, as the seconds left after the 3-second wait are not pinned.
        Assert.Contains("label uiCD_Normal: 04:5", Play("click RetryBtn\nwait 3\nshow"));
        // After the retried level times out as well, WeaponBtn on UIFail leads to the GameFunction
        // scene set to turn to the weapon UI.
        Play("wait 315\nclick WeaponBtn\nwait 3");
        Assert.Equal("GameFunction", Application.loadedLevelName);
        Assert.Equal(TurnUI.uiFailToWeapon, UIFunctionRoot.mTurnUI);
    });

    [Fact]
    public void HudButtonsReachThePlayer() => Isolated(() =>
    {
        ToStandBy(true);
        Play("click ContinueBtn\nwait 2");
        PlayerController player = PlayerController.Instance;
        Assert.False(player.characterAnimation.isStand);
        GameObject fire = GameObject.Find("FireBtn");
        // Notify sends a press without a release, so the button stays held across the waits until
        // the release is sent after the clip check.
        UICamera.Notify(fire, "OnPress", true);
        Play("wait 0.1");
        Assert.True(player.characterAnimation.isStand);
        Play("wait 2");
        // A clip below capacity shows shots were fired during the 2 s hold.
        Assert.True(player.currentWeapon.clipCount < player.currentWeapon.clipCapacity);
        UICamera.Notify(fire, "OnPress", false);
        // Reloading ends the standing pose; the shield button turns the shield on and changeGunBtn
        // moves to weapon index 1.
        Play("click reloadBtn\nwait 1");
        Assert.False(player.characterAnimation.isStand);
        Play("click shieldOnOffBtn\nwait 1");
        Assert.True(player.shieldController.bShieldOn);
        Play("click changeGunBtn\nwait 2");
        Assert.Equal(1, player.currentWeaponIndex);
    });

    /// <summary>A hit the player's defence cannot absorb; the die clip's key frame event follows.</summary>
    static void KillPlayer()
    {
        CharacterAttribute enemy = new GameObject("Enemy").AddComponent<CharacterAttribute>();
        enemy.attack = 1000000;
        // The enemy serves as both attacker attributes and damage source, and the hit goes
        // straight to the player's damage receiver.
        PlayerController.Instance.GetComponent<PlayerDemageReceiver>().OnDamage(new AttackInfo { char_attr = enemy, damageSource = enemy.gameObject });
        Play("wait 1");
    }

    [Fact]
    public void DeathOffersAPaidReviveAndDecliningEndsInUIFail() => Isolated(() =>
    {
        using Stats stats = new Stats();
        ToStandBy();
        Play("click ContinueBtn\nwait 2");
        // The path point the level's scene would hold, where the player is born again.
        Prefab.Spawn("{\"name\": \"PathPoint\", \"components\": {\"PathPoint\": {\"uniqueID\": 0, \"targetPathPoint\": \"\"}}, \"children\": [{\"name\": \"Hole\", \"components\": {\"PathPointHole\": {\"ownPathPoint\": \"\"}}}]}");
        KillPlayer();
        // The revive costs 100 diamonds; adding 100 to both account and PlayerInfo lets the buy
        // leave 0 and restore full health.
        Assert.Contains("label Cost: 100", Play("wait 1\nshow"));
        LS.LSAccountModule.Inst.GetAccountData().AddMoney(1, 100, null, G_CONST.LogReason.invalid);
        PlayerInfo.diamonds += 100;
        Play("click BuyBtn\nwait 1");
        Assert.Equal(0, PlayerInfo.diamonds);
        Assert.Equal(PlayerController.Instance.characterAttribute.maxHealPoint, PlayerController.Instance.characterAttribute.healPoint);

        KillPlayer();
        // The second death declines the offer with CloseBtn; after 6 s UIFail shows and the result
        // uploads as die.
        string fail = Play("wait 1\nclick CloseBtn\nwait 6\nshow");
        Assert.Contains("label Title: Mission failed", fail);
        Assert.True(stats.Uploaded("level_result=die"));
    });

    [Fact]
    public void PauseAndEscapeResumeOrQuitToTheLobby() => Isolated(() =>
    {
        using Stats stats = new Stats();
        ToStandBy(true);
        LS.LocalServer.Inst.Request(new LS.MsgSetNickName { nickname = "Ace" });
        Play("click ContinueBtn\nwait 2\nclick m_PauseBtn\nwait 1");
        Assert.True(GameManager.isPause);
        Play("click ResumeBtn\nwait 1");
        Assert.False(GameManager.isPause);
        // Escape pauses as m_PauseBtn does, and the dialog's rightBtn resumes.
        Play("key Escape\nwait 1");
        Assert.True(GameManager.isPause);
        Play("click rightBtn\nwait 1");
        Assert.False(GameManager.isPause);

        // Leaving from pause returns to the GameFunction scene and records the level as runAway.
        Play("click m_PauseBtn\nwait 1\nclick LeaveBtn\nwait 3");
        Assert.Equal("GameFunction", Application.loadedLevelName);
        Assert.True(stats.Uploaded("level_result=runAway"));
    });

    /// <summary>A soldier as the level's scene would hold it, standing in the middle of the player's sight.</summary>
    static GameObject SoldierInSight()
    {
        GameObject soldier = Prefab.Spawn("{\"name\": \"Soldier\", \"components\": {\"Animator\": {}, \"AICharacterAttribute\": {\"attr_type\": 1, \"entity_level\": 1},"
            + " \"AIController\": {\"entity_type\": 3}, \"AIDamageReceiver\": {}, \"UIMonsterHeadTopSign\": {}, \"NavMeshAgent\": {}},"
            + " \"children\": [{\"name\": \"Body\", \"layer\": 9, \"components\": {\"BoxCollider\": {}}}]}");
        // The soldier goes 8 units along the ray through the screen centre, and its Body box is
        // widened to 2 units so shots from the centre hit it.
        Ray sight = PlayerController.Instance.playerCamera.ScreenCenterRay();
        soldier.transform.position = sight.origin + sight.direction * 8f;
        soldier.GetComponentInChildren<BoxCollider>().size = new Vector3(2, 2, 2);
        return soldier;
    }

    [Fact]
    public void KillingTheEnemyWinsTheLevelWithItsRewards() => Isolated(() =>
    {
        ToStandBy();
        Play("click ContinueBtn\nwait 2");
        SoldierInSight();
        Play("wait 1");
        UICamera.Notify(GameObject.Find("FireBtn"), "OnPress", true);
        Play("wait 0.1");
        string shown = Play("wait 2\nshow");
        // One of one enemies killed; 10 more seconds bring the victory screen with the level's
        // rewards.
        Assert.Contains("label Num: 1/1", shown);
        shown = Play("wait 10\nshow");
        Assert.Contains("label Title: Victory", shown);
        Assert.Contains("label Mission0: Kill all enemies", shown);
        Assert.Contains("label Name: Steel Part", shown);
        Assert.Contains("label Exp: +50EXP", shown);
        // level 1101: 100 gold, 50 experience, first drop 2 steel parts, secret drop 10 diamonds
        Assert.Equal(100, PlayerInfo.golds);
        Assert.Equal(50, PlayerInfo.exp);
        Assert.Equal(10, PlayerInfo.diamonds);
        Assert.Contains("\"dictStarRank\":{\"1101\":7}", Save());
    });

    [Fact]
    public void ASkillIconWithNoUsesBuysOneAndCastsIt() => Isolated(() =>
    {
        using Stats stats = new Stats();
        ToStandBy();
        LS.LSAccountModule.Inst.GetAccountData().AddMoney(0, 1000, null, G_CONST.LogReason.invalid);
        PlayerInfo.AddGolds(1000);
        Play("click ContinueBtn\nwait 2");
        // The heal skill (id 2) enters with no uses, and health is lowered to 500 so the heal has
        // room to show.
        UISkillIcon heal = System.Array.Find(Object.FindObjectsOfType<UISkillIcon>(), i => i.skillData.skillID == 2);
        Assert.Equal(0, heal.useTime);
        CharacterAttribute player = PlayerController.Instance.characterAttribute;
        player.healPoint = 500;

        // Clicking the icon by its parent/name path buys a use for 400 of the 1000 gold and casts
        // it at once, so 600 gold remain and useTimes stays 0.
        Play("click " + heal.transform.parent.name + "/" + heal.name + "\nwait 2");
        Assert.Equal(600, PlayerInfo.golds);
        Assert.True(player.healPoint > 500);
        Assert.Equal(0, Skill(2).useTimes);
        Assert.True(stats.Uploaded("skill_count=-1"));
    });

    [Fact]
    public void TheDiscountWeaponIsLentForTheLevelAndOfferedAfterTheWin() => Isolated(() =>
    {
        ToStandBy();
        Play("click ContinueBtn\nwait 2");
        // The level's discount trigger (scene data) shows the offer as LevelManager does.
        GameObject offer = (GameObject)Object.Instantiate(Resources.Load("UI/UIDiscountWeapon"));
        offer.transform.SetParent(UIMain.m_UIMain.m_UIPanel.transform, false);
        offer.GetComponent<UIDiscountWeapon>().ShowForUse(Shop.Instance.GetDiscountWeaponCommondity_ByCommodityID(7001));
        Assert.Contains("label Name: Photon Gun", Play("wait 1\nshow"));
        Play("click UseBtn\nwait 1");
        // The lent Photon Gun in hand carries instance id -2.
        Assert.Equal(-2, PlayerController.Instance.currentWeapon.weapon_instance_id);

        SoldierInSight();
        Play("wait 1");
        UICamera.Notify(GameObject.Find("FireBtn"), "OnPress", true);
        Play("wait 0.1");
        // After the kill, 12 s bring up the post-win offer priced CNY 12.00; closing it reaches
        // the victory screen.
        string shown = Play("wait 12\nshow");
        Assert.Contains("label Label: CNY 12.00", shown);
        Play("click BuyBtn\nwait 1");
        Assert.False(LS.LSWeaponModule.Inst.HasWeaponByTemplateID(1005)); // the shipped billing answers unpaid
        Assert.Contains("label Title: Victory", Play("click CloseBtn\nwait 2\nshow"));
    });

    [Fact]
    public void ChangingGunShowsTheOtherGunsClipOnTheHud() => Isolated(() =>
    {
        ToStandBy(true);
        Play("click ContinueBtn\nwait 2");
        // The first gun shows a 30-round clip, the gun after changeGunBtn a 5-round one.
        Assert.Contains("label m_ProjectileNumLabel: 30/30", Play("show"));
        string shown = Play("click changeGunBtn\nwait 2\nshow");
        Assert.Contains("label m_ProjectileNumLabel: 5/5", shown);
    });

    [Fact]
    public void TheFirstStoryLevelEntryStartsTheGrenadeLesson() => Isolated(() =>
    {
        // Without the save of finished lessons, entering the first story level starts the grenade
        // lesson, and its Skill_4 icon shows.
        ToStandBy();
        Assert.Equal("GameFunction", Application.loadedLevelName);
        Play("click ContinueBtn\nwait 2");
        Assert.Equal(E_Teach.useGrenades, TeachController.CurTeach);
        Assert.Contains("sprite Icon: Skill_4", Play("show"));
    });
}
