/*
 * Spawns a surface-specific hit effect for a bullet impact as a child of this object, chosen by
 * the tag string set before Start runs, then removes the whole object after a fixed delay.
 */
using System;
using UnityEngine;

public class BulletHitEffect : MonoBehaviour
{
	public GameObject prefabSandbag;

	public GameObject prefabCement;

	public GameObject prefabMetal;

	public GameObject prefabWood;

	public GameObject prefabRedBrick;

	/// <summary>
	/// Compared against exact literal tags in Start; it must be assigned before Start runs, since
	/// Start reads it once.
	/// </summary>
	[HideInInspector]
	public string tagHitTarget;

	/// <summary>
	/// Seconds before the host object and the attached effect child are destroyed.
	/// </summary>
	private static float DestroyEffectsDelay = 1f;

	private void Start()
	{
		GameObject effect = null;
		if (this.tagHitTarget == "Sandbag")
		{
			effect = (UnityEngine.Object.Instantiate(this.prefabSandbag) as GameObject);
		}
		else if (this.tagHitTarget == "Cement")
		{
			effect = (UnityEngine.Object.Instantiate(this.prefabCement) as GameObject);
		}
		else if (this.tagHitTarget == "Metal")
		{
			effect = (UnityEngine.Object.Instantiate(this.prefabMetal) as GameObject);
		}
		else if (this.tagHitTarget == "Wood")
		{
			effect = (UnityEngine.Object.Instantiate(this.prefabWood) as GameObject);
		}
		else if (this.tagHitTarget == "RedBrick")
		{
			effect = (UnityEngine.Object.Instantiate(this.prefabRedBrick) as GameObject);
		}
		// An unmatched tag leaves effect null, so nothing is spawned, but the object is still
		// destroyed below.
		if (effect != null)
		{
			Transform effectTransform = effect.transform;
			// Parenting with identity local values places the effect exactly at this object's
			// position and orientation, and ties its lifetime to this object.
			effectTransform.parent = base.gameObject.transform;
			effectTransform.localPosition = Vector3.zero;
			effectTransform.localRotation = Quaternion.identity;
			effectTransform.localScale = Vector3.one;
		}
		UnityEngine.Object.Destroy(base.gameObject, BulletHitEffect.DestroyEffectsDelay);
	}
}
