/*
 * Drives a sine-wave shake of a transform's local scale, rotation or position through the
 * UITweener update cycle. The static Begin helpers set up the tween. The shared private Begin sets
 * the target offset and the number of oscillations, and the mode-specific helpers then record the
 * rest value in `from` and pick the mode. Each OnUpdate blends `from` and `to` by a sine of the
 * progress. When the tween finishes, the transform is put back to `from`. PlayShake replays the
 * shake using the settings stored on the component.
 */
using UnityEngine;

/// <summary>
/// 动画抖动效果
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween Shake")]
public class TweenShake : UITweener
{
    public ShakeMode shakeMode;

    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    public float shakeDuration = 3f;
    public float shakeFrequency = 2f;

    /// <summary>
    /// Number of full sine cycles over the whole tween, set to frequency × duration in Begin.
    /// </summary>
    private float mTotalTimes = 1f;
    private Transform mTrans;
    /// <summary>
    /// True while a shake is running and false after the finishing update. While it is true, a
    /// restart keeps the earlier rest value instead of capturing a mid-shake pose.
    /// </summary>
    private bool isTweenning;

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }

            return mTrans;
        }
    }

    public Vector3 scale
    {
        get
        {
            return cachedTransform.localScale;
        }
        set
        {
            cachedTransform.localScale = value;
        }
    }

    public Vector3 pos
    {
        get
        {
            return cachedTransform.localPosition;
        }
        set
        {
            cachedTransform.localPosition = value;
        }
    }

    public Vector3 rot
    {
        get
        {
            return cachedTransform.localEulerAngles;
        }
        set
        {
            cachedTransform.localEulerAngles = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // _s swings between -1 and 1, so the value overshoots past `from` on the negative half.
        // For example, with from (1,1,1) and to (1.2,1.2,1.2), scale ranges from 0.8 to 1.2. With
        // duration 3 and frequency 2 there are 6 cycles, so _s first reaches 1 at factor 1/24.
        float _s = Mathf.Sin(2f * Mathf.PI * factor * this.mTotalTimes);

        switch (shakeMode)
        {
            case ShakeMode.Scale:
                cachedTransform.localScale = (from) * (1f - _s) + (to) * _s;

                // Snapping back to `from` here means the shake never leaves the transform offset,
                // whatever phase the last frame landed on.
                if (isFinished)
                {
                    cachedTransform.localScale = from;
                }
                break;
            case ShakeMode.Rotation:
                cachedTransform.localEulerAngles = (from) * (1f - _s) + (to) * _s;

                if (isFinished)
                {
                    cachedTransform.localEulerAngles = from;
                }
                break;
            case ShakeMode.position:
                cachedTransform.localPosition = (from) * (1f - _s) + (to) * _s;

                if (isFinished)
                {
                    cachedTransform.localPosition = from;
                }
                break;
        }

        isTweenning = !isFinished;
    }

    public void PlayShake()
    {
        // Restarts the shake from the inspector fields shakeMode, shakeDuration, shakeFrequency
        // and to.
        TweenShake.Begin(this.gameObject);
    }

    /// <summary>
    /// Shared setup for every mode. The callers assign `from` and `shakeMode` only after this
    /// returns.
    /// </summary>
    static TweenShake Begin(GameObject go, float duration, float frequency, Vector3 shake)
    {
        TweenShake comp = UITweener.Begin<TweenShake>(go, duration);

        comp.to = shake;
        // Converting frequency (cycles per second) into a total count lets OnUpdate work from the
        // normalized factor alone.
        comp.mTotalTimes = frequency * duration;
        comp.duration = duration;

        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }

        return comp;
    }

    public static TweenShake Begin(GameObject go)
    {
        // Returns null if the object has no TweenShake, because the settings are read from the
        // existing component.
        TweenShake tweenShake = go.GetComponent<TweenShake>();
        if (tweenShake != null)
        {
            return Begin(go, tweenShake.shakeMode, tweenShake.shakeDuration
                , tweenShake.shakeFrequency, tweenShake.to);
        }

        return null;
    }

    public static TweenShake Begin(GameObject go, ShakeMode mode, float duration
        , float frequency, Vector3 shake)
    {
        switch (mode)
        {
            case ShakeMode.Scale:
                return BeginScale(go, duration, frequency, shake);
            case ShakeMode.Rotation:
                return BeginRotation(go, duration, frequency, shake);
            case ShakeMode.position:
                return BeginPosition(go, duration, frequency, shake);
            default:
                // Any value outside the three known modes gets no tween.
                return null;
        }
    }

    public static TweenShake BeginScale(GameObject go, float duration, float frequency, Vector3 shake)
    {
        TweenShake tweenShake = Begin(go, duration, frequency, shake);

        // Captures the current scale as the rest value only when no shake is in progress.
        if (!tweenShake.isTweenning)
        {
            tweenShake.from = tweenShake.scale;
        }

        tweenShake.shakeMode = ShakeMode.Scale;

        return tweenShake;
    }

    public static TweenShake BeginRotation(GameObject go, float duration, float frequency, Vector3 shake)
    {
        TweenShake tweenShake = Begin(go, duration, frequency, shake);

        if (!tweenShake.isTweenning)
        {
            tweenShake.from = tweenShake.rot;
        }

        tweenShake.shakeMode = ShakeMode.Rotation;

        return tweenShake;
    }

    public static TweenShake BeginPosition(GameObject go, float duration, float frequency, Vector3 shake)
    {
        TweenShake tweenShake = Begin(go, duration, frequency, shake);

        if (!tweenShake.isTweenning)
        {
            tweenShake.from = tweenShake.pos;
        }
        
        tweenShake.shakeMode = ShakeMode.position;

        return tweenShake;
    }

    public enum ShakeMode
    {
        Scale,
        Rotation,
        position,
    }
}
