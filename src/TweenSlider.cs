/*
 * Animates a UISlider's value from its current position to a target through the UITweener cycle.
 * If there is no UISlider, reads return 0 and writes are ignored.
 */
using System;
using UnityEngine;

/// <summary>
/// 动画slider效果
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween Slider")]
public class TweenSlider : UITweener
{
    [Range(0f, 0f)]
    public float from;

    [Range(0f, 1f)]
    public float to = 1f;

    private Transform mTrans;
    private UISlider mSlider;
       
    public float Slider
    {
        get
        {
            if (this.mSlider != null)
            {
                return this.mSlider.value;
            }

            return 0f;
        }
        set
        {
            if (this.mSlider != null)
            {
                this.mSlider.value = value;
            }
        }
    }

    void Awake()
    {
        // Cached once here. The Slider property depends on this lookup for every read and write.
        this.mSlider = this.GetComponent<UISlider>();
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        this.Slider = Mathf.Lerp(from, to, factor);
    }

    public static TweenSlider Begin(GameObject go, float duration, float slider)
    {
        TweenSlider comp = UITweener.Begin<TweenSlider>(go, duration);

        // Starts from wherever the slider currently sits, not from the inspector value.
        comp.from = comp.Slider;
        comp.to = slider;

        // A zero or negative duration jumps straight to the end value and disables the tween.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }

        return comp;
    }
}
