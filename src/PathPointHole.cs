/*
 * PathPointEvent pairs an event type with an untyped parameter that GetParam casts back.
 * PathPointHandlerEventBit is a serializable int wrapper that converts implicitly both ways.
 * PathPointHole registers itself with ownPathPoint on Awake so that point can hand it out as a
 * station.
 */
using UnityEngine;

public class PathPointEvent
{

    private PathPointEventType eventType;
    private object param;

    public PathPointEvent(PathPointEventType type, object param)
    {
        this.eventType = type;
        this.param = param;
    }

    public T GetParam<T>()
    {
        // A direct cast, so a T that does not match the stored object throws InvalidCastException.
        return (T)param;
    }

    public PathPointEventType GetEventType()
    {
        return this.eventType;
    }
}


[System.Serializable]
public class PathPointHandlerEventBit
{
    public int nBit;

    public int value
    {
        get { return nBit; }
        set { this.nBit = value; }
    }

    public static implicit operator PathPointHandlerEventBit(int nEventCode)
    {			
        return new PathPointHandlerEventBit() { nBit = nEventCode }; 
    }

    public static implicit operator int(PathPointHandlerEventBit eventBit)
    { 
        return eventBit.nBit;
    }
}

/// <summary>
///  坑位（订阅者）
/// </summary>
[ExecuteInEditMode]
public class PathPointHole : MonoBehaviour
{
    public PathPoint ownPathPoint;
    public int uniqueID = 1;
    public bool squatFaceRight = true;

    /// <summary>
    /// ownPathPoint must be assigned before this runs.
    /// </summary>
    void Awake()
    {
        //注册到pathPoint上
        ownPathPoint.registerHole(this);
    }
}
