/*
 * Hiding behavior built on movement. Once the unit reaches its current path point, it reads that
 * point's hide type, faces its target enemy and steps through a small stage machine. The stages
 * run from Invalid to BeginHide for prePareHideTime seconds while the crouch animation plays. Next
 * comes HideIdle for a random time between minHideIdleTime and maxHideIdleTime; then it triggers
 * EndIdle, returns to Invalid and reports Done half a second later. Update keeps turning toward
 * the enemy while any stage other than Invalid is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BehaviorHide : BehaviorMove
{
	//怪物在目标高台上待的时长
	public float minHideIdleTime;
	public float maxHideIdleTime;
	private float hideIdleTime;
	public float prePareHideTime = 0.63f;
	private float prePareHideStayTime;
	private float hideIdleStayTime;
	//隐藏目标方向（左、中、右）
	public EnemyPathPoint.HideType targetDirection;

	//隐藏阶段
	private HideStage curHideStage;
	enum HideStage
	{
		Invalid,
		BeginHide,//开始隐藏
		HideIdle//隐藏休息
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		curHideStage = HideStage.Invalid;
		// Picked once per activation; the float form of Random.Range may return either bound, so
		// bounds of 2 and 4 give any time from 2 to 4 seconds.
		hideIdleTime = Random.Range(minHideIdleTime, maxHideIdleTime);
		// If the move already finished before this enable, the arrival handling runs at once
		// instead of waiting for another arrival.
		if(bArrived)
		{
			OnArriveDestination();
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();
		animator.ResetTrigger("HideIdle");
		animator.ResetTrigger("EndIdle");
		animator.ResetTrigger("HideIdle");
		animator.SetInteger("BeginHide", (int)AnimationState.NULL);
	}

	public override void Update()
	{
		base.Update();
		if(curHideStage != HideStage.Invalid)
		{
			//如果隐藏过程中敌人改变了位置，将隐藏的朝向做出调整
			AdjustCrouchDownDirection();
		}
		//更新隐藏状态
		UpdateHideState();
	}


	/// <summary>
	/// 更新隐藏状态
	/// </summary>
	private void UpdateHideState()
	{
		if(curHideStage == HideStage.BeginHide)
		{
			UpdatePrepareHideState();

		}
		else if(curHideStage == HideStage.HideIdle)
		{
			UpdateHideIdleState();
		}
	}
	
	/// <summary>
	/// 移动到达之后做出的响应动作
	/// </summary>
	protected override void OnArriveDestination()
	{
		//获取当前目标路点的蹲下方向
		EnemyPathPoint position = moveTargets[curTargetID].gameObject.GetComponent<EnemyPathPoint>();
		if(position != null)
		{
			// Without an EnemyPathPoint on the target, the previous targetDirection value stays in
			// use.
			targetDirection = position.eHideType;
		}
		AdjustCrouchDownDirection();
		BeginPrepareHideState();
		animator.ResetTrigger(behaviorBeginTrigger);
	}

	private void AdjustCrouchDownDirection()
	{
		if(aiController == null)
		{
			return;
		}
		// The facing is left unchanged when the controller knows no enemies, even if targetEnemy
		// is still set.
		if(aiController.EnemyList.Count == 0)
		{
			return;
		}
		if(targetEnemy != null)
		{
			// The full 3D direction is used, so a height difference tilts the unit as well as
			// turning it.
			Vector3 vecToEnemy = (targetEnemy.transform.position - transform.position).normalized;
			transform.forward = vecToEnemy;
		}

	}

	/// <summary>
	/// 切换到蹲下的动作
	/// </summary>
	private void BeginPrepareHideState()
	{
		// This guard stops a second arrival during an active hide from restarting the crouch.
		if(curHideStage == HideStage.Invalid)
		{
			prePareHideStayTime = 0;
			if(animator != null)
			{
				// A hide type other than these three leaves BeginHide unchanged, yet the stage
				// still advances to BeginHide.
				if(targetDirection == EnemyPathPoint.HideType.Crouch)
				{
					animator.SetInteger("BeginHide", (int)AnimationState.CROUCH);
				}
				else if(targetDirection == EnemyPathPoint.HideType.Left)
				{
					animator.SetInteger("BeginHide", (int)AnimationState.LEFTCROUCH);
				}
				else if(targetDirection == EnemyPathPoint.HideType.Right)
				{
					animator.SetInteger("BeginHide", (int)AnimationState.RIGHTCROUCH);
				}
			}
			curHideStage = HideStage.BeginHide;
		}

	}

	/// <summary>
	/// 更新蹲下动作
	/// </summary>
	private void UpdatePrepareHideState()
	{
		prePareHideStayTime += Time.deltaTime;
		// With the default 0.63 s, the crouch transition ends on the first frame after more than
		// 0.63 s has accumulated.
		if(prePareHideStayTime > prePareHideTime)
		{
			EndPrepareHideState();
		}
	}

	/// <summary>
	/// 蹲下动作过渡结束，切换到蹲下休息的状态
	/// </summary>
	private void EndPrepareHideState()
	{
		BeginHideIdleState();
	}

	/// <summary>
	/// 切换到蹲下休息的状态
	/// </summary>
	private void BeginHideIdleState()
	{
		hideIdleStayTime = 0;
		if(animator != null)
		{
			animator.SetTrigger("HideIdle");
		}
		curHideStage = HideStage.HideIdle;
	}

	//结束蹲下休息
	IEnumerator FinishHide()
	{
		yield return new WaitForSeconds(0.5f);
		// Done is reported whether or not enemies remain.
		if(aiController.EnemyList.Count  > 0)
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
		else
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
		yield return null;
	}

	/// <summary>
	/// 更新蹲下休息状态
	/// </summary>
	private void UpdateHideIdleState()
	{
		hideIdleStayTime += Time.deltaTime;
		if(hideIdleStayTime > hideIdleTime)
		{
			EndHideIdleState();
		}
	}
	
	/// <summary>
	/// 蹲下休息状态结束，切换回移动状态
	/// </summary>
	private void EndHideIdleState()
	{
		curHideStage = HideStage.Invalid;

		animator.SetTrigger("EndIdle");
		animator.SetInteger("BeginHide", (int)AnimationState.NULL);
		// Started by name; the coroutine waits 0.5 s before reporting Done.
		StartCoroutine("FinishHide");


	}

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);
        if (e.id == AIEventID.UnitStealth)
        {
            GameObject soliderObj = e.GetData<GameObject>();
            // The object carried by the stealth event is removed from this unit's enemy list.
            if (soliderObj != null && aiController.EnemyList != null && aiController.EnemyList.Count > 0)
            {
                aiController.EnemyList.Remove(soliderObj);
            }
            
        }
    }
}
