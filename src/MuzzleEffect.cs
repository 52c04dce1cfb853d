/*
 * Particle effect that also adds up the time it has been alive in survive.
 */
using UnityEngine;

public class MuzzleEffect : ParticleEffect
{
	private float survive;

	public float life = 3f;

	public float speed = 200f;

	protected override void Update()
	{
		base.Update();
		survive += Time.deltaTime;
	}
}
