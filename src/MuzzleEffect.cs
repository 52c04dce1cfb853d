using UnityEngine;

public class MuzzleEffect : ParticleEffect
{
	private float survive;

	public float life = 3f;

	public float speed = 200f;

	private void Update()
	{
		// Counts scaled seconds since creation.
		survive += Time.deltaTime;
	}
}
