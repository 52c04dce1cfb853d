/*
 * Moves the unit to its destination with zero stopping distance and reports Done while arrived.
 * Damage with a known attacker adds that attacker as an enemy and triggers BeAttack, and damage
 * without one triggers BeConcealedBodyAttack. A stealth event drops the unit from the enemy list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BehaviorTransposition : BehaviorMove 
{
    public override void Awake()
    {
        base.Awake();
    }
    
    public override void OnEnable()
    {
        base.OnEnable();
        // Zero stopping distance makes the agent go all the way to the point instead of halting
        // short.
        agent.stoppingDistance = 0.0f;
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }
    
    public override void Update()
    {
        base.Update();
        
        if (bArrived)
        {
            // While arrived, each Update clears the begin trigger and sends Done again until the
            // controller switches away.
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
        base.OnArriveDestination();
    }
}
