/*
 * NGUI tweener that moves, rotates and scales an object from its Awake-time transform toward the
 * transform to, forward or in reverse, and fires callInPlaying once partway through.
 */
using UnityEngine;

public class UITabSelectAnimation : UITweener 
{
    public enum Direction
    {
        Reverse     = -1,
        Forward     = 1,
    }
	
	public Transform to;
    public Callback callInPlaying;
    public float timeCallEventInPlaying = 0.7f;

	[HideInInspector]
	public Vector3 fromPos;
	[HideInInspector]
	public Vector3 fromScale;
    [HideInInspector]
    public Quaternion fromRotation;

    private Direction mDirection;

    void Awake()
    {
        mDirection = Direction.Forward;
        fromPos = transform.localPosition;
        fromScale = transform.localScale;
        fromRotation = transform.localRotation;
    }
	
	protected override void OnUpdate (float factor, bool isFinished)
    {
		if(to != null)
        {
            float targetF = 0f;
            switch(mDirection)
            {
                case Direction.Forward :
		            targetF = factor;
                    break;
                case Direction.Reverse :
                    targetF = 1f - factor;
                    break;
            }
           
			// Position adds to's local position as an offset to fromPos, while rotation and scale
			// blend from the start values to to's values.
			transform.localPosition = fromPos + to.localPosition * targetF;
			transform.localRotation = Quaternion.Lerp(fromRotation , to.localRotation , targetF);
            transform.localScale = fromScale * (1 - targetF) + to.localScale  * targetF;

            // Fires once when targetF reaches 0.7 by default; in Reverse, targetF starts at 1, so
            // it fires on the first update.
            if (callInPlaying != null && targetF >= timeCallEventInPlaying)
            {
                callInPlaying();
                callInPlaying = null;
            }
		}
	}

    public static UITabSelectAnimation Begin(GameObject go, float duration, Direction direction)
    {
        UITabSelectAnimation comp = UITweener.Begin<UITabSelectAnimation>(go, duration);
        comp.mDirection = direction;

        // A zero or negative duration jumps straight to the end state and disables the tweener.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
