/*
 * Runs a stationary gun as a small loop: IDLE hands off to OPENFIRE, which repeats until
 * m_IsAmmoEmpty sends it to RELOAD, and RELOAD returns to OPENFIRE. ConstructBehaviorPool builds
 * the behaviors, IDLE starts the run, DEAD ends it, and OnBehaviorOver chooses each successor from
 * the behavior that just finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIControllerTurret : AIControllerSmart
{
	public AIBehaviorSmart IDLE;
	public AIBehaviorSmart RELOAD;
	public AIBehaviorSmart DIERAGDOLL;
	public AIBehaviorSmart DEAD;

	public AIBehaviorSmart OPENFIRE;

	public AudioClip			attackAudioClip;
	public AudioClip[] 			dieAudioClips;

	public GameObject 			muzzleEffectPrefab;
	public GameObject 			DeadEffectPrefab;

	public DeadRagdoll 			deadRagdollPrefab;

	[HideInInspector]
	public bool					m_IsAmmoEmpty;

	public float m_CoolDownTime;


	public override void Awake()
	{
		base.Awake();
		// The position status is set after base.Awake, so it replaces whatever value the base
		// assigns.
		EPosStatus = PosStatus.IN_AIR;
	}

	protected override void ConstructBehaviorPool()
	{
		behaviorList = new List<AIBehaviorSmart>();
		AIBehaviorTriggerSmart trigger = null;

		IDLE = new BehaviorIdleSmart(animator, this, aiCharacterAttribute, gameObject);
		IDLE.InitCustomizedParam(3.0f, false, m_CoolDownTime, 0.0f);
		behaviorList.Add(IDLE);

		OPENFIRE = new BehaviorOpenFireSmart(animator, this, aiCharacterAttribute, gameObject);
		OPENFIRE.InitCustomizedParam(muzzleEffectPrefab, attackAudioClip, 0.1f, false, m_CoolDownTime, 0.5f);
		behaviorList.Add(OPENFIRE);

		RELOAD = new BehaviorReloadSmart(animator, this, aiCharacterAttribute, gameObject);
		RELOAD.InitCustomizedParam(0.1f, false, m_CoolDownTime, 0.0f);
		behaviorList.Add(RELOAD);
		
		
		DIERAGDOLL = new BehaviorDieRagdollSmart(animator, this, aiCharacterAttribute, gameObject);
		DIERAGDOLL.InitCustomizedParam(deadRagdollPrefab, dieAudioClips, 5.0f, false, 0.0f, 0.0f);
		behaviorList.Add(DIERAGDOLL);
		
		// Die
		DEAD = new BehaviorDieSmart(animator, this, aiCharacterAttribute, gameObject);
		// dieAudioClips needs at least one element, because index 0 is read here.
		DEAD.InitCustomizedParam(DeadEffectPrefab, m_DeadEffectPoint, dieAudioClips[0], false, 0.7f,0.0f);
		behaviorList.Add(DEAD);


		// add next behavior triggers
		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		IDLE.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		OPENFIRE.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		RELOAD.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		DIERAGDOLL.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		DEAD.InsertNextBehaviorTrigger(trigger);
	}

	protected override void AssignStartEndBehavior()
	{
		startBehavior =IDLE;
		endBehavior = DEAD;
	}

	#region MonoBehavior APIs
	private void Update()
	{
		base.Update();
		// On each frame while an enemy is known, calls companions toward the first enemy through
		// OnRangeEvent, passing this position and 10.0f.
		if (enemies.Count > 0 && AISystem.Instance != null)
		{
			AISystem.Instance.OnRangeEvent(new AIEvent(AIEventID.CallCompanion, enemies[0]), transform.position, 10.0f);
			
		}
	}
	#endregion

	#region AI Behavior Logic/Rules
	/// <summary>
	/// Only IDLE, OPENFIRE and RELOAD are routed; for any other finished behavior, the trigger
	/// keeps whatever target it already held.
	/// </summary>
	public override void OnBehaviorOver(AIBehaviorSmart behavior, AIBehaviorTriggerSmart trigger, out AIBehaviorSmart nextBehavior)
	{
		if (behavior == IDLE)
		{
			trigger.targetBehavior = OPENFIRE;
		}

		// OPENFIRE -> RELOAD || OPENFIRE
		else if (behavior == OPENFIRE)
		{
			// While ammo remains, OPENFIRE chains into itself, so the turret keeps firing without
			// passing through IDLE again.
			if (m_IsAmmoEmpty)
			{
				trigger.targetBehavior = RELOAD;
			}
			else
			{
				trigger.targetBehavior = OPENFIRE;
			}
		}
		// RELOAD -> OPENFIRE
		else if (behavior == RELOAD)
		{
			trigger.targetBehavior = OPENFIRE;
		}

		// With useProbability set, AITools makes a weighted pick from probableBehaviors instead of
		// using the fixed target.
		if (!trigger.useProbability)
		{
			nextBehavior = trigger.targetBehavior;
		}
		else
		{
			int index = AITools.PickUpElementByProbabilitySmart(ref trigger.probableBehaviors);
			nextBehavior = trigger.probableBehaviors[index].targetBehavior;
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	#endregion

	private void OnCollisionEnter(Collision collisionInfo) 
	{
		// On any collision the turret disables its BoxCollider and gravity, becomes kinematic and
		// reports UnitBeHitToTheGround to AISystem.
		gameObject.GetComponent<BoxCollider>().enabled = false;
		gameObject.GetComponent<Rigidbody>().useGravity = false;
		rigidbody.isKinematic = true;
		AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitBeHitToTheGround, gameObject));
	} 
} // AIControllerTurret
