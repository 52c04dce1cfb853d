/*
 * Base component that brackets a level animation: Start calls PlayerController's
 * EnterLevelAnimation and OnDestroy calls LeaveLevelAnimation, each only when the instance exists.
 */
using UnityEngine;

public class LevelAnimation : MonoBehaviour
{
    [SerializeField]
    public string level_animation_key;

    protected virtual void Start()
    {
        if( null != PlayerController.Instance )
            PlayerController.Instance.EnterLevelAnimation();
    }

    protected virtual void OnDestroy()
    {
        if( null != PlayerController.Instance )
            PlayerController.Instance.LeaveLevelAnimation();
    }
}
