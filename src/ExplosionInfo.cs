/*
 * Carries one explosion's attack, source object, center, range, physics power and weapon source to
 * damage receivers; the constructor does not set sourceStealth, which stays false unless a caller
 * changes it.
 */
using UnityEngine;

public class ExplosionInfo
{
	public ExplosionInfo(int attack, GameObject damageFrom, Vector3 center, float range, float physicsPower, int _bomb_source)
	{
		this.explosionAttack = attack;
		this.damageSource = damageFrom;
		this.explosionCenter = center;
		this.explosionRange = range;
		this.explosionPower = physicsPower;
		this.bomb_source = _bomb_source;
	}

	public GameObject damageSource;
	public int explosionAttack;
	public Vector3 explosionCenter;
	public float explosionRange;
	public float explosionPower;
	public bool sourceStealth = false;
	public int bomb_source;
}
