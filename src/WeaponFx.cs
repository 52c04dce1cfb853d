/*
 * Plays the particle effect on start, then a coroutine destroys its own GameObject three seconds
 * later.
 */
using System;
using System.Collections;
using UnityEngine;

public class WeaponFx : MonoBehaviour
{
	public ParticleSystem particleFx;

	private void Start()
	{
		this.particleFx.Play();
		base.StartCoroutine("SelfDestroy");
	}

	private IEnumerator SelfDestroy()
	{
		yield return new WaitForSeconds(3f);
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}
}
