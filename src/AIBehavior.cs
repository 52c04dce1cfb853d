/*
 * Base component for the MonoBehaviour-based behaviours of a unit that has an AIController. Awake
 * caches the Animator, controller and attribute components and disables itself, so a behaviour
 * only runs once something enables it. OnEnable resets the stay timer and starts either the
 * configured opening animation or the behaviour's begin trigger, and Update adds frame time to
 * that timer. GetTriggerBehavior turns a trigger type into the next behaviour, either fixed or
 * chosen by probability. OnEvent reacts to unit movement by adding hostile units to the
 * controller's enemy list and raising EncounterEnemies.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 脚本基类
/// </summary>
[RequireComponent(typeof(AIController))]
[RequireComponent(typeof(Animator))]
public abstract class AIBehavior : MonoBehaviour
{
	protected AIController aiController;
	protected Animator animator;
	protected AICharacterAttribute aiCharacterAttribute;
	
	protected GameObject targetEnemy;

	//表现行为的时长
	[HideInInspector]
	public float	behaviorStayTime;

	//触发进入behavior的trigger名字	
	public string	behaviorBeginTrigger;

	//实际进入behavior时调用的trigger列表
	public List<AIBehaviorTrigger> triggers;

    /// <summary>
    /// When hasCoolDown is set, coolDownTime, passedCDTime and isInCoolDownState hold this
    /// behaviour's cooldown bookkeeping.
    /// </summary>
    public bool hasCoolDown = false;
    public float coolDownTime = 0f;
	[HideInInspector]
    public float passedCDTime = 0f;
	[HideInInspector]
	public bool isInCoolDownState = false;
		
	/// <summary>
	/// Sorts in place, ascending by probability. For example, [0.5, 0.2, 0.3] becomes [0.2, 0.5,
	/// 0.3] and then [0.2, 0.3, 0.5] on the first outer pass. An empty or one-element array skips
	/// both loops.
	/// </summary>
	public void BubbleSort( ProbabilityNode[] nodes )
	{
		for (int i = 0; i < nodes.Length - 1; i++)
		{
			for (int j = 0; j < nodes.Length - i - 1; j++)
			{
				if (nodes[j].probability > nodes[j + 1].probability)
				{
					ProbabilityNode swap = nodes[j];
					nodes[j] = nodes[j + 1];
					nodes[j + 1] = swap;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Only the first trigger whose type matches is used. A fixed trigger returns its
	/// targetBehavior directly, while a probabilistic one draws an index from probableBehaviors.
	/// The method returns false when no trigger matches or the drawn index is out of range, and
	/// nextBehavior is null in both cases.
	/// </summary>
	public bool GetTriggerBehavior(BehaviorTriggerType triggerType, out AIBehavior nextBehavior)
	{
		
		foreach (var trigger in triggers)
		{
			if (trigger.triggerType.Equals(triggerType))
			{
				if (trigger.useProbability == false)
				{
					nextBehavior = trigger.targetBehavior;		                    
				}
				else
				{

					int targetBehaviorIdx = AITools.PickUpElementByProbability(ref trigger.probableBehaviors);

					// Guards the list access below: an index at or past Count is logged and
					// reported as no transition instead of throwing.
					if(targetBehaviorIdx >= trigger.probableBehaviors.Count)
					{
						string turnNotify = "ERROR Trigger::::::::::::::::::::::::::: TriggerType=" 
						                                                    + trigger.triggerType.ToString() + " :useProbability=: "
						                                                    + trigger.useProbability.ToString() + " :targetBehaviorIdx=: "
						                + targetBehaviorIdx.ToString() + ":probableBehaviors.Count="
						                + trigger.probableBehaviors.Count.ToString();

						UnityEditorDebugLog.PrintLog(turnNotify);
						
						nextBehavior = null;
						return false;
					}

					nextBehavior = trigger.probableBehaviors[targetBehaviorIdx].targetBehavior;
				}
				return true;
			}
		}
		nextBehavior = null;
		return false;
	}

	/// <summary>
	/// Picks uniformly among all listed enemies. The int overload of Random.Range excludes its
	/// upper bound, so 3 enemies give index 0, 1 or 2. Null entries are not filtered, so a
	/// destroyed enemy can be returned.
	/// </summary>
	protected virtual GameObject SelectTargetEnemy()
	{
		
		int rndIndex = 0;
		int enemyCount = aiController.EnemyList.Count;
		if (enemyCount <= 0)
			return null;

		rndIndex = UnityEngine.Random.Range(0, enemyCount);
		return aiController.EnemyList[rndIndex];
	}

	public virtual void Awake()
	{
		animator = this.GetComponent<Animator>();
		aiController = this.GetComponent<AIController>();
		aiCharacterAttribute = this.GetComponent<AICharacterAttribute>();

		// Disabling in Awake means Start, OnEnable and Update only take effect once another
		// component enables this behaviour.
		this.enabled = false;
	}

	public virtual void Start()
	{
		
	}
	
	public virtual void OnEnable()
	{
		this.behaviorStayTime = 0.0f;
		
		// Only base layer 0 is inspected. A unit still in the "Default" state plays the
		// controller's startPlayStateName if one is set. Otherwise the behaviour's begin trigger
		// is fired.
		if (this.animator != null)
		{
			//处于默认状态：表示在没有任何动画之下进入第一个逻辑
			if( this.animator.GetCurrentAnimatorStateInfo(0).IsName("Default"))
			{
				//如果配置了初始动画
				if(aiController != null && aiController.startPlayStateName.Length > 0)
				{
					this.animator.Play( aiController.startPlayStateName);
				}

			}
			//不在默认状态
			else if (this.behaviorBeginTrigger.Length > 0)
			{
				//动画已经播放则不再进入索引
				if(!this.animator.GetCurrentAnimatorStateInfo(0).IsName(this.behaviorBeginTrigger))
				{
					this.animator.SetTrigger(this.behaviorBeginTrigger);
				}
			}
		}
		
	}

	public virtual void OnDisable()
	{
		this.behaviorStayTime = 0.0f;
	}

	public virtual void Update()
	{
		this.behaviorStayTime += Time.deltaTime;
	}

	/// <summary>
	/// The unit move Event
	/// </summary>
	/// <param name="e"></param>
	/// 
	public virtual void OnEvent(AIEvent e)
	{
		// The moving object is an enemy when it has no AIController but an AIControllerSmart of a
		// different type that is not UAV, or when it has an AIController of a different non-UAV
		// type. It is also an enemy when it has neither controller and this unit is HUMAN.
		// EncounterEnemies fires only when AddEnemy actually added it, so repeated moves do not
		// re-trigger.
		if (e.id == AIEventID.UnitMove)
		{
			GameObject eventData = e.GetData<GameObject>();
			if (eventData != null)
			{
				//eventData is itself(AIBase) or enemy(AIController)
				AIController eventExecutor = eventData.GetComponent<AIController>();

                AIControllerSmart aiControllerUAV = eventData.GetComponent<AIControllerSmart>();
		
				//if is itself(AIBase)
				if (eventExecutor == null)
				{   

                    if( aiControllerUAV != null )
                    {

                        if (aiController.aiType != aiControllerUAV.aiType && aiControllerUAV.aiType != AIType.UAV)
                        {
                            if (aiController.AddEnemy(eventData))
                            {
                                aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
                            }
                        }
                    }
                    else if (aiController.aiType == AIType.HUMAN)
                    {
                        if (aiController.AddEnemy(eventData))
                        {
                            aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
                        }
                    }

				}
                //如果是敌人
				else if (aiController.aiType != eventExecutor.aiType && eventExecutor.aiType != AIType.UAV)
				{

					if (aiController.AddEnemy(eventData))
					{
						aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
					}
				}



			}
		}

	}

	/// <summary>
	/// 检查仇恨列表还是否有敌人
	/// </summary>
	protected bool FindEnemy()
	{
		// Only the head of the enemy list is checked, and a missing AICharacterAttribute makes the
		// result false even when enemies are listed.
		if (aiController != null && aiController.EnemyList.Count > 0 && aiCharacterAttribute != null)
		{
			GameObject target = aiController.EnemyList[0];
			if (target == null)
			{
				return false;
			}

			return true;
		}
		
		return false;
	}

	#region animationControlHelper

	/// <summary>
	/// Same guard as in OnEnable: the trigger is set only when layer 0 is not already in a state
	/// with the trigger's name.
	/// </summary>
	protected void SetAnimationTrigger(string strTrigger)
	{
		
		if (this.animator != null)
		{
			if(!this.animator.GetCurrentAnimatorStateInfo(0).IsName(strTrigger))
			{
				this.animator.SetTrigger(strTrigger);
			}
			
		}
		
	}
	#endregion
	
}
