/*
 * Idle state for the Smart AI classes. It picks a ground or flying idle animation from the
 * controller's position status, keeps facing its target enemy and reports Done after fIdleTime
 * seconds. Damage, allies calling and ricochet sounds add enemies to the controller and fire the
 * matching triggers.
 */
using UnityEngine;

/// <summary>
/// 怪物的待机行为
/// </summary>
public class BehaviorIdleSmart : AIBehaviorSmart
{
	float fIdleTime;
	float m_IdleTimeAcc;

	public BehaviorIdleSmart(Animator animator_, AIControllerSmart aiController_
	                         , AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_)
		:base(animator_,aiController_,aiCharacterAttribute_,gameObject_,null)
	{}

	/// <summary>
	/// Sets the cooldown and delay fields held by the base class along with the idle time. If this
	/// is never called, fIdleTime stays 0 and Done fires on the second Update.
	/// </summary>
	public override void InitCustomizedParam(float idleTime_, bool hasCoolDown_ = false, float coolDownTime_ = 0f, float behaviorDelayTime_ = 0f)
	{
		bHasCoolDown = hasCoolDown_;
		fCoolDownTime = coolDownTime_;
		fBehaviorDelayTime = behaviorDelayTime_;

		fIdleTime = idleTime_;
	}

	public override void OnEnable()
	{
		base.OnEnable();
		m_IdleTimeAcc = 0.0f;
		if(aiController.EPosStatus == AIControllerSmart.PosStatus.ON_GROUND)
		{
			animator.SetInteger("Idle", (int)AnimationState.IDLE);
		}
		else
		{
			animator.SetInteger("Idle", (int)AnimationState.IDLEFLY);
		}

	}

	public override void OnDisable()
	{
		base.OnDisable();
		animator.SetInteger("Idle", (int)AnimationState.NULL);
	}
		
	public override void Update()
	{
		base.Update ();
		// While paused, the idle timer does not advance and the unit does not turn.
		if(bPaused)
		{
			return;
		}
		if(targetEnemy != null)
		{
			AdjustDirection();
		}

		// The check runs before the increment and the accumulator resets after Done. With
		// fIdleTime 2, Done fires on the first frame after 2 s and again every 2 s while the state
		// stays active.
		if(m_IdleTimeAcc > fIdleTime)
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
			m_IdleTimeAcc = 0.0f;
		}
		else
		{
			m_IdleTimeAcc += Time.deltaTime;
		}
	}

	
	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);
		if(e.id == AIEventID.CallCompanion)
		{
			//发现其他怪物（呼叫同伴死亡）怪物后将其放入EnemyList中
			GameObject enemy = e.GetData<GameObject>();
			if(enemy != null && aiController != null && aiController.AddEnemy(enemy))
			{
				aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
			}	
		}
		else if(e.id == AIEventID.ReceiveDamage)
		{
			GameObject aggressor = e.GetData<GameObject>();
			if(aggressor != null)
			{
				aiController.AddEnemy(aggressor);
				aiController.OnTrigger(BehaviorTriggerType.BeAttack);
			}
			else
			{
				aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
			}
		}
		//收到子弹弹射在地板上的声音的提示
		else if(e.id == AIEventID.RicochetSound)
		{
			GameObject attacker = e.GetData<GameObject>();
			if(attacker != null && aiController != null)
			{
				aiController.AddEnemy(attacker);
			}
		}
	}

}
