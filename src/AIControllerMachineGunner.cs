/*
 * Drives an enemy through a graph of behavior objects. ConstructBehaviorPool builds each behavior
 * and gives it one Done trigger. AssignStartEndBehavior marks OpeningJump as the first behavior
 * and DEAD as the last, and OnBehaviorOver picks what follows whenever a behavior ends. After an
 * opening jump and landing, the enemy cycles through four lift-off/drop-down pairs, firing or
 * throwing a grenade after each landing, and m_ExceptNumber keeps it from reusing the pair it just
 * landed with. As its health falls past set percentages it asks LevelManager for reinforcement
 * waves. Both target lists need five transforms each before the pool is built, and AddPoint is one
 * way to fill them.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class AIControllerMachineGunner : AIControllerSmart
{
    public GameObject muzzleEffectPrefab;
    public DeadRagdoll deadRagdollPrefab;
    public AudioClip attackAudioClip;
    public AudioClip[] dieAudioClips;
    public AutoSeekingMissile grenadePrefab_;
    public string alertSpriteName;

    [HideInInspector]
    public int m_State;
    [HideInInspector]
    public bool m_IsInPosition;
    [HideInInspector]
    public bool m_CanCalling;
    [HideInInspector]
    public bool m_IsAmmoEmpty;
    
    #region behavior configure
    // behavior pool
    public AIBehaviorSmart OpeningJump;
    public AIBehaviorSmart OpeningLand;
    public AIBehaviorSmart LIFTOFF;
    public AIBehaviorSmart LIFTOFF_S;
    public AIBehaviorSmart LIFTOFF_T;
    public AIBehaviorSmart LIFTOFF_F;
    public AIBehaviorSmart DROPDOWN;
    public AIBehaviorSmart DROPDOWN_S;
    public AIBehaviorSmart DROPDOWN_T;
    public AIBehaviorSmart DROPDOWN_F;
    public AIBehaviorSmart IDLE;
    public AIBehaviorSmart OPENFIRE;
    public AIBehaviorSmart RELOAD;
    public AIBehaviorSmart Grenade;
    public AIBehaviorSmart CallingHelp;
    public AIBehaviorSmart DEAD;

    // behavior parameters
    // tween position speed
    public float m_LiftOffSpeed = 7f;
    /// <summary>
    /// Speed given to all five drop-down behaviors; the lift-off behaviors are given 1.5f instead.
    /// </summary>
    public float m_DropDownSpeed = 5f;

    /// <summary>
    /// One-shot flags for the five reinforcement waves; OnBehaviorOver clears each flag when it
    /// calls that wave, so each wave is requested at most once unless something sets the flag
    /// again.
    /// </summary>
    [HideInInspector]
    public bool m_IsCallingWave0 = true;
    [HideInInspector]
    public bool m_IsCallingWave1 = true;
    [HideInInspector]
    public bool m_IsCallingWave2 = true;
    [HideInInspector]
    public bool m_IsCallingWave3 = true;
    [HideInInspector]
    public bool m_IsCallingWave4 = true;
    /// <summary>
    /// Number of the lift-off/drop-down pair last landed with (1 for LIFTOFF/DROPDOWN up to 4 for
    /// the _F pair); the random picks in OnBehaviorOver drop it from the candidates. The start
    /// value -1 is outside 1..5, so nothing is excluded before the first landing.
    /// </summary>
    [HideInInspector]
    public int m_ExceptNumber = -1;

    #endregion

    public override void Awake()
    {
        base.Awake();
    }

    #region construct fight behavior relationship

    /// <summary>
    /// Creates each behavior with the shared animator, attribute and game object, then gives it its
    /// parameters. Index 0 of m_LiftOffTargets and m_DropDownTargets goes to the opening pair and
    /// indices 1 to 4 go to the four later pairs, so both lists need at least five entries when
    /// this runs. Each behavior gets a single Done trigger with false as its first argument and no
    /// target; OnBehaviorOver assigns trigger.targetBehavior.
    /// </summary>
    protected override void ConstructBehaviorPool()
    {
        behaviorList = new List<AIBehaviorSmart>();

        AIBehaviorTriggerSmart trigger = null;

        OpeningJump = new BehaviorLiftOffSmart(animator, this, aiCharacterAttribute, this.gameObject);
        OpeningJump.InitCustomizedParam(m_LiftOffTargets[0], 1.5f);
        behaviorList.Add(OpeningJump);

        OpeningLand = new BehaviorDropDownSmart(animator, this, aiCharacterAttribute, this.gameObject);
        OpeningLand.InitCustomizedParam(m_DropDownTargets[0], m_DropDownSpeed);
        behaviorList.Add(OpeningLand);

        LIFTOFF = new BehaviorLiftOffSmart(animator, this, aiCharacterAttribute, this.gameObject);
        LIFTOFF.InitCustomizedParam(m_LiftOffTargets[1], 1.5f);
        behaviorList.Add(LIFTOFF);

        LIFTOFF_S = new BehaviorLiftOffSmart(animator, this, aiCharacterAttribute, this.gameObject);
        LIFTOFF_S.InitCustomizedParam(m_LiftOffTargets[2], 1.5f);
        behaviorList.Add(LIFTOFF_S);

        LIFTOFF_T = new BehaviorLiftOffSmart(animator, this, aiCharacterAttribute, this.gameObject);
        LIFTOFF_T.InitCustomizedParam(m_LiftOffTargets[3], 1.5f);
        behaviorList.Add(LIFTOFF_T);

        LIFTOFF_F = new BehaviorLiftOffSmart(animator, this, aiCharacterAttribute, this.gameObject);
        LIFTOFF_F.InitCustomizedParam(m_LiftOffTargets[4], 1.5f);
        behaviorList.Add(LIFTOFF_F);

        DROPDOWN = new BehaviorDropDownSmart(animator, this, aiCharacterAttribute, this.gameObject);
        DROPDOWN.InitCustomizedParam(m_DropDownTargets[1], m_DropDownSpeed);
        behaviorList.Add(DROPDOWN);

        DROPDOWN_S = new BehaviorDropDownSmart(animator, this, aiCharacterAttribute, this.gameObject);
        DROPDOWN_S.InitCustomizedParam(m_DropDownTargets[2], m_DropDownSpeed);
        behaviorList.Add(DROPDOWN_S);

        DROPDOWN_T = new BehaviorDropDownSmart(animator, this, aiCharacterAttribute, this.gameObject);
        DROPDOWN_T.InitCustomizedParam(m_DropDownTargets[3], m_DropDownSpeed);
        behaviorList.Add(DROPDOWN_T);

        DROPDOWN_F = new BehaviorDropDownSmart(animator, this, aiCharacterAttribute, this.gameObject);
        DROPDOWN_F.InitCustomizedParam(m_DropDownTargets[4], m_DropDownSpeed);
        behaviorList.Add(DROPDOWN_F);

        IDLE = new BehaviorIdleSmart(animator, this, aiCharacterAttribute, this.gameObject);
        IDLE.InitCustomizedParam(1);
        behaviorList.Add(IDLE);

        OPENFIRE = new BehaviorOpenFireSmart(animator, this, aiCharacterAttribute, this.gameObject);
        OPENFIRE.InitCustomizedParam(muzzleEffectPrefab, attackAudioClip, 0.1f, false, 0, 0.5f);
        behaviorList.Add(OPENFIRE);

        RELOAD = new BehaviorReloadSmart(animator, this, aiCharacterAttribute, this.gameObject);
        RELOAD.InitCustomizedParam(0.1f);
        behaviorList.Add(RELOAD);

        Grenade = new BehaviorThrowGrenadeSmart(animator, this, aiCharacterAttribute, this.gameObject);
        Grenade.InitCustomizedParam(grenadePrefab_, alertSpriteName);
        behaviorList.Add(Grenade);

        DEAD = new BehaviorDieRagdollSmart(animator, this, aiCharacterAttribute, this.gameObject);
        DEAD.InitCustomizedParam(deadRagdollPrefab, dieAudioClips, 0.3f);
        behaviorList.Add(DEAD);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        OpeningJump.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        OpeningLand.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        LIFTOFF.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        LIFTOFF_S.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        LIFTOFF_T.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        LIFTOFF_F.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        DROPDOWN.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        DROPDOWN_S.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        DROPDOWN_T.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        DROPDOWN_F.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        IDLE.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        OPENFIRE.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        RELOAD.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        Grenade.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        DEAD.InsertNextBehaviorTrigger(trigger);
    }

    protected override void AssignStartEndBehavior()
    {
        startBehavior = OpeningJump;
        endBehavior = DEAD;
    }

    #endregion

    /// <summary>
    /// Each frame, while at least one enemy is known and the AI system exists, broadcasts a
    /// CallCompanion event about the first enemy from this position, with 10 and null as the
    /// remaining OnRangeEvent arguments.
    /// </summary>
    void Update()
    {
        base.Update();
        if (enemies.Count > 0 && AISystem.Instance != null)
        {
            AISystem.Instance.OnRangeEvent(new AIEvent(AIEventID.CallCompanion, enemies[0]),
                transform.position, 10, null);
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Chooses the behavior that follows the one that just ended. It first handles reinforcement
    /// waves, then writes the successor of the finished behavior into trigger.targetBehavior, and
    /// finally resolves nextBehavior from the trigger.
    /// </summary>
    public override void OnBehaviorOver(AIBehaviorSmart behavior, AIBehaviorTriggerSmart trigger, out AIBehaviorSmart nextBehavior)
    {
        float healPoint = aiCharacterAttribute.healPoint;
        // Health as a percentage of its maximum; for example, 300 of 1000 gives 30.
        float hp = aiCharacterAttribute.healPoint * 100 / aiCharacterAttribute.maxHealPoint;

        // The lowest threshold is tested first and only one branch runs per call, but each branch
        // clears its flag before calling this method again. The nested call therefore moves on to
        // the next uncalled wave. At 30 percent with all flags set, wave 2 is called, the nested
        // call calls wave 1, its own nested call calls wave 0, and recursion stops when no flag
        // matches. Clearing the flag before recursing is what ends the recursion.
        if (hp <= 15 && m_IsCallingWave4)
        {
            animator.SetTrigger("CallingHelp");
            LevelManager.Inst.OnCallingMonsters(4);
            m_IsCallingWave4 = false;
            // The nested call runs the DROPDOWN_F branch (camera shake, m_ExceptNumber set to 4,
            // OPENFIRE or Grenade as target) and sets nextBehavior. The code below then runs for
            // the original behavior and overwrites the trigger target and nextBehavior whenever
            // that behavior has a branch.
            OnBehaviorOver(DROPDOWN_F, trigger, out nextBehavior);
        }
        else if (hp <= 20 && m_IsCallingWave3)
        {
            animator.SetTrigger("CallingHelp");
            LevelManager.Inst.OnCallingMonsters(3);
            m_IsCallingWave3 = false;
            OnBehaviorOver(DROPDOWN_F, trigger, out nextBehavior);
        }
        else if (hp <= 40 && m_IsCallingWave2)
        {
            animator.SetTrigger("CallingHelp");
            LevelManager.Inst.OnCallingMonsters(2);
            m_IsCallingWave2 = false;
            OnBehaviorOver(DROPDOWN_F, trigger, out nextBehavior);
        }
        else if (hp <= 60 && m_IsCallingWave1)
        {
            animator.SetTrigger("CallingHelp");
            LevelManager.Inst.OnCallingMonsters(1);
            m_IsCallingWave1 = false;
            OnBehaviorOver(DROPDOWN_F, trigger, out nextBehavior);
        }
        else if (hp <= 80 && m_IsCallingWave0)
        {
            animator.SetTrigger("CallingHelp");
            LevelManager.Inst.OnCallingMonsters(0);
            m_IsCallingWave0 = false;
            OnBehaviorOver(DROPDOWN_F, trigger, out nextBehavior);
        }

        // Opening sequence: jump, land with a camera shake, then throw a grenade.
        if (behavior == OpeningJump)
        {
            trigger.targetBehavior = OpeningLand;
        }
        else if (behavior == OpeningLand)
        {
            PlayerController.Instance.playerCamera.StartShakeCamera(1);
            trigger.targetBehavior = Grenade;
        }
        else if (behavior == Grenade)
        {
            // Candidates are 1 to 5 minus the pair last landed with; -1 removes nothing.
            int[] numbers = Enumerable.Range(1, 5).Except(new int[] { m_ExceptNumber }).ToArray();
            // The int overload of Random.Range excludes its maximum, so r runs from 0 to Length -
            // 2 and the last candidate, 5, is never drawn. For example, after DROPDOWN_T the
            // candidates are {1, 2, 4, 5} and randN is 1, 2 or 4.
            int r = UnityEngine.Random.Range(0, numbers.Length - 1);
            int randN = numbers[r];

            // Values 1 to 4 select the four lift-off behaviors, and each lift-off is later
            // followed by its matching drop-down.
            switch (randN)
            {
                case 1:
                    trigger.targetBehavior = LIFTOFF;
                    break;
                case 2:
                    trigger.targetBehavior = LIFTOFF_S;
                    break;
                case 3:
                    trigger.targetBehavior = LIFTOFF_T;
                    break;
                case 4:
                    trigger.targetBehavior = LIFTOFF_F;
                    break;
            }
        }
        else if (behavior == OPENFIRE)
        {
            // Reloads when the ammo flag is set; otherwise picks a new lift-off pair the same way
            // as after a grenade.
            if (m_IsAmmoEmpty)
            {
                trigger.targetBehavior = RELOAD;
            }
            else
            {
                int[] numbers = Enumerable.Range(1, 5).Except(new int[] { m_ExceptNumber }).ToArray();
                int r = UnityEngine.Random.Range(0, numbers.Length - 1);
                int randN = numbers[r];

                switch (randN)
                {
                    case 1:
                        trigger.targetBehavior = LIFTOFF;
                        break;
                    case 2:
                        trigger.targetBehavior = LIFTOFF_S;
                        break;
                    case 3:
                        trigger.targetBehavior = LIFTOFF_T;
                        break;
                    case 4:
                        trigger.targetBehavior = LIFTOFF_F;
                        break;
                }
            }
        }
        else if (behavior == RELOAD)
        {
            // After reloading the enemy idles, and the end of the idle leads to a new lift-off.
            trigger.targetBehavior = IDLE;
        }
        else if (behavior == IDLE)
        {
            int[] numbers = Enumerable.Range(1, 5).Except(new int[] { m_ExceptNumber }).ToArray();
            int r = UnityEngine.Random.Range(0, numbers.Length - 1);
            int randN = numbers[r];

            switch (randN)
            {
                case 1:
                    trigger.targetBehavior = LIFTOFF;
                    break;
                case 2:
                    trigger.targetBehavior = LIFTOFF_S;
                    break;
                case 3:
                    trigger.targetBehavior = LIFTOFF_T;
                    break;
                case 4:
                    trigger.targetBehavior = LIFTOFF_F;
                    break;
            }
        }
        else if (behavior == LIFTOFF)
        {
            // Each lift-off is followed by its own drop-down. Each drop-down shakes the camera,
            // records its pair number in m_ExceptNumber and picks OPENFIRE or Grenade with equal
            // odds.
            trigger.targetBehavior = DROPDOWN;
        }
        else if (behavior == DROPDOWN)
        {
            PlayerController.Instance.playerCamera.StartShakeCamera(1);
            m_ExceptNumber = 1;
            System.Random rdn = new System.Random();
            // Next(0, 2) returns 0 or 1.
            int rn = rdn.Next(0, 2);
            switch (rn)
            {
                case 0:
                    trigger.targetBehavior = OPENFIRE;
                    break;
                case 1:
                    trigger.targetBehavior = Grenade;
                    break;
            }
        }
        else if (behavior == LIFTOFF_S)
        {
            trigger.targetBehavior = DROPDOWN_S;
        }
        else if (behavior == DROPDOWN_S)
        {
            PlayerController.Instance.playerCamera.StartShakeCamera(1);
            m_ExceptNumber = 2;
            System.Random rdn = new System.Random();
            int rn = rdn.Next(0, 2);
            switch (rn)
            {
                case 0:
                    trigger.targetBehavior = OPENFIRE;
                    break;
                case 1:
                    trigger.targetBehavior = Grenade;
                    break;
            }
        }
        else if (behavior == LIFTOFF_T)
        {
            trigger.targetBehavior = DROPDOWN_T;
        }
        else if (behavior == DROPDOWN_T)
        {
            PlayerController.Instance.playerCamera.StartShakeCamera(1);
            m_ExceptNumber = 3;
            System.Random rdn = new System.Random();
            int rn = rdn.Next(0, 2);
            switch (rn)
            {
                case 0:
                    trigger.targetBehavior = OPENFIRE;
                    break;
                case 1:
                    trigger.targetBehavior = Grenade;
                    break;
            }
        }
        else if (behavior == LIFTOFF_F)
        {
            trigger.targetBehavior = DROPDOWN_F;
        }
        else if (behavior == DROPDOWN_F)
        {
            PlayerController.Instance.playerCamera.StartShakeCamera(1);
            m_ExceptNumber = 4;
            System.Random rdn = new System.Random();
            int rn = rdn.Next(0, 2);
            switch (rn)
            {
                case 0:
                    trigger.targetBehavior = OPENFIRE;
                    break;
                case 1:
                    trigger.targetBehavior = Grenade;
                    break;
            }
        }

        // With useProbability false, the fixed targetBehavior set above is used. Otherwise AITools
        // picks an index into probableBehaviors and that entry's target is used.
        if (!trigger.useProbability)
        {
            nextBehavior = trigger.targetBehavior;
        }
        else
        {
            int value = AITools.PickUpElementByProbabilitySmart(ref trigger.probableBehaviors);

            nextBehavior = trigger.probableBehaviors[value].targetBehavior;
        }
    }

    /// <summary>
    /// Fills the lift-off list up to five transforms first, then the drop-down list up to five; any
    /// later call is ignored. Call order decides which pair a point serves: the first and sixth
    /// calls give the opening pair, the second and seventh the LIFTOFF/DROPDOWN pair, and so on.
    /// </summary>
    public void AddPoint(Transform tr)
    {
        if (m_LiftOffTargets.Count < 5)
        {
            m_LiftOffTargets.Add(tr);
        }
        else if (m_DropDownTargets.Count < 5)
        {
            m_DropDownTargets.Add(tr);
        }
    }
}
