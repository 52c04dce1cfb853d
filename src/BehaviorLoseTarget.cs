/*
 * Holds the unit in an alert stage for alertTime seconds after it loses its target. OnEnable
 * enters Alert and clears the timer, and Update adds frame time and fires the Done trigger once
 * alertTime is passed. A UnitAppears event during Alert adds that unit as an enemy and fires
 * AttackTargetAppears.
 */
using UnityEngine;

/// <summary>
/// 状态行为：警戒目标状态
/// </summary>
public class BehaviorLoseTarget : AIBehavior
{
	enum BehaviorStage
	{
		Invalid = 0,
		Alert,
	}
	
	public float alertTime;	// 持续警戒时间

	private float mStateAccTime = 0f;	// 时间累积
	private BehaviorStage mCurBehaviorStage = BehaviorStage.Invalid;

	
	public override void OnEnable ()
	{
		base.OnEnable ();
		mCurBehaviorStage = BehaviorStage.Alert;
		mStateAccTime = 0f;
	}
	
	public override void Update ()
	{
		if (mCurBehaviorStage == BehaviorStage.Alert)
		{
			UpdateAlertState();
		}
	}
	
	private void UpdateAlertState()
	{
		mStateAccTime += Time.deltaTime;
		if (mStateAccTime > alertTime)
		{
			mStateAccTime = 0f;
			if (aiController != null)
			{
				aiController.OnTrigger(BehaviorTriggerType.Done);
			}
		}
	}
	
	public override void OnEvent (AIEvent e)
	{
		base.OnEvent (e);
		
		if (e.id == AIEventID.UnitAppears)
		{
			GameObject unitObj = e.GetData<GameObject>();
			if (unitObj != null && aiController != null && mCurBehaviorStage == BehaviorStage.Alert)
			{
				aiController.AddEnemy(unitObj);
				aiController.OnTrigger(BehaviorTriggerType.AttackTargetAppears);
			}
		}
	}
}
