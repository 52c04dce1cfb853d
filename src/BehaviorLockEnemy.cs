/*
 * Behavior for a unit that never chases. On each Update, once a controller and the player instance
 * exist, it adds lockEnemy as an enemy and reports Done. Damage from a known aggressor fires
 * BeAttack only when AddEnemy returns true.
 */
using UnityEngine;

/// <summary>
/// 在直接锁死不需要追击、攻击等行为的特殊怪物，比如隐藏boss怪
/// </summary>
public class BehaviorLockEnemy : AIBehavior
{
	public GameObject lockEnemy;
	public override void OnEnable()
	{
		base.OnEnable();
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
	}

	public override void Update()
	{
		base.Update();
		if(aiController != null && PlayerController.Instance != null)
		{
			aiController.AddEnemy(lockEnemy);
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
	}

	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);
		if(e.id == AIEventID.ReceiveDamage)
		{
			GameObject aggressor = e.GetData<GameObject>();
			if(aggressor != null)
			{
				if(aiController.AddEnemy(aggressor))
				{
					aiController.OnTrigger(BehaviorTriggerType.BeAttack);
				}
			}
			else
			{
				aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
			}
		}
	}

}
