/*
 * Moves a projectile in a straight line for a set distance. On arrival it delivers its attack
 * record, spawns an explosion and a hit effect, and removes itself one physics step later. The
 * firing code sets distance, hit data, attackInfo, attack and range right after instantiating it.
 */
using System;
using UnityEngine;

public class SimpleBullet : MonoBehaviour
{
	[HideInInspector]
	public AttackInfo attackInfo;

	[HideInInspector]
	public int attack;

	[HideInInspector]
	public float range;

	public float speed = 200f;

	[HideInInspector]
	public float distance = 100f;

	[HideInInspector]
	public GameObject hitObject;

	[HideInInspector]
	public Vector3 hitPoint;

	[HideInInspector]
	public Vector3 hitNormal;

	[HideInInspector]
	public int bomb_from;

	[HideInInspector]
	private bool exploded;

	public Explosion explosion;

	public GameObject hitEffectPrefab;

	private float movedDistance;

	private bool nextFrameDestory;

	private void FixedUpdate()
	{
		// Inside FixedUpdate, Time.deltaTime equals the fixed step; e.g. speed 200 with a 0.02 s
		// step moves 4 units.
		float stepDistance = speed * Time.deltaTime;
		if (movedDistance + stepDistance >= distance)
		{
			if (nextFrameDestory)
			{
				nextFrameDestory = false;
				UnityEngine.Object.Destroy(base.gameObject);
			}
			else
			{
				// Moves exactly the remaining distance, so the projectile ends at the planned
				// point.
				base.transform.position += base.transform.forward * (distance - movedDistance);
				if (attackInfo != null && attackInfo.hitTarget != null)
				{
					attackInfo.hitTarget.SendMessage("OnHit", attackInfo, SendMessageOptions.DontRequireReceiver);
					// The explosion happens only when the attack record has a target.
					DoExplode();
				}
				if (hitEffectPrefab != null && hitObject != null)
				{
					GameObject hitEffect = UnityEngine.Object.Instantiate(hitEffectPrefab, hitPoint, Quaternion.FromToRotation(Vector3.forward, hitNormal)) as GameObject;
					BulletHitEffect bulletHitEffect = hitEffect.GetComponent<BulletHitEffect>();
					if (bulletHitEffect != null)
					{
						bulletHitEffect.tagHitTarget = hitObject.tag;
					}
				}
				// Destruction waits for the next step, and the flag keeps the arrival work from
				// running twice.
				nextFrameDestory = true;
			}
		}
		else
		{
			base.transform.position += base.transform.forward * stepDistance;
			movedDistance += stepDistance;
		}
	}

	public void DoExplode()
	{
		if (!exploded && explosion != null)
		{
			Explosion explosionInstance = (Explosion)UnityEngine.Object.Instantiate(this.explosion, base.transform.position, Quaternion.identity);
			// Damage values are copied only when attack is positive; otherwise the explosion keeps
			// its own settings.
			if (explosionInstance != null && attack > 0)
			{
				explosionInstance.bomb_source = -3;
				explosionInstance.attack = attack;
				explosionInstance.damageRange = range;
				explosionInstance.bomb_from = bomb_from;
			}
			exploded = true;
		}
	}
}
