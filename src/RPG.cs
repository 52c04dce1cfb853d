/*
 * Moves a rocket forward in a slightly rising straight line and turns it into an explosion when it
 * hits something. Update moves it directly each frame. OnCollisionEnter starts the Explosion
 * coroutine, which notifies the main UI, spawns one Explosion carrying rocketAttack and
 * damageRange, and destroys the rocket. Start caps its life at LifeTime.
 */
using System;
using System.Collections;
using UnityEngine;

public class RPG : MonoBehaviour
{
	[HideInInspector]
	public int rocketAttack;

	[HideInInspector]
	public float damageRange;

	[HideInInspector]
	public float rocketSpeed;

	[HideInInspector]
	private GameObject launchMarkObj;

	private GameObject launchMarkPrefab;

	public Vector3 launchMarkOffset = new Vector3(0f, 0f, 0f);

	public float explosionDelay;

	public Explosion explosion;

	public float Damping = 3f;

	public float Speed = 80f;

	public float SpeedMax = 80f;

	public float SpeedMult = 1f;

	public float LifeTime = 5f;

	private bool exploded;

	private AudioSource beepingAS;

	private float t;

	private bool grounded;

	private void Start()
	{
		base.gameObject.SetActive(true);
		t = 0f;
		UnityEngine.Object.Destroy(base.gameObject, LifeTime);
	}

	private void Update()
	{
		// Uses unscaled time capped at 0.015 s, so time scaling does not slow the rocket and a
		// long frame moves it at most 0.015 × rocketSpeed.
		float num = (!(Time.unscaledDeltaTime <= 0.015f)) ? 0.015f : Time.unscaledDeltaTime;
		// The 0.03 upward term lifts the path each step; e.g. rocketSpeed 50 over a 0.015 s frame
		// adds 0.0225 units of height.
		Vector3 vector = (new Vector3(0f, 0.03f, 0f) + base.transform.forward) * rocketSpeed * num;
		base.transform.position += vector;
	}

	private void OnCollisionEnter(Collision collision)
	{
		UnityEditorDebugLog.PrintLog("i believe i can touch the sky");
		StartCoroutine("Explosion");
	}

	private IEnumerator Explosion()
	{
		if (beepingAS != null)
		{
			SoundManager.StopSFXObject(beepingAS.gameObject);
		}
		UIHelper.SendMsgToUI("UIMain", "OnBombingDone");
		// exploded keeps a second run of the coroutine from spawning another explosion.
		if (!exploded && explosion != null)
		{
			Explosion explosionObj = (Explosion)UnityEngine.Object.Instantiate(explosion, base.transform.position, Quaternion.identity);
			if (explosionObj != null)
			{
				if (explosionObj != null && rocketAttack > 0)
				{
					explosionObj.attack = rocketAttack;
					explosionObj.damageRange = damageRange;
				}
				explosionObj.bomb_from = -1;
			}
			exploded = true;
		}
		UnityEngine.Object.Destroy(base.gameObject);
		yield return null;
	}

	private void OnDestroy()
	{
		if ((bool)(UnityEngine.Object)launchMarkObj)
		{
			UnityEngine.Object.Destroy(launchMarkObj);
		}
		if ((bool)(UnityEngine.Object)launchMarkObj)
		{
			UnityEngine.Object.Destroy(launchMarkObj);
		}
		launchMarkPrefab = null;
	}
}
