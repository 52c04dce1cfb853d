/*
 * Per-point settings held on a scene object for other code to read: a hide side, a shooting stance
 * and a sideways walking direction. The defaults are crouch, crouch and right-to-left, and the
 * class has no behavior of its own.
 */
using UnityEngine;

public class EnemyPathPoint : MonoBehaviour
{

    //掩体可以躲藏，可以射击的方向
    [HideInInspector]
    public enum HideType
    {
        Left,
        Right,
        Crouch,
    }
    [HideInInspector]
    public enum ShootType
    {
        Stand,
        Crouch,
        Top,
    }

    [HideInInspector]
    public enum SideWalkDir
    {
        RightToLeft,
        LeftToRight,
    }
    public SideWalkDir eSideWalkDir = SideWalkDir.RightToLeft;
    public HideType eHideType = HideType.Crouch;
    public ShootType eShootType = ShootType.Crouch;
}
