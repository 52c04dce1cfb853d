/*
 * Controls a self-destructing unit that has no behaviors: its pool stays empty and OnBehaviorOver
 * always returns null. Update watches healPoint, and once it reaches zero, DoExplode runs after
 * explosionDelay seconds to report the kill, spawn the explosion and destroy the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIControllerTransporter : AIControllerSmart
{
	public DeadRagdoll 			deadRagdollPrefab;
	public AudioClip[] 			dieAudioClips;

	public GameObject     		DeadEffectPrefab;

	public Explosion m_Explosion;

	public float explosionDelay;

	[HideInInspector]
	public bool exploded;
	
	public float m_CoolDownTime;

	protected override void ConstructBehaviorPool()
	{
		behaviorList = new List<AIBehaviorSmart>();
		AIBehaviorTriggerSmart trigger = null;
	}

	protected override void AssignStartEndBehavior()
	{
	}
	
	private void Update()
	{

		// A new coroutine starts on every frame while healPoint is at or below zero. The exploded
		// flag lets only the first DoExplode act, and with no m_Explosion set nothing is ever
		// destroyed.
		if(aiCharacterAttribute.healPoint <= 0)
		{
			StartCoroutine(doExplosion());
		}
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	public override void OnBehaviorOver(AIBehaviorSmart behavior, AIBehaviorTriggerSmart trigger, out AIBehaviorSmart nextBehavior)
	{
		nextBehavior = null;
	}
	
	IEnumerator doExplosion()
	{
		yield return new WaitForSeconds(explosionDelay);
		DoExplode();
	}
	
	public void DoExplode()
	{
		if (!exploded && m_Explosion != null)
		{
			GameManager.Instance.OnMonsterKilled(gameObject, lethalPart,  entity_type , false,-1);

			Explosion explosion = (Explosion)Instantiate(m_Explosion, transform.position, Quaternion.identity);
			
			if(explosion != null && aiCharacterAttribute.bomb_attack > 0)
			{
				explosion.bomb_source = -1;
				explosion.attack = aiCharacterAttribute.bomb_attack;
				explosion.damageRange = 10;
				explosion.bomb_from = -1;
			}
			
			exploded = true;
			Destroy(gameObject);
		}
	}
}
