/*
 * Grows and spins a visual effect over lifeTime, fades its distortion, and destroys it once
 * lifeTime has passed.
 */
using UnityEngine;

public class TailingCyclone : MonoBehaviour
{
	public float lifeTime;

	public float rotationSpeed;

	private float timeAccum;

	private void Start()
	{
	}

	private void Update()
	{
		timeAccum += Time.deltaTime;
		if (timeAccum > lifeTime)
		{
			Object.Destroy(base.gameObject);
		}
		// Scale grows from 0 to 2 over lifeTime; e.g. halfway through it is 1.
		float num = Mathf.Clamp01(timeAccum / lifeTime) * 2f;
		base.transform.localScale = new Vector3(num, num, num);
		base.transform.localEulerAngles += new Vector3(0f, 0f, rotationSpeed);
		if (base.renderer != null && base.renderer.material != null)
		{
			// _BumpAmt stays at 10 for the first tenth of the life, then falls linearly to 1 at
			// the end.
			base.renderer.material.SetFloat("_BumpAmt", Mathf.Clamp01(1.1f - timeAccum / lifeTime) * 10f);
		}
	}
}
