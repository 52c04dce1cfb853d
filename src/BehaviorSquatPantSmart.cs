/*
 * Plays a squat-and-pant animation for a set time, turning toward the current enemy each frame,
 * and then reports Done to the controller. Events that arrive meanwhile add enemies and raise
 * controller triggers.
 */
using UnityEngine;

public class BehaviorSquatPantSmart : AIBehaviorSmart
{
	float m_SquatPantTime;
	
	public BehaviorSquatPantSmart(Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_)
		:base(animator_, aiController_, aiCharacterAttribute_, gameObject_)
	{

	}
	

	/// <summary>
	/// SquatPantTime_ is the number of seconds, compared with behaviorStayTime, after which Update
	/// reports Done.
	/// </summary>
	public override void InitCustomizedParam(float SquatPantTime_, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
	{
		bHasCoolDown = hasCoolDown_;
		fCoolDownTime = coolDownTime_;
		fBehaviorDelayTime = behaviorDelayTime_;
		m_SquatPantTime = SquatPantTime_;
	}

	
	public override void OnEnable()
	{
		base.OnEnable();
		animator.SetTrigger("OnSquatPantStart");
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		animator.SetTrigger("Invalid");
	}
	
	public override void Update()
	{
		base.Update();
		
		if(bPaused)
		{
			return;
		}
		
		if(targetEnemy != null)
		{
			AdjustDirection();
		}
		
		// Done is sent on every frame past the limit for as long as this behavior keeps updating.
		if(behaviorStayTime > m_SquatPantTime)
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
	}
	
	public override void OnEvent (AIEvent e)
	{
		base.OnEvent(e);
		if(AIEventID.CallCompanion == e.id)
		{
			GameObject CC_GO = e.GetData<GameObject>();
			if(CC_GO != null && aiController != null)
			{
				// EncounterEnemies fires only when AddEnemy reports that the list changed, so a
				// companion call about a known enemy raises no trigger.
				bool bEnemyListChanged = aiController.AddEnemy(CC_GO);
				if(bEnemyListChanged)
				{
					aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
				}
			}
		}
		else if(e.id == AIEventID.ReceiveDamage)
		{
			GameObject RD_GO = e.GetData<GameObject>();
			if(RD_GO != null)
			{
				aiController.AddEnemy(RD_GO);
				aiController.OnTrigger(BehaviorTriggerType.BeAttack);
			}
			else
			{
				aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
			}
		}
		else if(e.id == AIEventID.RicochetSound)
		{
			// A ricochet sound only records its source as an enemy; no trigger fires.
			GameObject gInvoker = e.GetData<GameObject>();
			if(gInvoker != null && aiController != null)
			{
				aiController.AddEnemy(gInvoker);
			}
		}
		
		
	}
	
}
