/*
 * Runs one AI unit as a set of AIBehavior components, keeping one enabled and moving to another
 * when OnTrigger reports a trigger type that the current behavior maps to a target. Start
 * registers the unit with the AISystem singleton, which later calls OnEvent to hand broadcast
 * events to the enabled behavior. Leaving a behavior that has a cooldown puts it in a list whose
 * timers Update advances, and a switch blocked by the target's cooldown is retried on the next
 * frame. FreezeStart saves the agent and animator speeds into base-class fields that FreezeEnd
 * writes back, so the two are meant to be called as a pair.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIController : AIBase
{
    [HideInInspector]
    public AICharacterAttribute aiAttribute;

    /// <summary>
    /// Used first in Start; when left empty, Start falls back to whatever AIBehavior GetComponent
    /// returns on this object.
    /// </summary>
    public AIBehavior startBehavior;
    /// <summary>
    /// Target of SwitchToEndBehavior; when null, that method raises a UnitDie event instead of
    /// switching.
    /// </summary>
    public AIBehavior endBehavior;

    /// <summary>
    /// The behavior being run; every switch disables it before enabling its replacement.
    /// </summary>
    protected AIBehavior currentBehavior;

    public string startPlayStateName;

    /// <summary>
    /// Behaviors whose cooldown is running; Update removes each one when its passedCDTime reaches
    /// coolDownTime.
    /// </summary>
    protected List<AIBehavior> currentBehaviorsInCD = new List<AIBehavior>();

    public virtual void Awake()
    {
        enemies = new List<GameObject>();
        aiAttribute = GetComponent<AICharacterAttribute>();

        if (laserObject != null)
        {
            laserObject.SetActive(false);
        }
    }

    public override void Start()
    {
        base.Start();

        if (AISystem.Instance != null)
            AISystem.Instance.RegisterAIController(this);

        if (startBehavior != null)
            currentBehavior = startBehavior;
        else
            currentBehavior = GetComponent<AIBehavior>();

        if (currentBehavior != null)
            currentBehavior.enabled = true;


        // A unit spawned while the sniper skill is active freezes every registered AI, itself
        // included because it registered just above, so late spawns match the frozen state.
        if (UICrazyBattleSkillBar.C_UICrazyBattleSkillBar != null)
        { 
            if (UICrazyBattleSkillBar.C_UICrazyBattleSkillBar.m_IsSniperWeaponSkill == true)
            {
                AISystem.Instance.FreezeAllStart(true);
            }
        }

        // send message
        if (AISystem.Instance != null)
            AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitMove, this.gameObject));
    }

    public void FreezeStart(bool freze_animation)
    {
        if (currentBehavior != null)
            currentBehavior.enabled = false;

        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        if (agent != null)
        {
            // FreezeEnd restores this saved speed, so a second FreezeStart before FreezeEnd saves
            // 0 and the later restore leaves the agent at 0.
            navSpeedBeforeFreeze=agent.speed;
            if (agent.enabled)
                agent.Stop();
            agent.speed = 0.0f;
        }

        if (freze_animation)
        {
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                // Written only when animation is frozen, so FreezeEnd with recoverAnimatorSpeed
                // after FreezeStart(false) applies whatever speed an earlier freeze saved.
                animatorSpeedBeforeFreeze = animator.speed;
                animator.speed = 0.0f;
            }
        }

    }

    public void FreezeEnd(bool recoverAnimatorSpeed, bool recoverNavSpeed)
    {
        if (currentBehavior != null)
            currentBehavior.enabled = true;

        if (recoverNavSpeed)
        {
            NavMeshAgent agent = GetComponent<NavMeshAgent>();
            if (agent != null)
            {
                agent.speed = navSpeedBeforeFreeze;
                if (agent.enabled)
                    agent.Resume();
            }
        }

        if (recoverAnimatorSpeed)
        {
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.speed = animatorSpeedBeforeFreeze;
            }
        }
    }

    public void OnTrigger(BehaviorTriggerType triggerType)
    {

        if (currentBehavior != null)
        {
            AIBehavior destBehavior;
            // GetTriggerBehavior returns false when the current behavior has no transition for
            // this trigger; the UnitMove event below is still sent.
            if (currentBehavior.GetTriggerBehavior(triggerType, out destBehavior))
            {
                // The IndexOf guard keeps each behavior in the list once, so its timer advances
                // only once per frame.
                if (currentBehavior.hasCoolDown && currentBehaviorsInCD.IndexOf(currentBehavior)==-1)
                {
                    currentBehaviorsInCD.Add(currentBehavior);
                    currentBehavior.isInCoolDownState = true;
                }

                // When the target is cooling down the current behavior stays enabled, already
                // marked as cooling, and Update repeats this trigger next frame.
                if (destBehavior.isInCoolDownState)
                {
                    tryAgainDueToCD = true;
                    lastTriggerType = triggerType;
                }
                else
                {
                    currentBehavior.enabled = false;
                    destBehavior.enabled = true;
                    currentBehavior = destBehavior;
                }

            }

            // send message
            if (AISystem.Instance != null)
                AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitMove, this.gameObject));
        }
        
    }

    IEnumerator TrySwitchAgain(BehaviorTriggerType triggerType)
    {
        yield return new WaitForSeconds(1.0f);
        
        OnTrigger(triggerType);
    }

    public virtual void Update()
    {
        if (tryAgainDueToCD == true)
        {
            // The flag is cleared before the retry so a still-blocked target sets it again, giving
            // one retry per frame until the cooldown ends.
            tryAgainDueToCD = false;   
            OnTrigger(lastTriggerType);
        }

        // Iterating backwards lets RemoveAt drop an entry without skipping the next; with
        // coolDownTime 2 and frames of 0.5 s an entry is released on the fourth frame.
        for (int i = currentBehaviorsInCD.Count - 1; i >= 0; --i)
        {
            if (currentBehaviorsInCD[i].hasCoolDown && currentBehaviorsInCD[i].isInCoolDownState==true)
            {
                currentBehaviorsInCD[i].passedCDTime += Time.deltaTime;
                if (currentBehaviorsInCD[i].passedCDTime >= currentBehaviorsInCD[i].coolDownTime)
                {
                    currentBehaviorsInCD[i].isInCoolDownState = false;
                    currentBehaviorsInCD[i].passedCDTime = 0.0f;

                    currentBehaviorsInCD.RemoveAt(i);
                }
            }
        }
    }

    public virtual void OnEvent(AIEvent e)
    {
        if (currentBehavior != null && currentBehavior.enabled)
        {
            currentBehavior.OnEvent(e);
        }
    }
    
    public virtual void OnKilled(GameObject killer, bool killer_is_player, int kill_way)
    {
        GameManager.Instance.OnMonsterKilled(gameObject, lethalPart, entity_type, killer_is_player, kill_way);

        //召唤者被杀，打断召唤物回血
        AIHealingReceiver healingReceiver = GetComponent<AIHealingReceiver>();
        if (healingReceiver != null)
        {
            healingReceiver.OnIntercepted();
        }

        if (GameMode.CurGameMode == eGameMode.DestroyBattle)
        {
            DestroyBattle.m_DestroyBattle.OnKilled(gameObject);
        }

        if (GameMode.CurGameMode == eGameMode.CrazyBattle)
        {
            CrazyBattle.m_CrazyBattle.OnKilledCrazyBattleMonster(gameObject, "AIController");
        }
    }

    protected virtual void OnDestroy()
    { 
        if(AISystem.Instance!=null)
            AISystem.Instance.RemoveAIController(this);
    }

    public void SwitchToEndBehavior()
    {
        // Switches only when both behaviors exist and differ; with no end behavior and an AISystem
        // present, a UnitDie event goes to all registered AI instead.
        if (currentBehavior != null && endBehavior != null && currentBehavior != endBehavior)
        {
            currentBehavior.enabled = false;
            endBehavior.enabled = true;
            currentBehavior = endBehavior;
        }
        else if (currentBehavior != null && endBehavior == null && AISystem.Instance != null)
        {
            AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitDie, this.gameObject));
        }

    }

    public void ForceToBehavior(AIBehavior behavior)
    {
        // Skips the trigger table and cooldown checks and expects a current behavior to exist.
        currentBehavior.enabled = false;
        currentBehavior = behavior;
        currentBehavior.enabled = true;
    }

    public virtual void OnDie()
    {
		BehaviorThrowGrenade behaviorGL = transform.gameObject.GetComponent<BehaviorThrowGrenade>();
		BehaviorFireRPG behaviorFireRPG = transform.gameObject.GetComponent<BehaviorFireRPG>();

        // A missing component converts to false, so the UI hears OnBombingDone only from units
        // carrying a grenade or RPG behavior.
        if ( behaviorGL || behaviorFireRPG)
        {
            UIHelper.SendMsgToUI("UIMain", "OnBombingDone", null);
        }
        
        SwitchToEndBehavior();
    }
}
