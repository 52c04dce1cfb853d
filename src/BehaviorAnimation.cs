/*
 * An AIBehavior whose event handler only passes events to the base class.
 */
using UnityEngine;

public class BehaviorAnimation : AIBehavior
{
    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);

    }
}
