/*
 * Lift-off behavior for the Smart AI classes that raises a unit from a lift platform to
 * transLiftTarget. OnEnable turns off the NavMeshAgent, marks the controller IN_AIR, records the
 * route to the target and picks a target enemy. Update then runs three timed stages: ROTATING,
 * STEPPING_OFF (started with the LiftOff trigger) and RISING. After a short delay, RISING moves
 * the unit along the route until it would pass the target, then snaps it there and reports Done.
 * Damage events send the controller through its attack triggers instead.
 */
using UnityEngine;

/// <summary>
/// 升空平台上的敌人升空机制
/// </summary>
public class BehaviorLiftOffSmart : AIBehaviorSmart
{
	LiftStage eLiftStage;
	float fStepOffDuration;
	float fStepOffTimeAcc;
	float fRotationDuration;
	float fRotationTimeAcc;
	/// <summary>
	/// Pause before rising starts; units with an AIControllerMachineGunner have it set to 0 on
	/// enable.
	/// </summary>
	float fDealyTime = 0.8f;
	float fDealyTimeAcc;
	float fLiftSpeed;

	float m_Magnitude; //当前坐标与目标点的向量长度
	
	Vector3 vecTargetForward;
	/// <summary>
	/// Full vector from the start position to the target, fixed at enable.
	/// </summary>
	Vector3 vecRoute;
	Vector3 vecCurForward;
	Transform transLiftTarget;
	string type;

	public BehaviorLiftOffSmart(Animator animator_, AIControllerSmart aiController_
	                         , AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_)
		:base(animator_,aiController_,aiCharacterAttribute_,gameObject_,null)
	{}

	public override void InitCustomizedParam(Transform liftTarget_, float liftSpeed_, string type_ = "", bool hasCoolDown_ = false, float coolDownTime_ = 0f, float behaviorDelayTime_ = 0f)
	{
		bHasCoolDown = hasCoolDown_;
		fCoolDownTime = coolDownTime_;
		fLiftSpeed = liftSpeed_;
		transLiftTarget = liftTarget_;
		fBehaviorDelayTime = behaviorDelayTime_;
		type = type_;
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// The agent is switched off so that navigation does not override the direct position
		// changes made while rising.
		gameObject.GetComponent<NavMeshAgent>().enabled = false;

		eLiftStage = LiftStage.ROTATING;
		targetEnemy = SelectTargetEnemy();
		fStepOffTimeAcc = 0.0f;
		fDealyTimeAcc = 0.0f;
		m_Magnitude = 0.0f;

		if(targetEnemy != null)
		{
			vecTargetForward = (targetEnemy.transform.position - transform.position).normalized;
		}

		vecCurForward = transform.forward;
		vecRoute = transLiftTarget.position - transform.position;

		aiController.EPosStatus = AIControllerSmart.PosStatus.IN_AIR;

		//对巡逻兵升空的特殊处理
		if(gameObject.GetComponent<AIControllerMachineGunner>() != null)
		{
			fDealyTime = 0.0f;
		}
	}
	
	public override void Update()
	{
		base.Update();
		if(bPaused)
		{
			return;
		}
		if (!bEnabled || GameManager.isPause) 
		{
			return;
		}
		//不同阶段执行不同的动画表现
		if(eLiftStage == LiftStage.ROTATING)
		{
			if(fRotationTimeAcc < fRotationDuration)
			{
				// 旋转朝向
				fRotationTimeAcc += Time.deltaTime;
			}
			else
			{
				fRotationTimeAcc = 0.0f;
				
				eLiftStage = LiftStage.STEPPING_OFF;
				
				// 怪物开始迈步的动画开始播放
				animator.SetTrigger("LiftOff");
			}
		}
		else if(eLiftStage == LiftStage.STEPPING_OFF)
		{
			if(fStepOffTimeAcc < fStepOffDuration)
			{
				fStepOffTimeAcc += Time.deltaTime;
			}
			else
			{
				eLiftStage = LiftStage.RISING;
			}
		}
		else if(eLiftStage == LiftStage.RISING)
		{
			// Distance to the target before this frame's move, used to detect a move that ends
			// farther away.
			m_Magnitude = (transform.position - transLiftTarget.position).magnitude;
			//当前坐标与目标点的距离大于开始的距离时直接定位到目标点
			if((transform.position - transLiftTarget.position).magnitude > m_Magnitude)
			{
				transform.position = transLiftTarget.position;
				OnBehaviorDone ();
			}
			//怪物升空告示走过延迟时间
			else if(fDealyTimeAcc > fDealyTime)
			{
				// Each step is a fixed fraction of the whole route, so the rise takes about 1 /
				// fLiftSpeed seconds whatever the distance. With fLiftSpeed 0.5 the unit covers
				// half the route per second and arrives in about 2 s.
				Vector3 pos = vecRoute * fLiftSpeed * Time.deltaTime;
				transform.position += pos;
				
				//当前坐标与目标点的距离大于开始的距离时直接定位到目标点
				if((transform.position - transLiftTarget.position).magnitude > m_Magnitude)
				{
					transform.position = transLiftTarget.position;
					OnBehaviorDone ();
				}
			}
			else
			{
				fDealyTimeAcc += Time.deltaTime;
			}
		}
	}
	
	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);
		if(e.id == AIEventID.DestoryMyself)
		{
			//收到的来自召唤装置的摧毁自己的事件
			GameObject enemy = e.GetData<GameObject>();
			// The object carried by the summoning device's event is removed from the enemy list.
			if(aiController != null)
			{
				aiController.EnemyList.Remove(enemy);
			}	
		}
		else if(e.id == AIEventID.ReceiveDamage)
		{
			//收到的子弹打中怪物
			base.OnEvent(e);
			GameObject aggressor = e.GetData<GameObject>();
			if(aggressor != null)
			{
				aiController.AddEnemy(aggressor);
				if(aiController != null)
				{
					aiController.OnTrigger(BehaviorTriggerType.BeAttack);
				}
			}
			else
			{
				aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
			}
			
		}
		else if(e.id == AIEventID.ReceiveComboDamage)
		{
			//收到的连击伤害
			aiController.OnTrigger(BehaviorTriggerType.BeComboAttack);
		}
		else if(e.id == AIEventID.ReceiveSingleStrongDamage)
		{
			//收到的大招伤害
			aiController.OnTrigger(BehaviorTriggerType.BeAttackBadly);
		}
	}
	
	private void OnBehaviorDone()
	{
		if(aiController != null)
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
	}
	
	enum LiftStage
	{
		ROTATING,//怪物旋转朝向的动作
		STEPPING_OFF,//怪物迈步动画
		RISING//怪物升空
	}
}
