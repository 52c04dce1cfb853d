/*
 * Smart-AI version of the transposition move, set up through InitCustomizedParam instead of the
 * inspector. It drives the agent with zero stopping distance and reports Done once arrived. Damage
 * and stealth events are handled as in the plain version: an attacker becomes an enemy with
 * BeAttack, unknown damage gives BeConcealedBodyAttack, and a stealthed unit leaves the enemy
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BehaviorTranspositionSmart : BehaviorMoveSmart
{
    public BehaviorTranspositionSmart(Animator animator_,
                                    AIControllerSmart aiController_,
                                    AICharacterAttributeSmart aiCharacterAttribute_,
                                    GameObject gameObject_)
        : base(animator_, aiController_, aiCharacterAttribute_, gameObject_)
    {
    }

    /// <summary>
    /// Sets the agent, move targets, close-combat flag, cooldown, delay and both speeds; call it
    /// before enabling, because OnEnable uses agent.
    /// </summary>
    public override void InitCustomizedParam(NavMeshAgent agent_, Transform[] moveTargets_, int walkSpeed_, int runSpeed_, bool isCloseCombat_ = false, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
    {
        agent = agent_;
        moveTargets = moveTargets_;
        isCloseCombat = isCloseCombat_;
        bHasCoolDown = hasCoolDown_;
        fCoolDownTime = coolDownTime_;
        fBehaviorDelayTime = behaviorDelayTime_;
        walkSpeed = walkSpeed_;
        runSpeed = runSpeed_;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        agent.stoppingDistance = 0.0f; 
    }

    public override void Update()
    {
        base.Update();

        if (bPaused)
        {
            return;
        }

        // No Done is sent while the behaviour is paused or disabled, or while the game is paused.
        if (!bEnabled || GameManager.isPause)
        {
            return;
        }

        if (bArrived)
        {
            animator.ResetTrigger(behaviorBeginTrigger);
                aiController.OnTrigger(BehaviorTriggerType.Done);
        }
    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);
        
        if (e.id == AIEventID.ReceiveDamage)
        {
            GameObject attacker = e.GetData<GameObject>();
            if (attacker != null)
            {
                aiController.AddEnemy(attacker);
                aiController.OnTrigger(BehaviorTriggerType.BeAttack);
            }
            else
            {
                aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
            }
        }
        else if (e.id == AIEventID.UnitStealth)
        {
            GameObject goStealthTarget = e.GetData<GameObject>();
            if (goStealthTarget != null && aiController.EnemyList != null && aiController.EnemyList.Count > 0)
            {
                aiController.EnemyList.Remove(goStealthTarget);
            }
        }
    }

    protected override void OnArriveDestination()
    {
        // Close-combat units skip the base arrival handling entirely.
        if (!isCloseCombat)
        {
            base.OnArriveDestination();
        }
        else
        {
            return;
        }
    }
}
