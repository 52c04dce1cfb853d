/*
 * Drives a scripted boss through a fixed loop of behaviors. ConstructBehaviorPool builds every
 * behavior from inspector fields and from the target lists filled by AddPoint, and
 * AssignStartEndBehavior makes LIFTOFF the first behavior and DEAD the last. OnBehaviorOver picks
 * each successor as the previous behavior finishes. The opening runs LIFTOFF, DROPDOWN,
 * OpeningJump, OpeningLand, then IDLE, after which m_State steers IDLE. OPENFIRE, RELOAD,
 * JumpFireMissile, FIREMISSILE and LandFireMissile form the missile leg, which sets m_State to 2.
 * The collided leg, entered once m_State is 2, resets it to 0, explodes and rejoins at
 * OpeningJump.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AIControllerThor : AIControllerSmart
{
	public AIBehaviorSmart OpeningJump;
	public AIBehaviorSmart OpeningLand;

	public AIBehaviorSmart JumpFireMissile;
	public AIBehaviorSmart LandFireMissile;
	public AIBehaviorSmart LIFTOFF;

	public AIBehaviorSmart IDLE;
	public AIBehaviorSmart IDLE_FIRE;
	public AIBehaviorSmart MOVE;
	public AIBehaviorSmart DROPDOWN;

	public AIBehaviorSmart OPENFIRE;
	public AIBehaviorSmart RELOAD;

	public AIBehaviorSmart PROVOKE;
	public AIBehaviorSmart COLLIDED;
	public AIBehaviorSmart Collided2;
	public AIBehaviorSmart SQUATPANT;
	public AIBehaviorSmart FIREMISSILE;
	public AIBehaviorSmart DIERAGDOLL;
	public AIBehaviorSmart DEAD;

	public BallisticMissile  	missilePrefab;
	public GameObject 			muzzleEffectPrefab;
	public GameObject 			LaserEffectPrefab;
	public GameObject 			DeadEffectPrefab;

	public DeadRagdoll 		deadRagdollPrefab;

	public AudioClip 			attackAudioClip;
	public AudioClip 			missileAttackAudioClip;

	/// <summary>
	/// Played at this position, together with a camera shake, when DROPDOWN, OpeningLand or
	/// LandFireMissile finishes.
	/// </summary>
	public AudioClip 			m_DorpDownClip;
	public float 				m_LiftOffSpeed 			= 7.0f;
	public float 				m_DropDownSpeed 		= 5.0f;

	/// <summary>
	/// Speed handed to both COLLIDED and Collided2.
	/// </summary>
	public float 				m_m_CollidedSpeed 		= 5.0f;
	public float 				m_FlySpeed				= 0.2f;
	public float				m_RocketSpeed			= 100.0f;
	public float				m_ProvokeTime			= 2.7f;
	public float				m_LaserStayTime			= 2.0f;

	public AudioClip[] 			dieAudioClips;

	public Explosion m_Explosion;

	public bool m_IsLockAllTarget;

	public float m_CoolDownTime;

	public float m_BehaviorDelayTime;

	public AudioClip[] 			m_ProvokeClips;

	public float m_MissileCoolTime;

	public float m_LaserCoolTime;

	[HideInInspector]
	public float m_ComingTime = 10.0f;

	[HideInInspector]
	public bool m_MissileHasCoolDown = true;

	[HideInInspector]
	public bool m_LaserHasCoolDown = true;

	[HideInInspector]
	public bool m_FirstComing = true;

	public string alertSpriteName;

	[HideInInspector]
	public float m_ComingAcc;

	[HideInInspector]
	public bool m_IsOnDamage;

	[HideInInspector]
	public bool m_IsAmmoEmpty;

	[HideInInspector]
	public bool m_bHP60;

	/// <summary>
	/// At 0, an airborne IDLE hands off to OPENFIRE. At 2, which is set when JumpFireMissile ends,
	/// it hands off to one of the collided behaviors. Any other value leaves the IDLE trigger's
	/// target untouched.
	/// </summary>
	[HideInInspector]
	public int m_State;

	/// <summary>
	/// Limits DoExplode to one explosion per collided attack; OnBehaviorOver clears it just before
	/// a collided behavior is picked.
	/// </summary>
	[HideInInspector]
	public bool m_Exploded;

	/// <summary>
	/// False after OnEnable and true once OnCollisionEnter has run.
	/// </summary>
	[HideInInspector]
	public bool m_Rigidbody;

	public override void Awake()
	{
		base.Awake();
		// Set after base.Awake so that it replaces whatever value the base assigns.
		lookEnemyDirect = false;
	}

	public void OnEnable()
	{
		m_Rigidbody = false;

		m_State = 0;

		// Gravity is switched off on every enable; the object must carry a Rigidbody or this
		// access throws.
		gameObject.GetComponent<Rigidbody>().useGravity = false;
	}

	protected override void ConstructBehaviorPool()
	{
		behaviorList = new List<AIBehaviorSmart>();
		AIBehaviorTriggerSmart trigger = null;

		LIFTOFF = new BehaviorLiftOffSmart(animator, this, aiCharacterAttribute, gameObject);
		// The pool indexes m_LiftOffTargets 0 to 2, m_DropDownTargets 0 and 1 and
		// m_CollidedTargets 0 and 1, so the lists must hold at least three, two and two entries
		// before this runs; AddPoint fills them in that order.
		LIFTOFF.InitCustomizedParam(m_LiftOffTargets[0], 1.5f, string.Empty, false, m_CoolDownTime, 0.0f);
		behaviorList.Add(LIFTOFF);

		OpeningJump = new BehaviorLiftOffSmart(animator, this, aiCharacterAttribute, gameObject);
		OpeningJump.InitCustomizedParam(m_LiftOffTargets[1], 1.5f, string.Empty, false, m_CoolDownTime, 0.0f);
		behaviorList.Add(OpeningJump);

		JumpFireMissile = new BehaviorLiftOffSmart(animator, this, aiCharacterAttribute, gameObject);
		JumpFireMissile.InitCustomizedParam(m_LiftOffTargets[2], 2.0f, string.Empty, false, m_CoolDownTime, 0.0f);
		behaviorList.Add(JumpFireMissile);

		OpeningLand = new BehaviorDropDownSmart(animator, this, aiCharacterAttribute, gameObject);
		OpeningLand.InitCustomizedParam(m_DropDownTargets[1], m_DropDownSpeed, string.Empty, false, m_CoolDownTime, 0.0f);
		behaviorList.Add(OpeningLand);

		LandFireMissile = new BehaviorDropDownSmart(animator, this, aiCharacterAttribute, gameObject);
		// Uses the same drop target and speed as OpeningLand; only the final argument differs,
		// 2.0f instead of 0.0f.
		LandFireMissile.InitCustomizedParam(m_DropDownTargets[1], m_DropDownSpeed, string.Empty, false, m_CoolDownTime, 2.0f);
		behaviorList.Add(LandFireMissile);

		COLLIDED = new BehaviorCollidedSmart(animator, this, aiCharacterAttribute, gameObject);
		COLLIDED.InitCustomizedParam(m_CollidedTargets[0], m_m_CollidedSpeed, string.Empty, false, m_CoolDownTime, 0.0f);
		behaviorList.Add(COLLIDED);

		Collided2 = new BehaviorCollidedSmart(animator, this, aiCharacterAttribute, gameObject);
		Collided2.InitCustomizedParam(m_CollidedTargets[1], m_m_CollidedSpeed, string.Empty, false, m_CoolDownTime, 0.0f);
		behaviorList.Add(Collided2);

		IDLE = new BehaviorIdleSmart(animator, this, aiCharacterAttribute, gameObject);
		IDLE.InitCustomizedParam(1.0f, false, m_CoolDownTime, 0.0f);
		behaviorList.Add(IDLE);

		MOVE = new BehaviorTranspositionSmart(animator, this, aiCharacterAttribute, gameObject);
		MOVE.InitCustomizedParam(agent, moveTargets, 5, 9, false, false, m_CoolDownTime, 0.0f);
		behaviorList.Add(MOVE);
		
		DROPDOWN = new BehaviorDropDownSmart(animator, this, aiCharacterAttribute, gameObject);
		DROPDOWN.InitCustomizedParam(m_DropDownTargets[0], m_DropDownSpeed, string.Empty, false, m_CoolDownTime, 0.0f);
		behaviorList.Add(DROPDOWN);
		
		OPENFIRE = new BehaviorOpenFireSmart(animator, this, aiCharacterAttribute, gameObject);
		OPENFIRE.InitCustomizedParam(muzzleEffectPrefab, attackAudioClip, 0.1f, false, m_CoolDownTime, 0.5f);
		behaviorList.Add(OPENFIRE);

		RELOAD = new BehaviorReloadSmart(animator, this, aiCharacterAttribute, gameObject);
		RELOAD.InitCustomizedParam(0.1f, false, m_CoolDownTime, 0.0f);
		behaviorList.Add(RELOAD);
		
		PROVOKE = new BehaviorProvokeSmart(animator, this, aiCharacterAttribute, gameObject);
		PROVOKE.InitCustomizedParam(m_ProvokeTime, m_ProvokeClips, false, m_CoolDownTime, 0.0f);
		behaviorList.Add(PROVOKE);
		
		SQUATPANT = new BehaviorSquatPantSmart(animator, this, aiCharacterAttribute, gameObject);
		SQUATPANT.InitCustomizedParam(5f, false, m_CoolDownTime, 0.0f);
		behaviorList.Add(SQUATPANT);
		
		FIREMISSILE = new BehaviorFireMissileSmart(animator, this, aiCharacterAttribute, gameObject);
		// FIREMISSILE alone takes its cool-down flag and time from m_MissileHasCoolDown and
		// m_MissileCoolTime, rather than false and m_CoolDownTime.
		FIREMISSILE.InitCustomizedParam(missilePrefab, m_RocketSpeed, missileAttackAudioClip, 
			alertSpriteName, m_MissileHasCoolDown, m_MissileCoolTime, 5.0f, m_IsLockAllTarget);
		behaviorList.Add(FIREMISSILE);

		DIERAGDOLL = new BehaviorDieRagdollSmart(animator, this, aiCharacterAttribute, gameObject);
		DIERAGDOLL.InitCustomizedParam(deadRagdollPrefab, dieAudioClips, 5.0f, false, 0.0f, 0.0f);
		behaviorList.Add(DIERAGDOLL);
		
		// Die
		DEAD = new BehaviorDieSmart(animator, this, aiCharacterAttribute, gameObject);
		// dieAudioClips must hold at least one clip, since element 0 is read here.
		DEAD.InitCustomizedParam(DeadEffectPrefab, m_DeadEffectPoint, dieAudioClips[0], false, 0.7f,0.0f);
		behaviorList.Add(DEAD);

		// add next behavior triggers
		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		// Every behavior gets a Done trigger, and OnBehaviorOver writes the successor into that
		// trigger's targetBehavior when the behavior ends.
		OpeningJump.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		OpeningLand.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		LandFireMissile.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		JumpFireMissile.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		COLLIDED.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		Collided2.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		LIFTOFF.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		IDLE.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);  
		DROPDOWN.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		OPENFIRE.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		RELOAD.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		PROVOKE.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		SQUATPANT.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		FIREMISSILE.InsertNextBehaviorTrigger(trigger);
		// FIREMISSILE also carries a BeComboAttack trigger, the only second trigger in this pool.
		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.BeComboAttack);
		FIREMISSILE.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		DIERAGDOLL.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		DEAD.InsertNextBehaviorTrigger(trigger);
	}

	protected override void AssignStartEndBehavior()
	{
		startBehavior = LIFTOFF;
		endBehavior = DEAD;
	}

	#region MonoBehavior APIs
	public override void Update()
	{
		base.Update();
		// On each frame while at least one enemy is known, raises CallCompanion for the first
		// enemy through OnRangeEvent, passing this position and 10.0f.
		if (enemies.Count > 0 && AISystem.Instance != null)
		{
			AISystem.Instance.OnRangeEvent(new AIEvent(AIEventID.CallCompanion, enemies[0]), transform.position, 10.0f);

		}
	}
	#endregion

	#region AI Behavior Logic/Rules

	/// <summary>
	/// Called when a behavior finishes. Each branch stores the successor in trigger.targetBehavior,
	/// and a behavior that matches no branch leaves the trigger's earlier target in place.
	/// </summary>
	public override void OnBehaviorOver(AIBehaviorSmart behavior, AIBehaviorTriggerSmart trigger, out AIBehaviorSmart nextBehavior)
	{

		float hp = aiCharacterAttribute.healPoint;
		float hpScale = aiCharacterAttribute.healPoint / aiCharacterAttribute.maxHealPoint;

		if (behavior == LIFTOFF)
		{
			 trigger.targetBehavior = DROPDOWN;
		}
		else if (behavior == DROPDOWN)
		{
			// Landing from DROPDOWN shakes the player camera and plays the drop clip before the
			// first hop.
			PlayerController.Instance.playerCamera.StartShakeCamera(1);
			SoundManager.PlaySFX(m_DorpDownClip, transform.position);
			trigger.targetBehavior = OpeningJump;
		}

		else if(behavior == OpeningJump)
		{
			trigger.targetBehavior = OpeningLand;
		}

		else if(behavior == OpeningLand || behavior == LandFireMissile)
		{

			PlayerController.Instance.playerCamera.StartShakeCamera(1);
			SoundManager.PlaySFX(m_DorpDownClip, transform.position);
			trigger.targetBehavior = IDLE;

		}
		
		else if (behavior == IDLE)
		{
			// IDLE only advances with an IN_AIR status; otherwise IDLE repeats.
			if (EPosStatus == PosStatus.IN_AIR)
			{
				if(m_State == 0)
				{
					trigger.targetBehavior = OPENFIRE;
				}
				else if(m_State == 2)
				{
					// Re-arms DoExplode so that the coming collided behavior can spawn a fresh
					// explosion.
					m_Exploded = false;

					System.Random r = new System.Random();
					// Next(0,2) returns 0 or 1, so the two collided variants are chosen about
					// evenly. Both branches reset m_State to 0, so the next airborne IDLE fires
					// the gun again.
					int state = r.Next(0,2);

					if(state == 0)
					{
						m_State = 0;
						trigger.targetBehavior = COLLIDED;
					}
					else
					{
						m_State = 0;
						trigger.targetBehavior = Collided2;
					}
				}
			}
			else
			{
				trigger.targetBehavior = IDLE;
			}
		}

		else if (behavior == COLLIDED || behavior == Collided2)
		{
			// The explosion comes before the camera shake and the return to OpeningJump, which
			// replays the hop into OpeningLand and IDLE.
			DoExplode();
			PlayerController.Instance.playerCamera.StartShakeCamera(1);
			trigger.targetBehavior = OpeningJump;
		}

		else if(behavior == IDLE_FIRE)
		{
			trigger.targetBehavior = FIREMISSILE;
		}

		// OPENFIRE 
		else if (behavior == OPENFIRE)
		{
			// While m_IsAmmoEmpty is false, OPENFIRE and IDLE alternate; once it is true, the loop
			// moves on to RELOAD and the missile leg.
			if (m_IsAmmoEmpty)
			{
				trigger.targetBehavior = RELOAD;
			}
			else
			{
				trigger.targetBehavior = IDLE;
			}
		}
		// RELOAD 
		else if (behavior == RELOAD)
		{
			trigger.targetBehavior = JumpFireMissile;
		}
		// PROVOKE
		else if (behavior == PROVOKE)
		{
			trigger.targetBehavior = IDLE;
		}

		// Squatpant
		else if (behavior == SQUATPANT)
		{
			trigger.targetBehavior = IDLE;
		}
		// FIREMISSILE
		else if (behavior == JumpFireMissile)
		{
			trigger.targetBehavior = FIREMISSILE;
			// Setting m_State to 2 marks the missile leg as done. After LandFireMissile and IDLE,
			// the boss then picks a collided behavior instead of OPENFIRE.
			m_State = 2;
		}
		else if (behavior == FIREMISSILE)
		{
			trigger.targetBehavior = LandFireMissile;
		}

		// With useProbability set, AITools picks an entry of probableBehaviors and the
		// targetBehavior written above is not used.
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
		// Records the hit and stops further collisions through the BoxCollider. It then freezes
		// physics by making the body kinematic and tells AISystem that the unit reached the
		// ground.
		m_Rigidbody = true;
		gameObject.GetComponent<BoxCollider>().enabled = false;
		gameObject.GetComponent<Rigidbody>().useGravity = false;
		rigidbody.isKinematic = true;
		AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitBeHitToTheGround, gameObject));
	} 

	public void DoExplode()
	{
		// Acts only when an Explosion prefab is set, and only once until m_Exploded is cleared
		// again.
		if (!m_Exploded && m_Explosion != null)
		{
			Explosion explosion = (Explosion)Instantiate(m_Explosion, transform.position, Quaternion.identity);

			// Damage fields are written only when bomb_attack is positive; otherwise the new
			// explosion keeps its prefab values.
			if(explosion != null && aiCharacterAttribute.bomb_attack > 0)
			{
				// bomb_source is assigned twice; -6 is the value it keeps.
				explosion.bomb_source = -1;
				explosion.attack = aiCharacterAttribute.bomb_attack;
				explosion.damageRange = 2.0f;
				explosion.bomb_source = -6;
				explosion.bomb_from = -1;
			}

			m_Exploded = true;
		}
	}

	/// <summary>
	/// Fills the target lists in order: the first three calls go to m_LiftOffTargets, the next two
	/// to m_DropDownTargets and the next two to m_CollidedTargets, and an eighth or later call is
	/// ignored. For example, the fourth call finds three lift-off targets and becomes drop-down
	/// target 0, which DROPDOWN uses.
	/// </summary>
	public void AddPoint(Transform tr)
	{
		if(m_LiftOffTargets.Count < 3)
		{
			m_LiftOffTargets.Add(tr);
			return;
		}

		if(m_DropDownTargets.Count < 2)
		{
			m_DropDownTargets.Add(tr);
			return;
		}

		if(m_CollidedTargets.Count < 2)
		{
			m_CollidedTargets.Add(tr);
			return;
		}

	}
}
