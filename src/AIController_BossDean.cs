/*
 * Adds nothing to AIController yet: OnDie only calls the base implementation.
 */
using UnityEngine;

/// <summary>
/// 小野人头目Dean的人形态AI
/// </summary>
public class AIController_BossDean : AIController
{
    public override void OnDie()
    {
        base.OnDie();
    }
}
