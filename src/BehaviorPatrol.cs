/*
 * Patrol behaviour for a NavMeshAgent-driven AI, built on BehaviorMove's navigation. While a path
 * is being followed it checks each frame for an enemy and reports EncounterEnemies to the
 * controller. Arriving at the destination reports Done. Incoming AI events, such as companion
 * calls, enemy deaths, damage, ricochets and shots, either become controller triggers or add the
 * source to the controller's enemy list.
 */
using UnityEngine;

[RequireComponent (typeof(NavMeshAgent))]
public class BehaviorPatrol : BehaviorMove 
{
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void OnEnable()
	{
		base.OnEnable();
	}
	
	public override void OnDisable()
	{
		// Applied only while the agent exists and is enabled. With a maximum stopping distance any
		// remaining distance counts as within range, so the agent stops approaching its
		// destination once patrolling ends.
		if (agent && agent.enabled) 
		{
			agent.stoppingDistance = float.MaxValue;
		}
		base.OnDisable();
	}
	
	public override void Update()
	{
		base.Update();

		// 找到敌人，状态迁移
		if (IsNavigateing())
		{
			if(FindEnemy() && aiController)
			{
				aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
			}
		}
	}
	
	protected override void OnArriveDestination()
	{
		base.OnArriveDestination();

		if(aiController != null)
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
	}
	
	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);

		// 呼叫
		if (e.id == AIEventID.CallCompanion)
		{
			var enemy = e.GetData<GameObject>();
			if (enemy != null && aiController != null)
			{
				// AddEnemy's result gates the trigger, so a companion call about an enemy that
				// AddEnemy rejects causes no state change.
				if (aiController.AddEnemy(enemy))
				{
					aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
				}
			}
		}

		// 敌人死亡
		if (e.id == AIEventID.EnemyDied)
		{
			var enemy = e.GetData<GameObject>();
			if (enemy != null)
			{
				if (aiController != null && aiCharacterAttribute != null)
				{
					aiController.OnTrigger(BehaviorTriggerType.FoundAlliesDied);
				}
				else {
					aiController.OnTrigger(BehaviorTriggerType.NotFoundAlliesDied);
				}
			}
		}

		// 受到子弹袭击
		if (e.id == AIEventID.ReceiveDamage)
		{
			var enemy = e.GetData<GameObject>();
			if (enemy != null)
			{
				aiController.AddEnemy(enemy);
				aiController.OnTrigger(BehaviorTriggerType.BeAttack);
			}
			else {
                aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
			}
		}

		// 击到掩体后的AI，跳弹
		if (e.id == AIEventID.RicochetSound)
		{
			var enemy = e.GetData<GameObject>();
			if (enemy != null && aiController != null)
			{
				aiController.AddEnemy(enemy);
			}
			else {}
		}

		// 听到枪声
		if(e.id == AIEventID.ShotSound)
		{
			var enemy = e.GetData<GameObject>();
			aiController.AddEnemy(enemy);
		}
	}
}
