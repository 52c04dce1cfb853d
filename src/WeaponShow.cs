/*
 * Shows a weapon model by spring-moving it between two local positions and, optionally, spinning
 * it about the vertical axis. SetShowWeaponParam sets both ends and places the object at
 * tweenFrom. BeginShowWeapon activates it and alternates between moving out to tweenTo and back,
 * while FinishShowWeapon always sends it back. Update springs toward the current target until a
 * frame's step falls under a threshold. Reaching tweenFrom on the way back deactivates the object,
 * and OnDisable then resets it. Start hangs a loaded light prefab on the weapon.
 */
using UnityEngine;

public class WeaponShow : MonoBehaviour
{
    /// <summary>
    /// Records the last requested move: Invalid before any show or after a reset, Forward toward
    /// tweenTo, Inverse back to tweenFrom.
    /// </summary>
    private enum TweenDir
    {
        Invalid,
        Forward,
        Inverse
    }

    private float mAccDegree = 0f;
    [HideInInspector]
    public Vector3 tweenFrom = Vector3.zero;

    [HideInInspector]
    public Vector3 tweenTo = Vector3.zero;

    private Vector3 mCurTargetPos = Vector3.zero;
    [HideInInspector]
    public Callback OnTweenPosFinish;
    [HideInInspector]
    public bool autoRotate = false;
    [HideInInspector]
    public bool manualRotate = false;
    private bool mReachTargetPos;
    private Transform mTrans;
    private TweenDir mTweenDir = TweenDir.Invalid;

    public float rotSpeed = 12.0f;
    public float springSpeed = 10.0f;

    /// <summary>
    /// A single frame's spring step shorter than this counts as arriving.
    /// </summary>
    private float mThreshold = 0.0002f;
	
    void Awake()
    {
        mTrans = transform;
        ResetData();
    }

	void Start () {
        string fullPath = "Prefabs/Light/Light";
        string assetName = "Light";
        GameObject light = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[3], fullPath, assetName);
        if (light == null)
        {
            SingletonClass<LogDebugManager>.instance.LogListShowError(GameToolsOperator.GameStringOperator.getFormatStringValue("File is None<{0}>", "Prefabs/Light/Light")); 
            return;
        }
        light = GameObject.Instantiate(light) as GameObject;
        SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(fullPath, assetName, null, UnloadStyleMode.ForceFalse);
        
        // The weapon is taken to be the last child of this object's first child, so that first
        // child must have at least one child.
        int childCount = this.transform.GetChild(0).childCount;
        GameObject weaponObj = this.transform.GetChild(0).GetChild(childCount - 1).gameObject;
        light.transform.parent = weaponObj.transform;
        light.transform.localPosition = Vector3.zero;
        // Half a unit along this object's forward is divided by the weapon's x scale; with a
        // uniform weapon scale of 2 that is 0.25 local units.
        light.transform.localPosition += 0.5f * this.transform.forward * 1.0f / weaponObj.transform.localScale.x;
	}

    void OnDisable()
    {
        ResetData();
    }

    void Update()
    {
        TweenPos();
        HandleAutoRotate();
    }

    private void ResetData()
    {
        mReachTargetPos = false;
        // Since OnDisable also calls this, hiding the object always snaps it back to tweenFrom and
        // clears the direction.
        mTrans.localPosition = tweenFrom;
        mTweenDir = TweenDir.Invalid;
        mCurTargetPos = this.tweenTo;
    }

    private void TweenPos()
    {
       
        if (this.mReachTargetPos)
            return;
       
        Vector3 v1 = mTrans.localPosition;
       
        // SpringLerp moves a part of the remaining distance that depends on springSpeed and
        // deltaTime, so the steps shrink as the object nears the target.
        Vector3 offsetV = NGUIMath.SpringLerp(mTrans.localPosition, mCurTargetPos, this.springSpeed, Time.deltaTime);
        // A zero deltaTime gives a zero step, so the target counts as reached at once and the
        // object snaps to it.
        if (mThreshold >= Vector3.Distance(offsetV, v1))
        {
            mReachTargetPos = true;
            offsetV = mCurTargetPos;
            if (mTweenDir.Equals(TweenDir.Inverse))
            {
                // Ending a return trip this way triggers OnDisable and ResetData, so the next
                // BeginShowWeapon moves forward again.
                this.gameObject.SetActive(false);
            }
        }
        mTrans.localPosition = offsetV;
    }

    private void HandleAutoRotate()
    {
        if (!this.autoRotate)
            return;
        mAccDegree += Time.deltaTime * rotSpeed;
        // At rotSpeed 12 a full turn takes 30 seconds; the x tilt is kept and z is zeroed.
        if (mAccDegree > 360)
        {
            mAccDegree = 0f;
        }
        mTrans.localRotation = Quaternion.Euler(new Vector3(mTrans.localEulerAngles.x, mAccDegree, 0f));
    }

    public void SetShowWeaponParam(Vector3 from, Vector3 to, bool bAutoRotate, bool bManualRotate)
    {
        autoRotate = bAutoRotate;
        manualRotate = bManualRotate;
        tweenFrom = from;
        tweenTo = to;
        mCurTargetPos = this.tweenTo;
        // This uses mTrans, so it must come after Awake has run.
        mTrans.localPosition = from;
    }

    public void BeginShowWeapon()
    {
        this.gameObject.SetActive(true);
        // The first call moves to tweenTo, and a second call moves back and hides the object when
        // it arrives. After that reset, a third call goes forward again.
        if (mTweenDir.Equals(TweenDir.Forward))
        {
            mCurTargetPos = tweenFrom;
            mTweenDir = TweenDir.Inverse;
        }
        else
        {
            mCurTargetPos = tweenTo;
            mTweenDir = TweenDir.Forward;
        }
        mReachTargetPos = false;
    }

    public void FinishShowWeapon()
    {
        // This does not activate the object, so an inactive weapon gets no Update and does not
        // move.
        mCurTargetPos = this.tweenFrom;
        mTweenDir = TweenDir.Inverse;
        mReachTargetPos = false;
    }

}
