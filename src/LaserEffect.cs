/*
 * Sweeps a single LineRenderer laser around a target. Every posChangeTimeInterval it picks a new
 * aim point, jittered at random until the last interval of fScanTime, when it locks onto the
 * target, and it slerps the beam direction toward that point. Each frame it raycasts along the
 * beam, sizes the line to the hit distance (1000 on a miss) and places laserDot at the hit. A
 * coroutine slowly drifts the scroll rate and minimum width so the beam flickers.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("Scripts/WeaponSystem/LaserEffect")]
public class LaserEffect : MonoBehaviour
{
    public Transform bindingObject;

    public float fMinWidth = 0.2f;
    public float fMaxWidth = 0.5f;

    public float fScrollSpeed = 0.2f;
    public float fPulseSpeed = 1.5f;
    public float fNoiseSize = 1.0f;

	public GameObject laserDot;
	public float posChangeTimeInterval = 1.0f; 

	public bool needToFixLaserDirToObject;

	float mAccTime;
	float mTotalAccTime;
	[HideInInspector]
	public float fScanTime;
	Transform mTrans;
	RaycastHit mHitInfo;
	LineRenderer mLineRenderer;
	Vector3 mCurLaserDir;
	Vector3 mTargetDir;
	
	GameObject target = null;
	Vector3 mLaserTargetPos;
	private bool nextShowLaser = false;

	void Awake()
	{
	    mTrans = transform;
	    mHitInfo = new RaycastHit();
	    mLineRenderer = GetComponent<LineRenderer>();
		
	    nextShowLaser = false;
	}
	void Start()
	{
		StartCoroutine(RangeData());
	}

	private float fAniDir = 1f;
	/// <summary>
	/// Runs for the object's whole life: each pass, fAniDir eases 10% toward a random 0.5–1.5 and
	/// fMinWidth eases 20% toward a random 0.1–1.0, with pauses of 0 to 2 seconds between.
	/// </summary>
	IEnumerator RangeData()
	{
		while(true)
		{
			fAniDir = fAniDir * 0.9f + UnityEngine.Random.Range(0.5f, 1.5f) * 0.1f;		
			
			yield return null;
			
			fMinWidth = fMinWidth * 0.8f + UnityEngine.Random.Range(0.1f, 1.0f) * 0.2f;		
			
			yield return new WaitForSeconds(1.0f + UnityEngine.Random.value * 2.0f - 1.0f);
		}
	}
	
	void OnEnable()
	{
		mAccTime= 0f;
		mTotalAccTime = 0f;
		// The beam starts aimed at the real target, and a jittered point then becomes the first
		// goal.
		ResetTargetPos();
		mCurLaserDir = (mLaserTargetPos - mTrans.position).normalized;
		RandomTargetPos();
		mTargetDir = (mLaserTargetPos - mTrans.position).normalized;
		
		// The renderer is switched on in the next Update, after its end point has been set.
		nextShowLaser = true;
	}

	void OnDisable()
	{
		mLineRenderer.enabled = false;
	}

	public GameObject CurTarget
	{
		set {target = value;}
	}
	
	void Update()
	{

		if (mLineRenderer == null || bindingObject == null) return;
		
		mLineRenderer.material.mainTextureOffset += new Vector2(Time.deltaTime* fAniDir * fScrollSpeed, 0f);
        mLineRenderer.material.SetTextureOffset("_NoiseTex", new Vector2(-Time.time* fAniDir * fScrollSpeed, 0f));

        float fLerp = Mathf.PingPong(Time.time * fPulseSpeed, 1.0f);
        // The width pulses between fMinWidth × fMaxWidth and fMaxWidth; with 0.2 and 0.5 that is
        // 0.1 to 0.5.
        fLerp = Mathf.Max(fMinWidth, fLerp) * fMaxWidth;
        mLineRenderer.SetWidth(fLerp, fLerp);

	    float fDistance = 0f;

		mTotalAccTime += Time.deltaTime;
		mAccTime += Time.deltaTime;

		if(mAccTime >posChangeTimeInterval)
		{
			// Within the last interval of the scan the beam aims at the real target; before that,
			// each choice adds a random unit offset to the previous point.
			if(mTotalAccTime > fScanTime - posChangeTimeInterval)
			{
				ResetTargetPos();
			}else
			{
				RandomTargetPos();
			}
			mTargetDir = (mLaserTargetPos - mTrans.position).normalized;
			mAccTime = 0f;
		}
		if(!needToFixLaserDirToObject)
		{
			// The slerp factor rises from 0 toward 1 over each interval, pulling the beam ever
			// harder toward mTargetDir.
			mCurLaserDir = Vector3.Slerp(mCurLaserDir, mTargetDir, mAccTime/posChangeTimeInterval);
		}else
		{
			// In fixed mode the beam points straight along bindingObject's forward axis, ignoring
			// both the target and the jitter.
			mLaserTargetPos = bindingObject.position + bindingObject.forward* 1000f;
			mTargetDir = (mLaserTargetPos - mTrans.position).normalized;
			mCurLaserDir = mTargetDir;
		}
		mTrans.forward = mCurLaserDir.normalized;
		
		if (Physics.Raycast(mTrans.position, mCurLaserDir, out mHitInfo))
		{
			if(laserDot)
			{
				laserDot.renderer.enabled = true;
				// The dot sits 1% of the way back toward the emitter, which lifts it just off the
				// hit surface.
				laserDot.transform.position = mHitInfo.point + (mTrans.position - mHitInfo.point)* 0.01F;
				laserDot.transform.rotation = Quaternion.LookRotation(mHitInfo.normal, Vector3.up);
				// After the dot is turned to face the surface normal, its pitch is forced to 90
				// degrees.
				laserDot.transform.eulerAngles = new Vector3(90F, laserDot.transform.eulerAngles.y, laserDot.transform.eulerAngles.z);
			}
		    fDistance = mHitInfo.distance;
		}else
		{
			if(laserDot)
			{
				laserDot.renderer.enabled = false;
			}
			fDistance = 1000F;
		}
		
		mLineRenderer.SetPosition(1, fDistance * mTrans.InverseTransformDirection(mCurLaserDir));
		
		mLineRenderer.material.mainTextureScale = new Vector2(fDistance * 0.1f, 1f);
		mLineRenderer.material.SetTextureScale("_NoiseTex", new Vector2(0.1f*fDistance*fNoiseSize, fNoiseSize));
		if(nextShowLaser)
		{
			nextShowLaser = false;
			mLineRenderer.enabled = true;
		}
	}
	void ResetTargetPos()
	{
		// With no target, the aim point is 1000 units ahead of bindingObject; a player is aimed at
		// its enemyAimTarget, and anything else one unit above its position.
		if(target == null)
		{
			mLaserTargetPos =  bindingObject.position + bindingObject.forward * 1000f;
		}else
		{
			PlayerController _player = target.GetComponent<PlayerController>();
			if(_player != null)
			{
				mLaserTargetPos = _player.enemyAimTarget.position;
			}else
			{
				mLaserTargetPos = target.transform.position + Vector3.up;
			}
		}
	}
	void RandomTargetPos()
	{
		Vector3 offset = UnityEngine.Random.onUnitSphere;
		// Offsets accumulate, so repeated calls walk the aim point away from the target in unit
		// steps.
		mLaserTargetPos += offset;
	}
	
}
