/*
 * Controls an enemy that alternates laser and missile attacks, with an idle pause between them.
 * ConstructBehaviorPool builds the idle, missile, laser and death behaviors,
 * AssignStartEndBehavior starts it idle, and OnBehaviorOver uses mLastBehavior to choose the next
 * attack. Animation events do the rest: keys such as "alive_N" spawn a short-lived effect on the
 * Nth bound object, and missile keys call into the missile behavior while it is current.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIControllerSpiderMachine : AIControllerSmart
{
    public GameObject DeadEffectPrefab;
    public AudioClip dieAudioClips;
    public AudioClip aliveAudioClips;
    [SerializeField]
    List<GameObject> aliveEffectBoundTo;
    [SerializeField]
    List<GameObject> aliveEffect;

    #region behavior configure
    // behavior pool
    public AIBehaviorSmart IDLE;
    public AIBehaviorSmart MOVE;
    public AIBehaviorSmart FIREMISSILE;
    public AIBehaviorSmart FIRELASER;
    public AIBehaviorSmart DIERAGDOLL;
    public AIBehaviorSmart DEAD;
    #endregion 

    AIBehaviorSmart mLastBehavior;

    [SerializeField]
    BehaviorParam_Laser laserBehaviorParam;

    [SerializeField]
    BehaviorParam_Missile missileBehaviorParam;

    [SerializeField]
    float idleTime = 1.5f;

    [HideInInspector]
    public bool m_MissileHasCoolDown = true;

    public override void Awake()
    {
        base.Awake();

        // Set after base.Awake, so it overrides any value the base class assigns there.
        lookEnemyDirect = false;
    }

    public void OnEnable()
    {
        // Reset on every enable, so a re-enabled object starts on the ground again.
        EPosStatus = AIControllerSmart.PosStatus.ON_GROUND;
    }

    #region construct fight behavior relationship

    protected override void ConstructBehaviorPool()
    {
        behaviorList = new List<AIBehaviorSmart>();

        AIBehaviorTriggerSmart trigger = null;

        IDLE = new BehaviorIdleSmart(animator, this, aiCharacterAttribute, this.gameObject);
        IDLE.InitCustomizedParam(idleTime);
        behaviorList.Add(IDLE);

        FIREMISSILE = new BehaviorFireMissileSmartNormal(animator, this, aiCharacterAttribute, this.gameObject, missileBehaviorParam);
        behaviorList.Add(FIREMISSILE);

        FIRELASER = new BehaviorFireLaserSmartNormal(animator, this, aiCharacterAttribute, this.gameObject, laserBehaviorParam);
        behaviorList.Add(FIRELASER);

        DEAD = new BehaviorDieSmart(animator, this, aiCharacterAttribute, this.gameObject);
        DEAD.InitCustomizedParam(DeadEffectPrefab, m_DeadEffectPoint, dieAudioClips, false, 0.7f, 0f);
        behaviorList.Add(DEAD);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        IDLE.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        FIREMISSILE.InsertNextBehaviorTrigger(trigger);
        // The missile behavior has a second trigger, for BeComboAttack, besides Done.
        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.BeComboAttack);
        FIREMISSILE.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        FIRELASER.InsertNextBehaviorTrigger(trigger);

        trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
        DEAD.InsertNextBehaviorTrigger(trigger);
    }

    protected override void AssignStartEndBehavior()
    {
        startBehavior = IDLE;
        endBehavior = DEAD;
    }

    #endregion

    /// <summary>
    /// Idle alternates the attacks. mLastBehavior is stored at the end of each call, so when IDLE
    /// ends it still holds the attack that came before it. Starting from null, the order is IDLE,
    /// FIRELASER, IDLE, FIREMISSILE, IDLE, FIRELASER, and so on. Both attacks return to IDLE, and
    /// other behaviors keep whatever target the trigger already has.
    /// </summary>
    public override void OnBehaviorOver(AIBehaviorSmart behavior, AIBehaviorTriggerSmart trigger, out AIBehaviorSmart nextBehavior)
    {
        if (behavior == IDLE)
        {
            if (mLastBehavior == FIRELASER)
            {
                trigger.targetBehavior = FIREMISSILE;
            }
            else
            {
                trigger.targetBehavior = FIRELASER;
            }
        }
        else if(behavior == FIREMISSILE)
        {
            trigger.targetBehavior = IDLE;
        }
        else if(behavior == FIRELASER)
        {
            trigger.targetBehavior = IDLE;
        }

        mLastBehavior = behavior;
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

    public override void Start()
    {
        base.Start();
        // Fires the Alive animator trigger once base start-up is done.
        animator.SetTrigger("Alive");
    }

    void OnAnimationEvent(string key)
    {
        if (key.StartsWith("alive"))
        {
            // Keys starting with "alive" must carry a number after an underscore; for example,
            // "alive_2" selects index 1 of both lists. Without that number the split index or the
            // parse throws.
            int idx = int.Parse(key.Split('_')[1]);
            // Spawns only if both lists hold at least idx entries and both entries are non-null
            // Unity objects.
            if (aliveEffect.Count>= idx && aliveEffect[idx-1] && aliveEffectBoundTo.Count >= idx && aliveEffectBoundTo[idx-1])
            {
                GameObject o =  (GameObject)GameObject.Instantiate(aliveEffect[idx - 1]);
                o.transform.localScale = new Vector3(2, 2, 2);
                GameObject.DestroyObject(o, 3f);
                o.transform.localPosition = Vector3.zero;
                // With worldPositionStays false, the zero local position and the scale of 2 are
                // kept relative to the bound object. The instance is destroyed 3 seconds after
                // spawning.
                o.transform.SetParent(aliveEffectBoundTo[idx - 1].transform, false); 
            }
            if (aliveAudioClips != null)
            {
                NGUITools.PlaySound(aliveAudioClips);
                // Cleared after playing, so the sound plays only once even if several alive events
                // arrive.
                aliveAudioClips = null;
            }
        }
        else if (key.StartsWith("missile_fire"))
        {
            // Missile events are ignored unless the missile behavior is current, and the cast
            // relies on that check.
            if (currentBehavior == FIREMISSILE)
            {
                var b = (BehaviorFireMissileSmartNormal)currentBehavior;
                b.FireMissileTurn();
            }
        }
        else if (key.Equals("missile_end"))
        {
            if (currentBehavior == FIREMISSILE)
            {
                var b = (BehaviorFireMissileSmartNormal)currentBehavior;
                b.MissileEnd();
            }
        }
    }

    void LateUpdate()
    {
        // Forwards LateUpdate to the current behavior, so currentBehavior must be set before the
        // first LateUpdate.
        currentBehavior.LateUpdate();
    }
}
