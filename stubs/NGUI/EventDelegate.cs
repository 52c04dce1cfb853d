// Stand-in for NGUI's EventDelegate: a callback, or a target component and method name called by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public static EventDelegate current;

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    public bool oneShot;
    [NonSerialized] Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }

    public bool isValid { get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

    public void Set(Callback call)
    {
        mCallback = call;
        mTarget = call != null ? call.Target as MonoBehaviour : null;
        mMethodName = call != null ? call.Method.Name : null;
    }

    /// <summary>Runs the callback, or the named method on the target (on any component of its object when the target lacks it).</summary>
    public bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        MethodInfo m = mTarget.GetType().GetMethod(mMethodName, flags, null, Type.EmptyTypes, null);
        if (m != null) { m.Invoke(mTarget, null); return true; }
        foreach (MonoBehaviour c in mTarget.GetComponents<MonoBehaviour>())
        {
            m = c.GetType().GetMethod(mMethodName, flags, null, Type.EmptyTypes, null);
            if (m != null) { m.Invoke(c, null); return true; }
        }
        return false;
    }

    public override string ToString() { return (mTarget != null ? mTarget.GetType().Name + "/" : "") + mMethodName; }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del == null) continue;
            EventDelegate prev = current;
            current = del;
            del.Execute();
            current = prev;
            if (del.oneShot) list.Remove(del);
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list != null) foreach (EventDelegate del in list) if (del != null && del.isValid) return true;
        return false;
    }

    public static void Add(List<EventDelegate> list, Callback callback) { Add(list, callback, false); }

    public static void Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return;
        foreach (EventDelegate del in list) if (del != null && del.mCallback == callback) return;
        EventDelegate ed = new EventDelegate(callback);
        ed.oneShot = oneShot;
        list.Add(ed);
    }
}
