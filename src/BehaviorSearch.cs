/*
 * Search behaviour that visits the move targets in random order without repeats. Whenever the
 * agent is not navigating, it draws a random unvisited index, records it and sends the agent
 * there. Once every index has been recorded it reports NotFoundEnemies. The visited list is
 * cleared on each enable and seeded with the current target.
 */
using UnityEngine;
using System.Collections.Generic;

public class BehaviorSearch : BehaviorMove 
{
	// 已经搜索过的路径点
	List<int> searchedPathIDList;
	
	public override void Awake()
	{
		base.Awake();
		
		searchedPathIDList = new List<int>();
	}
	
	public override void OnEnable()
	{
		base.OnEnable();

		// Seeding with curTargetID counts the point the agent was already heading for as searched,
		// so it is not drawn again.
		searchedPathIDList.Clear();

		if (curTargetID >= 0)
		{
			searchedPathIDList.Add(curTargetID);
		}
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
	}
	
	public override void Update()
	{
		if(!IsNavigateing())
		{
			// 如果还没有搜索完毕
			if (searchedPathIDList.Count < moveTargets.Length)
			{
                // 随机获取下一个没有搜索过的路径点ID
				curTargetID = -1;
				// Rejection sampling: an index already in the list is redrawn until an unused one
				// appears. The count check above leaves at least one unused index, so the loop
				// ends.
				while(curTargetID < 0)
				{
					curTargetID = Random.Range(0, moveTargets.Length);
					
					if (FindSearchedPathID(curTargetID) == -1) 
					{
						searchedPathIDList.Add(curTargetID);
					}
					else
					{
						curTargetID = -1;
					}
				}

				if (agent && moveTargets[curTargetID])
               	{                   
					agent.SetDestination(moveTargets[curTargetID].position);
				}
			}
				// 搜索完毕, 转换成巡逻状态
			else
            {
                aiController.OnTrigger(BehaviorTriggerType.NotFoundEnemies);
			}
		}
	}
	
	/// <summary>
	/// Arrival does nothing here; Update picks the next point once navigation stops.
	/// </summary>
	protected override void OnArriveDestination()
	{
	}
	
	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);
		
		if (e.id == AIEventID.ReceiveDamage)
		{
			var enemy = e.GetData<GameObject>();
			if (enemy != null)
			{
				if (aiController.AddEnemy(enemy))
				{
					aiController.OnTrigger(BehaviorTriggerType.BeAttack);
				}
			}
			else 
			{
                aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
			}
		}
		
		// 击到掩体后的AI，跳弹
		if (e.id == AIEventID.RicochetSound)
		{
			var enemy = e.GetData<GameObject>();
			if (enemy != null && aiController != null)
			{
				aiController.AddEnemy(enemy);
			}
			else 
			{}
		}
	}
	
	// 查找已经搜索的路径点
	int FindSearchedPathID(int id)
	{
		for(int i = 0, iMax = searchedPathIDList.Count; i < iMax; i++)
		{
			if(searchedPathIDList != null && searchedPathIDList[i] == id)
			{
				return i;
			}
		}
		
		return -1;
	}

	/// <summary>
	/// Speed follows the animator trigger that began the behaviour: RunSearch uses runSpeed,
	/// WalkSearch uses walkSpeed, and any other trigger gives 0.
	/// </summary>
	protected override float GetNavSpeed()
	{
		float speed = 0.0f;
		if (behaviorBeginTrigger.Equals("RunSearch"))
		{
			speed = runSpeed;
		}
		else if (behaviorBeginTrigger.Equals("WalkSearch"))
		{
			speed = walkSpeed;
		}
		
		return speed;
	}
}
