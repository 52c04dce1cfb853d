/*
 * Plays the crazy, destroy and PVP battle levels: each is entered through its mode screen, its
 * missing content is built in code, and hits are landed directly. Enter logs in, moves the current
 * main gun to the secondary slot, adds template 1001 as the main gun, shows the mode screen and
 * runs frames until the level has loaded. Soldier spawns a monster prefab from JSON, which the
 * crazy and destroy tests give their battle as the template to copy. Kill calls the receiver's
 * OnDamage with the player's attack. Results are checked on the settlement screens, in PlayerInfo
 * and in LS module data.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ModeBattleTests : GameTest
{
    /// <summary>Logs in with two guns, enters a mode from its screen through UIStandBy's continue button and runs
    /// frames until its level is built (its components not started yet).</summary>
    static void Enter(string screen, string enterButton, string level)
    {
        StartToEnterButton();
        Play("click btnEnterGame\nwait 5");
        // The current main gun becomes the secondary before a new main gun of template 1001 is
        // added, so the player holds two guns.
        LS.LSWeaponModule.Inst.SecondaryWeapon = LS.LSWeaponModule.Inst.MainWeapon;
        LS.LSWeaponModule.Inst.MainWeapon = LS.LSWeaponModule.Inst.AddWeapon(1001);
        UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, screen);
        // ContinueBtn on UIStandBy starts loading the mode's level.
        Play("wait 1\nclick " + enterButton + "\nwait 1\nclick ContinueBtn");
        // Frames are capped at 900; the assert after the loop fails the test if the level name
        // never matched.
        for (int i = 0; i < 900 && Application.loadedLevelName != level; i++)
            PlayerLoop.Frame();
        Assert.Equal(level, Application.loadedLevelName);
    }

    /// <summary>A soldier as the level holds it, for the mode to spawn copies of.</summary>
    static GameObject Soldier()
    {
        // The prefab is given as JSON: a name and its components, with field values for some of
        // them, such as one null move target and AICharacterAttribute type 1.
        return Prefab.Spawn("{\"name\":\"Soldier\",\"components\":{\"Animator\":{},\"AICharacterAttribute\":{\"attr_type\":1},\"AIController\":{},\"AIDamageReceiver\":{},"
            + "\"UIMonsterHeadTopSign\":{},\"NavMeshAgent\":{},\"BehaviorTransposition\":{\"moveTargets\":[null]},\"BoxCollider\":{}}}");
    }

    /// <summary>A lethal hit from the player.</summary>
    static void Kill(GameObject monster)
    {
        PlayerController player = PlayerController.Instance;
        // A damage coefficient of 1000 makes one hit kill these soldiers, which the wave and score
        // asserts rely on.
        monster.GetComponent<AIDamageReceiver>().OnDamage(new AttackInfo { char_attr = player.characterAttribute, damageSource = player.gameObject, damageCoefficient = 1000 });
    }

    [Fact]
    public void CrazyModeSettlesTheWaveReached() => Isolated(() =>
    {
        Enter("UICrazyModeEnter", "btnEnter", "Level_Crazy");
        // One soldier template and one path point serve as start and end for both waves.
        GameObject soldier = Soldier(), point = new GameObject("PathPoint");
        CrazyBattle crazy = Object.FindObjectOfType<CrazyBattle>();
        for (int wave = 1; wave <= 2; wave++)
        {
            // Each entry is numbered by m_WaveNumber and holds a single level-1 soldier.
            CrazyBattle.C_CrazyWave entry = new CrazyBattle.C_CrazyWave { m_IsNumber = true, m_WaveNumber = wave };
            entry.m_CrazyMonster.Add(new CrazyBattle.C_CrazyMonster { m_Monster = soldier, m_MonsterLevel = 1, m_StartPoint = point, m_EndPoint = point, m_Energy = 40 });
            crazy.m_CrazyWave.Add(entry);
        }
        Assert.Contains("label Label: Wave 1", Play("wait 4\nshow"));
        // m_MonsterList[0] is the wave's only monster, so killing it ends wave 1 and wave 2 is
        // shown without a wait.
        Kill(crazy.m_MonsterList[0]);
        Assert.Contains("label Label: Wave 2", Play("show"));
        Kill(crazy.m_MonsterList[0]);
        string shown = Play("wait 6\nshow");
        // crazybattle_reward 100002: the reward of wave 2
        Assert.Contains("label m_PassString: Waves cleared: 2", shown);
        Assert.Contains("label m_ItemNumber: 200", shown);
        Assert.Equal(200, PlayerInfo.golds);
        // One of the day's three entries was used, leaving two.
        Assert.Equal(2, LS.LSCrazyModule.Inst.GetData().leftEnterCount);
    });

    [Fact]
    public void DestroyModeScoresKillsAndKeepsTheHighScore() => Isolated(() =>
    {
        Enter("UIBiochemical_model", "enterZombieLevelBtn", "Level_Destroy");
        DestroyBattle destroy = Object.FindObjectOfType<DestroyBattle>();
        // The level gets one soldier type, one birth point and an end point 100 units away for the
        // spawned soldiers to walk to.
        destroy.m_Monsters = new List<GameObject> { Soldier() };
        destroy.m_BrithPoint = new List<Transform> { new GameObject("Birth").transform };
        destroy.m_EndPoint = new List<Transform> { new GameObject("End").transform };
        destroy.m_EndPoint[0].position = new Vector3(100, 0, 0);
        Play("wait 10");
        // destroy_level 10, wave 1: three soldiers worth 100 each, a hit scores at most 500
        foreach (DestroyBattleMonsterConfig monster in Object.FindObjectsOfType<DestroyBattleMonsterConfig>())
            Kill(monster.gameObject);
        // Each kill scores 100 for the soldier plus 500 for the hit, so three kills give 3 × 600 =
        // 1800.
        Assert.Contains("label Score: 1800", Play("wait 2\nshow"));
        GameManager.Instance.OnGameCountDownOver(); // what UIMain's countdown calls at the level's 300 s
        string shown = Play("wait 7\nshow");
        Assert.Contains("sprite m_score_Num_sprite3: White_01", shown);
        // The settlement lists 500 gold, which matches PlayerInfo.golds, and an item count of 10.
        Assert.Contains("label m_ItemCount: 500", shown);
        Assert.Contains("label m_ItemCount: 10", shown);
        Assert.Equal(500, PlayerInfo.golds);
        Assert.Equal(1800, PlayerInfo_Destroy.score);
        Assert.Equal(1800, LS.LSDestroyModule.Inst.GetData().highestScore);
    });

    [Fact]
    public void PvpEndsAtThreeKillsAndRaisesThePvpLevel() => Isolated(() =>
    {
        Enter("UIPersonvPerson", "Match1v1", "Level_PVP_RT_1V1_1");
        // pvpExp is set to 90 after entering, so the 36 earned brings it to 126 and level 2.
        LS.LSRTBattleModule.Inst.GetData().pvpExp = 90;
        Assert.Contains("label m_guize: Kill the most enemies to win", Play("wait 7\nshow"));
        RTData rt = RTData.Instance;
        // dozenPlayers[0] is the AI opponent the level spawned.
        DummyAction opponent = rt.dozenPlayers[0];
        Assert.Equal("PVP_DummyPlayer_AI(Clone)", opponent.name);
        for (int kill = 0; kill < 3; kill++)
        {
            // Each kill hits until opp_role_info reports the opponent dead, with at most 100 hits;
            // the first two kills use head shots and the third a bomb, so both damage paths are
            // covered.
            for (int hit = 0; hit < 100 && RTGame.opp_role_info.IsAlive(); hit++)
            {
                if (kill < 2)
                    rt.DoDamageShootWeapon(rt.playerUniqueId, opponent.gameObject, HitPart.Head, Vector3.zero, opponent.transform.position, false);
                else
                    rt.OnBomb(rt.playerUniqueId, opponent.transform.position, 3, 5000);
            }
            // After the third kill, this wait lets the match end and its result screen appear.
            Play("wait 7");
        }
        string shown = Play("show");
        // rtbattle_config: 30 for the win and 2 a kill
        Assert.Contains("sprite m_result_sprite: PVP_Win", shown);
        // 36 = 30 for the win + 3 kills × 2.
        Assert.Contains("label m_exp_label: 36", shown);
        Assert.Equal(126, PlayerInfo.GetRTBattleData().exp);
        Assert.Equal(2, PlayerInfo.GetRTBattleData().level);
    });

    [Fact]
    public void RunningAwayFromPvpCountsNoBattle() => Isolated(() =>
    {
        Enter("UIPersonvPerson", "Match1v1", "Level_PVP_RT_1V1_1");
        // Escape opens the leave dialog and leftBtn confirms it; five seconds let the game return
        // to GameFunction.
        Play("wait 7\nkey Escape\nwait 1\nclick leftBtn\nwait 5");
        // the settlement goes out with result 0 (ran away), which the local server does not count
        Assert.False(RTData.Instance.rtgame.battle_on);
        Assert.Equal("GameFunction", Application.loadedLevelName);
        // pvpTotalCount stays 0 because the result-0 settlement is not counted.
        Assert.Equal(0, LS.LSRTBattleModule.Inst.GetData().pvpTotalCount);
    });
}
