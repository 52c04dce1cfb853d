/*
 * Holds shared string and integer constants; among the integer codes each Ground variant is 1 and
 * each Fly variant 2, with -1 as the invalid value.
 */
using UnityEngine;

public class AIHelper
{
    /// <summary>
    /// Being const, these values are copied into each place that uses them, so a change needs those
    /// callers rebuilt.
    /// </summary>
    public const string m_Invalid="Invalid";
    public const string m_Alive="Alive";
    public const string m_Idle = "Idle";
    public const string m_Walk = "WalkFront";
    public const string m_WalkLeft = "WalkLeft";
    public const string m_WalkRight = "WalkRight";
    public const string m_Run = "RunFront";
    public const string m_BeginFire = "BeginFire";
    public const string m_FireDir = "FireDir";
    public const string m_EndAttack = "EndAttack";
    public const string m_EndAttackDir = "EndAttackDir";
    public const string m_BeginReload = "BeginReload";
    public const string m_LiftOff = "LiftOff";
    public const string m_DropDown = "DropDown";
    public const string m_Collided = "Collided";
    public const string m_FlyMoving = "FlyMoving";
    public const string m_StayInAir = "StayInAir";
    public const string m_Provoke = "Provoke";
    /// <summary>
    /// Values do not always follow member names, as here and for m_SGrenade and m_EGrenade, so
    /// search by value as well as by name.
    /// </summary>
    public const string m_SquatPant = "OnSquatPantStart";
    public const string m_OnFlyBlast = "OnFlyBlast";
    public const string m_FlyToGround = "FlyToGround";
    public const string m_OnMissileLock = "OnMissileLock";
    public const string m_FireMissile = "FireMissile";
    public const string m_EndFireMissile = "EndFireMissile";
    public const string m_LaserStar = "LaserStar";
    public const string m_LaserATK = "LaserATK";
    public const string m_LaserEnd = "LaserEnd";
    public const string m_Dead = "Dead";
    public const string m_CallingSpider = "CallingSpider";
    public const string m_SGrenade = "S_Grenade";
    public const string m_Grenading = "Grenading";
    public const string m_EGrenade = "E_Grenade";
    public const string m_CallingHelp = "CallingHelp";
    public const string m_BOOMATTACK = "BoomAttack";
    
    /// <summary>
    /// Lies outside the 1 and 2 used by every code pair below, so it cannot be mistaken for a
    /// Ground or Fly value.
    /// </summary>
    public const int m_InvalidInteger = -1;
    
    /// <summary>
    /// The same 1 and 2 repeat across every pair below, so a code alone does not tell which group
    /// it belongs to.
    /// </summary>
    public const int m_IdleGround = 1;
    public const int m_IdleFly = 2;
    
    public const int m_BeginFireGround = 1;
    public const int m_BeginFireFly = 2;
    
    public const int m_EndAttackGround = 1;
    public const int m_EndAttackFly = 2;
    
    public const int m_BeginReloadGround = 1;
    public const int m_BeginReloadFly = 2;
    
    public const int m_OnMissileLockGround = 1;
    public const int m_OnMissileLockFly = 2;
    
}
