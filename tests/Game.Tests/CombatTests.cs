/*
 * Drives combat through the game's own screens and checks the numbers and behaviour switches that
 * result. EnterLevel logs in, equips weapon 1001 in slot 1, gives each requested skill one use in
 * a slot, and clicks through to the level. Soldier then spawns an enemy from JSON and places it on
 * the camera's centre ray, so the player's weapon aims straight at it. Each test runs inside
 * Isolated and reads shared singletons (PlayerController.Instance, GameManager.Instance,
 * MissionSystem.Instance). Time moves forward through Play's wait commands and explicit
 * PlayerLoop.Frame calls, so timing checks are measured in waited seconds or in frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The battle rules in story level 1-1, reached through the game's own screens, with the enemies a level would hold.</summary>
public class CombatTests : GameTest
{
    /// <summary>Logs in with the new save's auto rifle and a sniper rifle, and a use of each skill given in the slots, walks home -> story map -> level 1-1 ->
    /// UIStandBy and enters the level.</summary>
    static PlayerController EnterLevel(params int[] skills)
    {
        StartToEnterButton();
        Play("click btnEnterGame\nwait 3");
        // The weapon is equipped after login but before the level is entered, so it is already in
        // hand when the level starts.
        LS.LSWeaponModule.Inst.SetEquippedWeapon(1, LS.LSWeaponModule.Inst.AddWeapon(1001));
        // Skill slots follow argument order: EnterLevel(2, 5) puts skill 2 in slot 0 and skill 5
        // in slot 1, each with one use.
        for (int i = 0; i < skills.Length; i++)
        {
            SkillData skill;
            PlayerInfo_Skill.GetSkillData(skills[i], out skill);
            skill.slot = i;
            skill.useTimes = 1;
        }
        // The clicks go from the home screen to the story map, then level 1-1, then the stand-by
        // screen, and the waits give each screen time to open.
        Play("click PVE\nwait 2\nclick EnterBtn\nwait 2\nclick ContinueBtn\nwait 3");
        return PlayerController.Instance;
    }

    /// <summary>A level-1 soldier (config attr type 1) standing 10 m down the player's line of sight, its collider named as the model's.</summary>
    static GameObject Soldier(string collider, float distance = 10)
    {
        // The child's name sets the body part a hit lands on: "Bip01 Head" earns the head-shot
        // bonus and "Body" does not. The 2 x 2 x 2 box is large enough for a centre-ray shot to
        // land inside it.
        GameObject soldier = Prefab.Spawn("{\"name\":\"Soldier\",\"components\":{\"Animator\":{},\"AICharacterAttribute\":{\"attr_type\":1,\"entity_level\":1},"
            + "\"AIController\":{\"entity_type\":\"EntityType_Gunner\"},\"AIDamageReceiver\":{},\"UIMonsterHeadTopSign\":{},\"BehaviorIdle\":{},\"BehaviorAlert\":{\"alertTime\":1}},"
            + "\"children\":[{\"name\":\"" + collider + "\",\"layer\":9,\"components\":{\"BoxCollider\":{\"size\":{\"x\":2,\"y\":2,\"z\":2}}}}]}");
        // A point on the ray through the screen centre, distance units out, lies in the weapon's
        // sights whichever way the camera faces.
        Ray sight = PlayerController.Instance.playerCamera.ScreenCenterRay();
        soldier.transform.position = sight.origin + sight.direction * distance;
        PlayerLoop.Frame();
        return soldier;
    }

    [Fact]
    public void TheWeaponsShotDamagesTheEnemyInItsSights() => Isolated(() =>
    {
        PlayerController player = EnterLevel();
        AICharacterAttribute enemy = Soldier("Bip01 Head").GetComponent<AICharacterAttribute>();
        enemy.defence = 100;
        enemy.healPoint = 1000;
        player.currentWeapon.Fire_Player();
        // attack 60, penetration 10: defence 99, ceil(6000/99) = 61, a head shot x1.5
        Assert.Equal(1000 - 91.5f, enemy.healPoint);
    });

    [Fact]
    public void ASoldierHitHardTurnsToAlertAndBackToIdle() => Isolated(() =>
    {
        PlayerController player = EnterLevel();
        GameObject soldier = Soldier("Body");
        soldier.GetComponent<AICharacterAttribute>().defence = 100;
        // The threshold of 50 sits below the 61 that the first test's formula gives before the
        // head bonus, which makes this a hard hit.
        soldier.GetComponent<AIDamageReceiver>().singleDamageToReact = 50;
        BehaviorIdle idle = soldier.GetComponent<BehaviorIdle>();
        BehaviorAlert alert = soldier.GetComponent<BehaviorAlert>();
        // Idle hands over to alert when the soldier is attacked, and alert hands back to idle when
        // it is done.
        idle.triggers = new List<AIBehaviorTrigger> { new AIBehaviorTrigger { triggerType = BehaviorTriggerType.BeAttack, targetBehavior = alert } };
        alert.triggers = new List<AIBehaviorTrigger> { new AIBehaviorTrigger { triggerType = BehaviorTriggerType.Done, targetBehavior = idle } };
        Assert.True(idle.enabled);

        player.currentWeapon.Fire_Player();
        Assert.True(alert.enabled);
        Assert.False(idle.enabled);
        Assert.Contains(player.gameObject, soldier.GetComponent<AIController>().EnemyList);
        // The prefab's alertTime is 1, so waiting 1.5 s gives the alert behaviour time to finish
        // and fire its Done trigger.
        Play("wait 1.5");
        Assert.True(idle.enabled);
        Assert.False(alert.enabled);
    });

    [Fact]
    public void AnOrdinaryHitTurnsASoldierToAlert() => Isolated(() =>
    {
        PlayerController player = EnterLevel();
        GameObject soldier = Soldier("Body");
        // singleDamageToReact is left at its prefab value, so this checks that a hit without the
        // hard-hit threshold still triggers BeAttack.
        soldier.GetComponent<AICharacterAttribute>().defence = 100;
        BehaviorAlert alert = soldier.GetComponent<BehaviorAlert>();
        soldier.GetComponent<BehaviorIdle>().triggers = new List<AIBehaviorTrigger> { new AIBehaviorTrigger { triggerType = BehaviorTriggerType.BeAttack, targetBehavior = alert } };
        player.currentWeapon.Fire_Player();
        Assert.True(alert.enabled);
    });

    [Fact]
    public void AKilledSoldierLiesForItsRemovalDelay() => Isolated(() =>
    {
        EnterLevel();
        GameObject soldier = Soldier("Body");
        BehaviorDie die = soldier.AddComponent<BehaviorDie>();
        die.timeToDestroy = 2;
        AIController ai = soldier.GetComponent<AIController>();
        ai.endBehavior = die;
        // Calling OnDie directly skips the damage step; only the end behaviour and its removal
        // timer are being tested.
        ai.OnDie(); // as a lethal explosion or hit reports it
        Assert.True(die.enabled);
        // After 1 s the 2 s delay has not yet passed, so the object still exists. After another
        // 1.5 s (2.5 s in total) it is gone. Both checks use the engine's ==, which treats a
        // destroyed object as null.
        Play("wait 1");
        Assert.True(soldier != null);
        Play("wait 1.5");
        Assert.True(soldier == null);
    });

    [Fact]
    public void AMonsterTouchedBeforeItsAttackIsAssignedKeepsItsBehaviour() => Isolated(() =>
    {
        EnterLevel();
        AIController_CloseCombatMonster monster = Prefab.Spawn("{\"name\":\"Monster\",\"components\":{\"Animator\":{},\"AICharacterAttribute\":{\"attr_type\":1,\"entity_level\":1},"
            + "\"AIController_CloseCombatMonster\":{\"entity_type\":\"EntityType_Gunner\"},\"BehaviorCloseCombatMonsterIdle\":{}}}").GetComponent<AIController_CloseCombatMonster>();
        // With no attack behaviour set, the trigger must still register the ally as an enemy
        // without replacing the start behaviour.
        monster.attackBehavior = null; // set only when a monster possesses it
        monster.startBehavior = monster.GetComponent<BehaviorCloseCombatMonsterIdle>();
        PlayerLoop.Frame();
        Assert.True(monster.startBehavior.enabled);
        GameObject ally = new GameObject("Ally");
        ally.tag = GameTags.Allies;
        monster.SendMessage("OnTrigger", ally);
        Assert.True(monster.startBehavior.enabled);
        Assert.Contains(ally, monster.EnemyList);
    });

    [Fact]
    public void ATurretIdlesThenFiresAtThePlayerUntilEmptyAndReloads() => Isolated(() =>
    {
        PlayerController player = EnterLevel();
        // the player model's collider, registered as PlayerController.Start registers the model's
        GameManager.Instance.RegisterEnemy(player.gameObject.AddComponent<BoxCollider>(), player.gameObject);
        AIControllerTurret turret = Prefab.Spawn("{\"name\":\"Turret\",\"components\":{\"Animator\":{},\"AICharacterAttributeSmart\":{\"attr_type\":1,\"entity_level\":1,\"clipSize\":3,\"firePoints\":[null]},"
            + "\"AIControllerTurret\":{\"dieAudioClips\":[null]},\"UIMonsterHeadTopSign\":{}}}").GetComponent<AIControllerTurret>();
        // The turret stands 10 units along z from the player. The first wait of 2.5 s must leave
        // its clip full, so it is still idling at that point.
        turret.transform.position = player.transform.position + new Vector3(0, 0, 10);
        AICharacterAttributeSmart attr = turret.GetComponent<AICharacterAttributeSmart>();
        attr.projectilePrefab = null; // no bullet art: the shot hits at once
        float hp = player.characterAttribute.healPoint;

        Play("wait 2.5");
        Assert.Equal(3, attr.curAmmoNum);
        // Runs at most 300 frames, and stops as soon as the clip runs empty. The later asserts
        // show whether that happened and whether damage landed.
        for (int i = 0; i < 300 && !turret.m_IsAmmoEmpty; i++)
            PlayerLoop.Frame();
        Assert.Equal(0, attr.curAmmoNum);
        Assert.True(player.characterAttribute.healPoint < hp);
        // Runs at most 300 frames, this time waiting for the reload to clear the empty flag. A
        // refill brings the ammo back to clipSize 3.
        for (int i = 0; i < 300 && turret.m_IsAmmoEmpty; i++)
            PlayerLoop.Frame();
        Assert.Equal(3, attr.curAmmoNum);
    });

    [Fact]
    public void OnlyHeadKillsCountTowardAHeadKillMissionWhichEndsTheLevelWon() => Isolated(() =>
    {
        PlayerController player = EnterLevel();
        List<Mission> missions = MissionSystem.Instance.allMissions;
        missions.Clear();
        // kill with any weapon (9) on the head (1) one gunner (5); the main mission
        missions.Add(new Mission(MissionInfo.ParseFromString("4,9,1,5,1,1")));
        // A body kill at 5 m adds to the kill count but not to the head-kill mission.
        Soldier("Body", 5);
        player.currentWeapon.Fire_Player();
        Assert.Equal(1, GameManager.Instance.GetKilledSoldierCount());
        Assert.Equal(0, missions[0].numCurrent);

        Play("wait 10"); // weapon_2 fires once in 1000/fire_speed(100) s
        // The second soldier is hit in the head at 3 m. That completes the mission's one required
        // kill, and after 6 s the screen shows the victory label.
        Soldier("Bip01 Head", 3);
        player.currentWeapon.Fire_Player();
        Assert.Equal(1, missions[0].numCurrent);
        Assert.Contains("label Label: Victory", Play("wait 6\nshow"));
        Assert.Equal(MissionState.Completed, GameManager.Instance.curMissionState);
    });

    [Fact]
    public void AMainHealthMissionFailsTheLevelWhenAHitTakesHalfTheHealth() => Isolated(() =>
    {
        PlayerController player = EnterLevel();
        MissionSystem.Instance.allMissions.Clear();
        MissionSystem.Instance.allMissions.Add(new Mission(MissionInfo.ParseFromString("1,50,1")));
        AICharacterAttribute enemy = Soldier("Body").GetComponent<AICharacterAttribute>();
        enemy.attack = 500;
        // The hit is sent straight to OnDamage with attack raised to 500, so a single blow takes
        // more than half the health while leaving the player alive.
        player.SendMessage("OnDamage", AttackInfo.BuildAttackInfo_MonsterAttack(enemy, new RaycastHit(), player.gameObject));
        Play("wait 0.1");
        Assert.True(player.characterAttribute.isAlive);
        Assert.True(player.characterAttribute.healPoint < player.characterAttribute.maxHealPoint / 2);
        Assert.Equal(MissionState.Failed, GameManager.Instance.curMissionState);
        Assert.Contains("label Title: Mission failed", Play("wait 6\nshow"));
    });

    [Fact]
    public void TheFirstAidKitHealsAndTheEnergyShieldTakesPartOfAHit() => Isolated(() =>
    {
        PlayerController player = EnterLevel(2, 5);
        CharacterAttribute hero = player.characterAttribute;
        AICharacterAttribute enemy = Soldier("Body").GetComponent<AICharacterAttribute>();
        enemy.attack = 500;
        AttackInfo hit = AttackInfo.BuildAttackInfo_MonsterAttack(enemy, new RaycastHit(), player.gameObject);
        player.SendMessage("OnDamage", hit);
        Play("wait 0.1");
        // With no shield active, the whole weaponDamage comes off full health. That result is the
        // baseline for the heal and shield checks that follow.
        float damage = hit.weaponDamage, hurt = hero.healPoint;
        Assert.Equal(hero.maxHealPoint - damage, hurt);

        Assert.True(player.skillManager.CastSkill(2, null));
        Play("wait 1");
        // skill_template 2: health_rate 40
        Assert.Equal(hurt + hero.maxHealPoint * 0.4f, hero.healPoint);

        float healed = hero.healPoint;
        Assert.True(player.skillManager.CastSkill(5, null));
        // The same AttackInfo is reused, so the shield absorbs 500 of an identical damage value.
        player.SendMessage("OnDamage", hit);
        Play("wait 0.1");
        // skill_template 5: the shield's energy 500 takes the first 500 of the hit
        Assert.Equal(healed - (damage - 500), hero.healPoint);
    });

    /// <summary>Runs frames until an explosion appears, 300 at most.</summary>
    static Explosion WaitForExplosion()
    {
        Explosion explosion = null;
        // Returns null if 300 frames pass with no Explosion in the scene.
        for (int i = 0; i < 300 && explosion == null; i++)
        {
            PlayerLoop.Frame();
            explosion = Object.FindObjectOfType<Explosion>();
        }
        return explosion;
    }

    [Fact]
    public void AGrenadeThrownAtTheEnemyExplodesOnIt() => Isolated(() =>
    {
        PlayerController player = EnterLevel(4);
        AICharacterAttribute enemy = Soldier("Body").GetComponent<AICharacterAttribute>();
        // The enemy is given 100000 health so it survives, and the test can see that its health
        // went down.
        enemy.healPoint = 100000;
        Assert.True(player.skillManager.CastSkill(4, null));
        Play("wait 0.5");
        // The throw comes 0.5 s after casting skill 4; by then the cast has made the grenade
        // action available.
        Assert.True(player.OnUserBattleAction(EUserBattleAction.Throw_Grenade));
        Play("wait 0.8");
        AutoSeekingMissile grenade = Object.FindObjectOfType<AutoSeekingMissile>();
        // The grenade's target lies within 1.1 units of the soldier's position, which shows it
        // seeks the enemy rather than flying straight ahead.
        Assert.True(Vector3.Distance(grenade.seekingPosition, enemy.transform.position) < 1.1f);
        Explosion explosion = WaitForExplosion();
        // skill_template 4: range 30
        Assert.Equal(30, explosion.damageRange);
        Play("wait 0.1");
        Assert.True(enemy.healPoint < 100000);
    });

    [Fact]
    public void AnRPGShellFliesToTheEnemyAndExplodes() => Isolated(() =>
    {
        PlayerController player = EnterLevel(8);
        AICharacterAttribute enemy = Soldier("Body").GetComponent<AICharacterAttribute>();
        enemy.healPoint = 100000;
        Assert.True(player.skillManager.CastSkill(8, null));
        Play("wait 0.5");
        Assert.True(player.OnUserBattleAction(EUserBattleAction.Throw_Rpg));
        // The shell is looked up right after the throw, and its hitObject is checked before any
        // frame runs, so the target is set at launch.
        SimpleBullet shell = Object.FindObjectOfType<SimpleBullet>();
        Assert.Equal(enemy.gameObject, shell.hitObject);
        Explosion explosion = WaitForExplosion();
        // skill_template 8: m_Range 40
        Assert.Equal(40, explosion.damageRange);
        Play("wait 0.1");
        Assert.True(enemy.healPoint < 100000);
    });
}
