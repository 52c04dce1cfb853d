/*
 * Runs a level intro from Start: the first position tween and a rotation tween start together, and
 * the second position tween starts when the first finishes. When the second one ends, the Animator
 * is disabled, level_animation_key is reported and this component is removed.
 */
using UnityEngine;

public class LevelAnimation_3105 : LevelAnimation
{
    public Animator m_Animator;

    public TweenPosition m_3105TweenPosition01;
    public TweenPosition m_3105TweenPosition02;
    public TweenRotation m_3105TweenRotation01;

    protected override void Start()
    {
        base.Start();

        m_3105TweenPosition01.enabled = true;
        m_3105TweenRotation01.enabled = true;

        EventDelegate.Callback tween1_Callback = () =>
        {
            m_3105TweenPosition02.enabled = true;
            EventDelegate.Callback tween2_Callback = () =>
            {
                if (LevelManager.Inst != null)
                {
                    // The Animator is disabled only when LevelManager.Inst exists, and
                    // Destroy(this) below removes the component but not its GameObject.
                    m_Animator.enabled = false;
                    LevelManager.Inst.OnLevelAnimationFinish(level_animation_key);
                    
                }
                Destroy(this);
            };
            EventDelegate.Add(m_3105TweenPosition02.onFinished, tween2_Callback);
        };
        EventDelegate.Add(m_3105TweenPosition01.onFinished, tween1_Callback);
    }
}
