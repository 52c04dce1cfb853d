/*
 * Runs a level-specific boss intro chosen by m_LevelId. For level 1105 it shakes the camera and,
 * when m_TweenPosition finishes, enables the AIControllerThor on m_AI and disables itself. For
 * level 2105 it shows the opening effect and enables m_Animator after 2.5 seconds. ShowOpening
 * then stops the animator and plays six tweens one after another, each started from the previous
 * tween's onFinished callback. The boss appears with the last tween, and both effects are hidden
 * when that tween ends. Any other id does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIControllerOpening : MonoBehaviour
{
    public int m_LevelId;
    public GameObject m_ActionObject;
    public TweenPosition m_TweenPosition;
    public GameObject m_AI;
    public Animator m_Animator;

    public GameObject m_2015OpeningEffect;
    public GameObject m_2015Effect;
    public GameObject m_2015Boss;

    public TweenPosition m_2015TweenPosition01;
    public TweenPosition m_2015TweenPosition02;
    public TweenPosition m_2015TweenPosition03;
    public TweenPosition m_2015TweenPosition04;
    public TweenPosition m_2015TweenPosition05;
    public TweenPosition m_2015TweenPosition06;

    void Start()
    {
        if (m_LevelId == 1105)
        {
            PlayerController.Instance.playerCamera.StartShakeCamera(2);
            // Runs once the entrance tween finishes, so the boss's AI script stays disabled until
            // then.
            EventDelegate.Callback callback = delegate ()
            {
                var script = m_AI.GetComponent<AIControllerThor>();
                script.enabled = true;

                this.enabled = false;
            };

            EventDelegate.Add(m_TweenPosition.onFinished, callback);
        }
        else if (m_LevelId == 2105)
        {
            StartCoroutine(m_WaitForSecond());
        }
    }

    IEnumerator m_WaitForSecond()
    {
        m_2015OpeningEffect.SetActive(true);
        yield return new WaitForSeconds(2.5f);
        m_Animator.enabled = true;
    }

    /// <summary>
    /// Each callback is registered only when the previous one runs, so tween n+1 starts after tween
    /// n ends. The animator is disabled before the first tween starts.
    /// </summary>
    public void ShowOpening()
    {
        m_Animator.enabled = false;

        m_2015TweenPosition01.enabled = true;
        EventDelegate.Callback callback01 = delegate ()
        {
            m_2015TweenPosition02.enabled = true;
            EventDelegate.Callback callback02 = delegate ()
            {
                m_2015TweenPosition03.enabled = true;
                EventDelegate.Callback callback03 = delegate ()
                {
                    m_2015TweenPosition04.enabled = true;
                    EventDelegate.Callback callback04 = delegate ()
                    {
                        m_2015TweenPosition05.enabled = true;
                        EventDelegate.Callback callback05 = delegate ()
                        {
                            m_2015TweenPosition06.enabled = true;
                            // The boss appears as the sixth tween starts, and the effects are
                            // hidden when it finishes.
                            m_2015Boss.SetActive(true);
                            EventDelegate.Callback callback06 = delegate ()
                            {
                                m_2015Effect.SetActive(false);
                                m_2015OpeningEffect.SetActive(false);
                            };
                            EventDelegate.Add(m_2015TweenPosition06.onFinished, callback06);
                        };
                        EventDelegate.Add(m_2015TweenPosition05.onFinished, callback05);
                    };
                    EventDelegate.Add(m_2015TweenPosition04.onFinished, callback04);
                };
                EventDelegate.Add(m_2015TweenPosition03.onFinished, callback03);
            };
            EventDelegate.Add(m_2015TweenPosition02.onFinished, callback02);
        };
        EventDelegate.Add(m_2015TweenPosition01.onFinished, callback01);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
