/*
 * Runs a two-phase level intro. Start enables the animation object, and a coroutine shows the
 * opening effect, waits 2.5 seconds and enables the Animator. ShowEffect and ShowOpening are
 * public entry points called from outside this class. ShowOpening stops the Animator and plays six
 * position tweens in strict sequence, each enabled by the previous one's onFinished callback, then
 * hides both effects, reports level_animation_key and removes this component.
 */
using UnityEngine;
using System.Collections;

public class LevelAnimation_2105 : LevelAnimation
{
    public GameObject m_animationGameObject;

    public Animator m_Animator;

    public GameObject m_2015OpeningEffect;
    public GameObject m_2015Effect;
    public TweenPosition m_2015TweenPosition01;
    public TweenPosition m_2015TweenPosition02;
    public TweenPosition m_2015TweenPosition03;
    public TweenPosition m_2015TweenPosition04;
    public TweenPosition m_2015TweenPosition05;
    public TweenPosition m_2015TweenPosition06;

    protected override void Start()
    {
        base.Start();
        m_animationGameObject.SetActive(true);
        StartCoroutine(m_WaitForSecond());
    }
    /// <summary>
    /// If this component is destroyed or its GameObject is deactivated before the 2.5 second wait
    /// ends, the coroutine stops and the Animator stays disabled.
    /// </summary>
    private IEnumerator m_WaitForSecond()
    {
        m_2015OpeningEffect.SetActive(true);
        yield return new WaitForSeconds(2.5f);
        m_Animator.enabled = true;
    }
    public void ShowEffect()
    {
        m_2015Effect.SetActive(true);
    }

    public void ShowOpening()
    {
        m_Animator.enabled = false;

        m_2015TweenPosition01.enabled = true;

        // Each callback is registered only after the previous tween has finished, so tween N + 1
        // never starts before tween N ends.
        EventDelegate.Callback tween1_Callback = () =>
        {
            m_2015TweenPosition02.enabled = true;
            EventDelegate.Callback tween2_Callback = () =>
            {
                m_2015TweenPosition03.enabled = true;
                EventDelegate.Callback tween3_Callback = () =>
                {
                    m_2015TweenPosition04.enabled = true;
                    EventDelegate.Callback tween4_Callback = () =>
                    {
                        m_2015TweenPosition05.enabled = true;
                        EventDelegate.Callback tween5_Callback = () =>
                        {
                            m_2015TweenPosition06.enabled = true;
                            EventDelegate.Callback tween6_Callback = () =>
                            {
                                m_2015Effect.SetActive(false);
                                m_2015OpeningEffect.SetActive(false);
                                if (LevelManager.Inst != null)
                                {
                                    LevelManager.Inst.OnLevelAnimationFinish(level_animation_key);
                                }
                                // Removes only this component, not the GameObject, and still
                                // triggers the base OnDestroy and its LeaveLevelAnimation call.
                                Destroy(this);
                            };
                            EventDelegate.Add(m_2015TweenPosition06.onFinished, tween6_Callback);
                        };
                        EventDelegate.Add(m_2015TweenPosition05.onFinished, tween5_Callback);
                    };
                    EventDelegate.Add(m_2015TweenPosition04.onFinished, tween4_Callback);
                };
                EventDelegate.Add(m_2015TweenPosition03.onFinished, tween3_Callback);
            };
            EventDelegate.Add(m_2015TweenPosition02.onFinished, tween2_Callback);
        };
        EventDelegate.Add(m_2015TweenPosition01.onFinished, tween1_Callback);

    }
}
