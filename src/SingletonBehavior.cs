/*
 * Two singleton bases: a MonoBehaviour kept from its first Awake across scene loads, and a plain
 * class built lazily on first access.
 */
using UnityEngine;

public class SingletonBehavior<T> : MonoBehaviour where T : SingletonBehavior<T>
{
    private static T _instance;
    public static T instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance != null)
        {
            // Duplicates destroy their whole GameObject.
            DestroyImmediate(gameObject);
            return;
        }
        _instance = (T)this;
        DontDestroyOnLoad(gameObject);
    }
}

public class SingletonClass<T> where T : new()
{
    protected SingletonClass()
    {
    }

    public static T instance
    {
        get { return NestedClass.instance; }
    }

    private class NestedClass
    {
        internal static readonly T instance;

        static NestedClass()
        {
            // For value types default(T) is not null, so the default value is used; reference
            // types get new T().
            instance = default(T) != null ? default(T) : new T();
        }
    }
}
