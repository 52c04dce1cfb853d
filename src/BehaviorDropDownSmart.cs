/*
 * Drives a descend-to-point behavior in two stages: a timed wait, then a straight move to a target
 * transform, after which the controller is marked as on the ground and told the behavior is done.
 * OnEnable must run before Update, because it snapshots the route from the current position to the
 * target and resets the stage and landing flag that Update steps through. Damage events received
 * meanwhile are passed on to the controller as triggers.
 */
using UnityEngine;

public class BehaviorDropDownSmart : AIBehaviorSmart 
{
	enum DropStage
	{
		ROTATING,			// 翻身
		Dropping,		// 下降
	};

	/// <summary>
	/// Current stage; OnEnable always restarts it at ROTATING, and Update only ever moves it
	/// forward to Dropping.
	/// </summary>
	DropStage eDropStage;
	/// <summary>
	/// Guards the second DropDown trigger so that it fires only once per drop.
	/// </summary>
	bool bLanding;

	float fRotationDuration;
	float fRotationTimeAcc;
	float fDropSpeed;
	float m_Magnitude;

	Vector3 vecTargetForward;
	Vector3 vecRoute;
	Vector3 vecCurForward;

	Transform transDropTarget;

	string type;
	/*******************虚函数*******************/

	/* 构造函数,子类务必定义自己的构造函数 */
	public BehaviorDropDownSmart(
		Animator animator_, 
		AIControllerSmart aiController_, 
		AICharacterAttributeSmart aiCharacterAttribute_, 
		GameObject gameObject_
	) : base( animator_, aiController_, aiCharacterAttribute_, gameObject_, null)
	{
	}

	/* 初始化自定义参数,子类视情况定义匹配的参数  */
	public override void InitCustomizedParam( 
		Transform dropTarget_, 
		float dropSpeed_, 
		string type_="",
		bool hasCoolDown_=false, 
		float coolDownTime_=0f, 
		float behaviorDelayTime_=0f
	)
	{
		bHasCoolDown	= hasCoolDown_;
		fCoolDownTime	= coolDownTime_;
		fDropSpeed		= dropSpeed_;
		transDropTarget = dropTarget_;
		fBehaviorDelayTime = behaviorDelayTime_;
		type			= type_;
	}

	/* 行为存活 */
	public override void OnEnable()
	{
		base.OnEnable();

		fRotationTimeAcc = 0f;
		bLanding = false;
		
		eDropStage = DropStage.ROTATING;

		m_Magnitude = 0;
		vecTargetForward = transDropTarget.position - this.transform.position;
		vecTargetForward.y = 0;
		vecCurForward = this.transform.forward;

		// Kept unnormalized, so the drop speed scales with the starting distance: for a 10-unit
		// route and fDropSpeed 2, each second moves 20 units and the trip takes about half a
		// second.
		vecRoute = transDropTarget.position - this.transform.position;
	}

	/* 行为结束 */
	public override void OnDisable()
	{
		base.OnDisable();
		animator.ResetTrigger("DropDown");
	}

	/* 工作状态 */
	public override void Update()
	{
		base.Update();

		if (bPaused)
			return;

		if (!bEnabled || GameManager.isPause)
			return;

		if( eDropStage == DropStage.ROTATING )
		{
			if( fRotationTimeAcc < fRotationDuration )
			{
				fRotationTimeAcc += Time.deltaTime;
			}
			else
			{
				fRotationTimeAcc = 0f;
				eDropStage = DropStage.Dropping;
				// Starts the drop animation as the stage flips; the same trigger fires again near
				// touchdown.
				animator.SetTrigger("DropDown");
			}
		}
		else if( eDropStage == DropStage.Dropping )
		{
			// Distance before this frame's step, compared after the move to detect overshoot.
			m_Magnitude = (transform.position - transDropTarget.position).magnitude;
			if (( transform.position - transDropTarget.position).magnitude <= 0.5f)
			{
				transform.position = transDropTarget.position;
				OnBehaviorDone();
			}
			else
			{
				Vector3 tempVec = vecRoute * fDropSpeed * Time.deltaTime;
				transform.position += tempVec;
				if ((transform.position - transDropTarget.position).magnitude <= 0.6f && !bLanding)
				{
					animator.SetTrigger("DropDown");
					bLanding = true;
				}

				// If the step carried the object past the target, the distance grew, so it snaps
				// to the target instead of drifting away.
				if ((transform.position - transDropTarget.position).magnitude > m_Magnitude)
				{
					transform.position = transDropTarget.position;
					OnBehaviorDone();
				}
			}
		}
	}

	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);
		if (e.id == AIEventID.Interupt)
		{
			GameObject enemy = e.GetData<GameObject>();
			if (aiController != null)
			{
				aiController.EnemyList.Remove(enemy);
			}
		}
		else if (e.id == AIEventID.ReceiveDamage)
		{
			base.OnEvent(e);
			GameObject enemy = e.GetData<GameObject>();

			if (enemy != null)
			{
				aiController.AddEnemy(enemy);

				if (aiController != null)
				{
					aiController.OnTrigger(BehaviorTriggerType.BeAttack);
				}
			}
			else
			{
				aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
			}
		}
		else if (e.id == AIEventID.ReceiveComboDamage)
		{
			aiController.OnTrigger(BehaviorTriggerType.BeComboAttack);
		}
		else if (e.id == AIEventID.ReceiveSingleStrongDamage)
		{
			aiController.OnTrigger(BehaviorTriggerType.BeAttackBadly);
		}
	}
	
	void OnBehaviorDone()
	{
		if (aiController != null)
		{
			// Done reports the body as on the ground, so code that branches on EPosStatus sees the
			// landed state.
			aiController.EPosStatus = AIControllerSmart.PosStatus.ON_GROUND;
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
	}
}
