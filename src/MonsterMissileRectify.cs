/*
 * Steers a monster projectile with physics toward the direction of its target, and damages an ally
 * or the player it collides with. SetMissileInfo stores the target and fixes the heading mForward
 * from the position at that moment. FixedUpdate turns the rotation toward that heading and drives
 * the rigidbody forward. Any collision ends the missile.
 */
using System;
using UnityEngine;

public class MonsterMissileRectify : MonoBehaviour
{
	public float remainTime;

	public float speed;

	public float damageRange;

	private GameObject mMaster;

	private CharacterAttribute char_attr;

	private Vector3 mTargetPosition;

	private Transform mTrans;

	private Vector3 mForward;

	public float damp = 3f;

	private void Awake()
	{
		// The transform is cached in Awake, which runs on instantiation, so SetMissileInfo can
		// read mTrans.position before Start.
		mTrans = base.transform;
	}

	private void Start()
	{
		UnityEngine.Object.Destroy(base.gameObject, remainTime);
	}

	private void FixedUpdate()
	{
		if (base.rigidbody != null)
		{
			Quaternion b = Quaternion.LookRotation(mForward);
			mTrans.rotation = Quaternion.Slerp(mTrans.rotation, b, Time.deltaTime * damp);
			base.rigidbody.velocity = mTrans.forward * speed * Time.fixedDeltaTime;
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		CalculateDamage(collision);
		// The missile is destroyed on every collision, including with objects that take no damage.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void CalculateDamage(Collision collision)
	{
		if (!(collision == null) && (collision.gameObject.tag.Equals(GameTags.Allies) || collision.gameObject.tag.Equals(GameTags.Player)))
		{
			RaycastHit hitInfo;
			// Casts a ray back at the struck collider, up to damageRange, to get a RaycastHit for
			// the attack record; if it misses within that range, no damage is sent.
			Vector3 direction = (collision.collider.transform.position - base.transform.position).normalized;
			if (collision.collider.Raycast(new Ray(base.transform.position, direction), out hitInfo, damageRange))
			{
				AttackInfo attackInfo = AttackInfo.BuildAttackInfo_MonsterAttack(char_attr, hitInfo);
				collision.collider.gameObject.SendMessage("OnDamage", attackInfo, SendMessageOptions.DontRequireReceiver);
				collision.collider.gameObject.SendMessage("OnHit", attackInfo, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void SetMissileInfo(GameObject master, Vector3 target, CharacterAttribute _char_attr)
	{
		mMaster = master;
		mTargetPosition = target;
		char_attr = _char_attr;
		mForward = (mTargetPosition - mTrans.position).normalized;
	}
}
