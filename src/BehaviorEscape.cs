/*
 * Reuses the inherited movement to run to a destination and reports Done to the controller on
 * arrival; while moving, damage and ricochet sounds register their source as an enemy.
 */
using UnityEngine;


public class BehaviorEscape : BehaviorMove 
{
	/*******************虚函数*******************/
	/* 构造函数,子类务必定义自己的构造函数 */
	public BehaviorEscape(
		)
	{
	}

	/* 行为存活 */
	public override void OnEnable()
	{
		base.OnEnable();
	}

	/* 行为结束 */
	public override void OnDisable()
	{
		base.OnDisable();
	}

	/* 工作状态 */
	public override void Update()
	{
		base.Update();
	}

	protected override void OnArriveDestination()
	{
		base.OnArriveDestination();
		if (aiController != null)
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
	}

	/* 处理事件  */
	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);
		if (e.id == AIEventID.ReceiveDamage)
		{
			GameObject enemy = e.GetData<GameObject>();
			if (enemy != null)
			{
				// BeAttack fires only when AddEnemy returns true; a ricochet sound below adds the
				// source without any trigger.
				if (aiController.AddEnemy(enemy))
				{
					aiController.OnTrigger(BehaviorTriggerType.BeAttack);
				}
			}
			else
			{
				aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
			}
		}
		else if (e.id == AIEventID.RicochetSound)
		{
			GameObject enemy = e.GetData<GameObject>();
			if (enemy != null && aiController != null)
			{
				aiController.AddEnemy(enemy);
			}
		}
	}
}
