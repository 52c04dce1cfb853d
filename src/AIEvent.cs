/*
 * Carries an event id and an optional UnityEngine.Object payload; GetData casts it directly,
 * giving null for no payload and throwing if T does not match.
 */
using UnityEngine;

public class AIEvent
{

    private AIEventID eventID;
    private Object eventData;

    public AIEvent( AIEventID id, Object data)
    {
        eventID = id;
        eventData = data;
    }

    public AIEvent(AIEventID id) : this(id, null)
    {
    }

    public T GetData<T>() where T : Object
    {
        return (T)eventData;
    }

    public AIEventID id
    {
        get { return eventID; }
    }
    
}
