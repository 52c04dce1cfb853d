/*
 * Runs a level intro from Start: it enables a position tween and shakes the player camera, then on
 * the tween's finish reports level_animation_key to LevelManager and destroys the whole
 * GameObject, which runs the base OnDestroy.
 */
using UnityEngine;

public class LevelAnimation_5105 : LevelAnimation
{
    public TweenPosition m_TweenPosition;

    protected override void Start()
    {
        base.Start();

        m_TweenPosition.enabled = true;

        PlayerController.Instance.playerCamera.StartShakeCamera(-1, 0.8f, 1f, 5.0f);

        EventDelegate.Callback callback = () =>
        {
            if (LevelManager.Inst != null)
            {
                LevelManager.Inst.OnLevelAnimationFinish(level_animation_key);
            }
            m_TweenPosition.enabled = false;
            Destroy(gameObject);
        };
        EventDelegate.Add(m_TweenPosition.onFinished, callback);
    }
}
