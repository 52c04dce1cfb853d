/*
 * Controls a drone that treats every registered AI unit as an enemy and fires at them until
 * m_IsTimeOut is raised, then switches to a self-destruct flight. Start adds all controllers from
 * AISystem as enemies. OnBehaviorOver routes idle to attack and attack back to itself, and after a
 * timeout routes through AI_DestroySelf to AI_Dead. Once the drone reaches its target, it starts
 * doExplosion, which waits m_ExplosionDelay seconds and then calls DoExplode.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class AIControllerUAV : AIControllerSmart
{

	/// <summary>
	/// Set in Awake, so it points at the most recently awakened drone.
	/// </summary>
	public static AIControllerUAV m_AIControllerUAV;

	public AIBehaviorSmart AI_Attack;
	public AIBehaviorSmart AI_Dead;
	public AIBehaviorSmart AI_DestroySelf;
	public AIBehaviorSmart AI_IDEL;

	public Explosion m_Explosion;
	public GameObject 			m_MuzzleEffectPrefab;
	public GameObject     		m_DeadEffectPrefab;

	public float m_ExplosionDelay;

	[HideInInspector]
	public bool m_Exploded;

	public bool m_IsTimeOut;

	public bool m_DestroySelf;

	/// <summary>
	/// Index 1 goes to AI_Attack and index 2 goes to AI_Dead; element 0 is not read in this class.
	/// </summary>
	public AudioClip[] 			m_AudioClips = new AudioClip[3];
	
	public override void Awake()
	{
		m_AIControllerUAV = this;
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
		// AISystem.Instance must exist at Start. Both the plain and the smart controller lists are
		// added, so the drone targets every registered unit.
		foreach (AIController controller in AISystem.Instance.aiControllers)
		{
			AddEnemy(controller.gameObject);
		}
		foreach (AIControllerSmart controller in AISystem.Instance.aiSmartControllers)
		{
			AddEnemy(controller.gameObject);
		}
	}

	public void OnEnable()
	{
	}

	protected override void ConstructBehaviorPool()
	{
		// The status is set here, before any behavior is created.
		EPosStatus = PosStatus.IN_AIR;

		behaviorList = new List<AIBehaviorSmart>();
		AIBehaviorTriggerSmart trigger = null;

		AI_IDEL = new BehaviorIdleSmart(animator, this, aiCharacterAttribute, gameObject);
		AI_IDEL.InitCustomizedParam(1.5f, false);
		behaviorList.Add(AI_IDEL);
		
		AI_DestroySelf = new BehaviorSoarSmart(animator, this, aiCharacterAttribute, gameObject);
		AI_DestroySelf.InitCustomizedParam(null, 2.2f, "UAV", false);
		behaviorList.Add(AI_DestroySelf);

		AI_Attack = new BehaviorOpenFireSmart(animator, this, aiCharacterAttribute, gameObject);
		AI_Attack.InitCustomizedParam(m_MuzzleEffectPrefab, m_AudioClips[1] ,  0.0f ,false);
		behaviorList.Add(AI_Attack);


		AI_Dead = new BehaviorDieSmart(animator, this, aiCharacterAttribute, gameObject);
		AI_Dead.InitCustomizedParam(m_DeadEffectPrefab, m_DeadEffectPoint, m_AudioClips[2], false, 0.7f,0.0f);
		behaviorList.Add(AI_Dead);

		// add next behavior triggers
		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		AI_IDEL.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		AI_DestroySelf.InsertNextBehaviorTrigger(trigger);

		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		AI_Attack.InsertNextBehaviorTrigger(trigger);
		
		trigger = new AIBehaviorTriggerSmart(false, BehaviorTriggerType.Done);
		AI_Dead.InsertNextBehaviorTrigger(trigger);
	}
	
	protected override void AssignStartEndBehavior()
	{
		startBehavior = AI_IDEL;
		endBehavior = AI_Dead;
	}
	
	#region MonoBehavior APIs
	
	public override void Update()
	{
		base.Update();
	}

	#endregion
	
	#region AI Behavior Logic/Rules
	public override void OnBehaviorOver(AIBehaviorSmart behavior, AIBehaviorTriggerSmart trigger, out AIBehaviorSmart nextBehavior)
	{
		// A timeout is used up once: it redirects the next transition to AI_DestroySelf, sets
		// m_DestroySelf and clears itself so this branch does not run again.
		if(m_IsTimeOut)
		{
			trigger.targetBehavior = AI_DestroySelf;
			m_DestroySelf = true;
			m_IsTimeOut = false;
		}
		else
		{
			if(m_DestroySelf == false)
			{
				if(behavior == AI_IDEL)
				{
					trigger.targetBehavior = AI_Attack;
				}

				else if(behavior == AI_Attack)
				{
					trigger.targetBehavior = AI_Attack;
				}
			}
			else
			{
				if(behavior == AI_DestroySelf)
				{
				if(AI_DestroySelf.targetEnemy != null)
				{
					// Within 3.5 units of the target, the drone schedules its explosion and ends
					// in AI_Dead; farther away, the trigger's target is left unchanged.
					if(Vector3.Distance(transform.position, AI_DestroySelf.targetEnemy.transform.position) <= 3.5f)
					{
						StartCoroutine(doExplosion());
						trigger.targetBehavior = AI_Dead;
					}
				}
				else
				{
					// Without a target, the drone goes straight to AI_Dead and no explosion is
					// scheduled.
					UnityEditorDebugLog.PrintLog("ERRO:::::::::::::::::: targetEnemy Posion = null!");
					trigger.targetBehavior = AI_Dead;
				}
				}
			}
		}
		
		// probableBehaviors is never consulted here; the trigger's fixed target is always the
		// result.
		nextBehavior = trigger.targetBehavior;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
	}


	IEnumerator doExplosion()
	{
		yield return new WaitForSeconds(m_ExplosionDelay);
		DoExplode();
	}
	
	public void DoExplode()
	{
		// The guard covers only the kill report and the explosion; the Destroy call below runs on
		// every call.
		if (!m_Exploded && m_Explosion != null)
		{
			GameManager.Instance.OnMonsterKilled(gameObject, lethalPart,  entity_type , false,-5);
			Explosion explosion = (Explosion)Instantiate(m_Explosion, transform.position, Quaternion.identity);
			
			if(explosion != null && aiCharacterAttribute.bomb_attack > 0)
			{
				explosion.bomb_source = -5;
				explosion.attack = aiCharacterAttribute.bomb_attack;
				explosion.damageRange = 4;
				// In PvP the explosion is credited to the hero's uniqueid; otherwise it is
				// credited to 1.
				explosion.bomb_from = GameMode.IsPVP ? RTGame.hero_role_info.uniqueid : 1;
			}
			
			m_Exploded = true;
		}

		Destroy(gameObject);
	}
	
	#endregion
} // AIControllerUAV
