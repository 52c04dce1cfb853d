/*
 * Holds an AI unit's faction type, lethal-hit data and enemy list, and sets the unit up when it
 * starts. Start marks the AI active. It registers every child collider except the root's first one
 * with GameManager under this game object. It also puts any AIHealingReceiver on the unit into
 * that class's shared static set. AddEnemy and InsertEnemy keep the enemy list free of duplicates
 * and of objects that carry AIControllerUAV.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
public class AIBase : MonoBehaviour
{

    /// <summary>
    /// 不能赋予一个与怪物类型不一致的值，如果你赋予了，可能会出现不可预料的错误  
    /// </summary>
    public AIType aiType;
    /// <summary>
    /// Defaults to the unknown type until a real entity type is assigned.
    /// </summary>
    public E_EntityType entity_type = E_EntityType.EntityType_Unknown;

    //头顶状态图标
    public UIMonsterHeadTopSign ownTopSign;
    
	//显示激光的预设
	public GameObject laserObject;

    /// <summary>
    /// 致命伤 方向 位置 半径
    /// <@see cref="AIController.lethalHitDirection"/>
    /// <@see cref="AIController.lethalPosition"/>
    /// <@see cref="AIController.lethalRadius"/> 
    /// </summary>
    [HideInInspector]
    public float lethalRadius = 0.1f;
    [HideInInspector]
    public HitPart lethalPart;
    [HideInInspector]
    public Vector3 lethalHitDirection;    
    [HideInInspector]
    public Vector3 lethalPosition;
    /// <summary>
    /// 致命伤 冲力大小
    /// </summary>
    [HideInInspector]
    public float lethalPower;

    /// <summary>
    /// 移动下一个侧面行走点的方向 左or右
    /// </summary>
    [HideInInspector]
    public EnemyPathPoint.SideWalkDir eNextSideWalkDir;
    
    //上一次触发的事件类型，用于第一次进入状态时判定范围，例如由aware进入cross，如果是EncounterEnemy则要进行判定
    protected BehaviorTriggerType lastTriggerType = BehaviorTriggerType.Other;
    
    [HideInInspector]
    public bool isAIActive = false;

	/// <summary>
	/// Set when the last attempt to enter the next state was refused because that state was still
	/// cooling down.
	/// </summary>
	protected bool tryAgainDueToCD = false; //进入下一个状态时如果因为CD没进入该状态，再次尝试时治为true

	/// <summary>
	/// The enemies
	/// </summary>
	protected List<GameObject> enemies;
	/// <summary>
	/// Returns the live list, not a copy, so callers that add or remove entries change this unit's
	/// enemies directly. The list is not created in this class, so it has to be assigned before
	/// AddEnemy or InsertEnemy runs.
	/// </summary>
	public List<GameObject> EnemyList
	{
		get
		{
			return enemies;
		}
	}

    //施放能力时用于存储活动的动画速度，不受timescale影响
    protected float animatorSpeedBeforeFreeze = 0;
    //与animatorSpeedBeforeFreeze同上
    protected float navSpeedBeforeFreeze = 0;

    public virtual void Start()
    {
        isAIActive = true;
        
        //加载自身的所有collider
        Collider topCollider = this.GetComponent<Collider>();
        
        foreach (Collider c in this.GetComponentsInChildren<Collider>())
        {

            // Only the first Collider on the root object is skipped. GetComponentsInChildren also
            // returns the root's own colliders, so any further collider on the root is registered.
            if (topCollider != c)
            {
                GameManager.Instance.RegisterEnemy(c, this.gameObject);
            }
        }

        AIHealingReceiver ahr = this.GetComponent<AIHealingReceiver>();
        // The Contains check keeps the receiver from being added twice, although adding to a
        // HashSet would already ignore a duplicate.
        if (ahr != null && !AIHealingReceiver.aiHealingReceivers.Contains(ahr))
        {
            AIHealingReceiver.aiHealingReceivers.Add(ahr);
        }

    }

	/// <summary>
	/// 添加敌人
	/// </summary>	
	public bool AddEnemy(GameObject enemy)
	{
		// Returns true only when the object is actually appended. It returns false both for an
		// object already listed and for any object carrying AIControllerUAV.
		if(!enemies.Contains(enemy))
		{
            if (enemy.GetComponent<AIControllerUAV>() != null)
            {
                return false;
            }
			enemies.Add(enemy);
			return true;
		}
		return false;
	}

	/// <summary>
	/// 插入仇恨列表
	/// </summary>
	/// <returns></returns>
	public bool InsertEnemy(GameObject enemy, int nIndex)
	{
		if(!enemies.Contains(enemy))
		{
            if (enemy.GetComponent<AIControllerUAV>() != null)
            {
                return false;
            }
			// nIndex must be between 0 and Count inclusive, or List.Insert throws; index 0 puts
			// the enemy at the head, which FindEnemy inspects.
			enemies.Insert(nIndex, enemy);
			return true;
		}
		return false;
	}
}
