/*
 * Flies a monster projectile along a curved path to a fixed point and hurts the player when it
 * arrives. SetMissileInfo supplies the target and attacker attributes after spawning. Each Update
 * rebuilds a quadratic Bézier curve from the current position to the target. Start destroys the
 * object after remainTime whether or not it lands.
 */
using System;
using UnityEngine;

public class MonsterMissile : MonoBehaviour
{
	public float remainTime;

	public float speed;

	public float damageRange;

	private GameObject mMaster;

	private CharacterAttribute char_attr;

	private Vector3 mTargetPosition;

	private float t;

	public float damp = 3f;

	private void Start()
	{
		UnityEngine.Object.Destroy(base.gameObject, remainTime);
	}

	private void Update()
	{
		Vector3 vector = base.gameObject.transform.position;
		Vector3 vector2 = mTargetPosition;
		Vector3 p = (vector + vector2) / 2f;
		float num = Vector3.Angle(base.transform.up, vector2 - vector) - 90f;
		// Offsets the control point along Vector3.up, rotated about the missile's up axis, by 0.4
		// of half the remaining distance; this gives the path its bend.
		p += Quaternion.AngleAxis(num, base.transform.up) * Vector3.up * ((vector2 - vector) / 2f).magnitude * 0.4f;
		t += Time.deltaTime * 0.1f;
		base.transform.position = (1f - t) * (1f - t) * vector + 2f * (1f - t) * t * p + t * t * vector2;
		if (Vector3.Distance(base.transform.position, mTargetPosition) < 0.1f)
		{
			CalculateDamage();
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void CalculateDamage()
	{
		// Damage always goes to the player instance with an empty hit record, wherever the missile
		// ends up.
		AttackInfo attackInfo = AttackInfo.BuildAttackInfo_MonsterAttack(char_attr, default(RaycastHit));
		PlayerController.Instance.gameObject.SendMessage("OnDamage", attackInfo, SendMessageOptions.DontRequireReceiver);
		PlayerController.Instance.gameObject.SendMessage("OnHit", attackInfo, SendMessageOptions.DontRequireReceiver);
	}

	public void SetMissileInfo(GameObject master, Vector3 target, CharacterAttribute _char_attr)
	{
		mMaster = master;
		mTargetPosition = target;
		char_attr = _char_attr;
	}
}
