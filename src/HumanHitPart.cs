/*
 * Body-part hit box that forwards OnDamage and OnHit messages to its damage receiver and spawns
 * blood at hit points. Each instance disables its collider on Awake and registers it in a static
 * list shared by all parts. Because of this, the hit boxes only collide after EnableAllColliders
 * runs, and DisableAllColliders turns them all off again.
 */
using UnityEngine;
using System.Collections.Generic;

public class HumanHitPart : MonoBehaviour {

	public AIDamageReceiver damageReceiver = null;
	public HitPart hitPart;
	
	public GameObject bloodParticlePrefab;

    [HideInInspector]
    public Vector3 hitForce = Vector3.zero;

    static private List<Collider> sAllColliders = new List<Collider>();

    static public void EnableAllColliders()
    {
        if (null == sAllColliders)
            return;

        foreach (Collider iter in sAllColliders)
        {
            iter.enabled = true;
        }
    }

    static public void DisableAllColliders()
    {
        if (null == sAllColliders)
            return;

        foreach (Collider iter in sAllColliders)
        {
            iter.enabled = false;
        }
    }

    private void Awake()
    {
        if (null != collider)
        {
            collider.enabled = false;
            // OnDestroy removes this entry again, so the static toggles only reach colliders of
            // live parts.
            sAllColliders.Add(collider);
        }
    }

    private void OnDestroy()
    {
        if (null != collider)
        {
            sAllColliders.Remove(collider);
        }
    }
	
	private void OnDamage(AttackInfo attackInfo){
        if (null != damageReceiver) {
            damageReceiver.OnDamage(attackInfo);
        }
	}
	
	private void OnHit(AttackInfo attackInfo){
		if( null != attackInfo ){
			if( null != bloodParticlePrefab ){
                // The blood's up axis is turned to match the surface normal at the hit point.
                GameObject.Instantiate(bloodParticlePrefab, attackInfo.hitPosition, Quaternion.FromToRotation(Vector3.up, attackInfo.hitNormal));
            }

            // Take damage.
            if (null != damageReceiver) {
                // Damage is forwarded only when a hit carries an AttackInfo and a receiver is
                // assigned.
                damageReceiver.OnHit(attackInfo);
            }
		}
	}
}
