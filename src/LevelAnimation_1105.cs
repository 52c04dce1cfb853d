/*
 * Runs a level intro: after the base Start, it enables a position tween and shakes the player
 * camera. When that tween finishes, it reports level_animation_key to LevelManager and destroys
 * its GameObject, which runs the base OnDestroy. Boss music starts 0.7 seconds after a second
 * tween finishes.
 */
using UnityEngine;

public class LevelAnimation_1105 : LevelAnimation
{
    public TweenPosition m_TweenPosition;
	
	public TweenPosition m_MusicStart;

    public AudioSource m_BossMusic;

    protected override void Start()
    {
        base.Start();

        m_TweenPosition.enabled = true;

        PlayerController.Instance.playerCamera.StartShakeCamera(2);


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
		
		
		
        EventDelegate.Callback m_MusicStar = () =>
        {
            m_BossMusic.PlayDelayed(0.70f);
        };
        EventDelegate.Add(m_MusicStart.onFinished, m_MusicStar);
    }
}
