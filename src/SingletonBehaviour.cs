/*
 * Lazily created per-type singleton component. First access creates a GameObject named after S,
 * adds an S component, marks the object to survive scene loads, and caches the component; GetInst,
 * GetInstance and Instance all return GetSingleton's result.
 */
using UnityEngine;

public class SingletonBehaviour<S> : MonoBehaviour where S : MonoBehaviour {
	/// <summary>
	/// Static fields in a generic class exist once per closed type, so each S keeps its own object
	/// and component.
	/// </summary>
	private static GameObject sInstance = null;
	private static S mSingleton;
	
	public static S GetSingleton()
	{
		// Unity's null test treats a destroyed component as null. If the GameObject still exists,
		// the component is read again; otherwise a new object is created.
		if (mSingleton == null)
		{
			if(sInstance == null)
			{
				sInstance = new GameObject("__Singleton : " + typeof(S).Name);
				sInstance.AddComponent<S>();
				DontDestroyOnLoad(sInstance);
			}
			mSingleton = sInstance.GetComponent<S>();
		}
		return mSingleton;
	}

	public static S GetInst()
	{
		return GetSingleton();
	}

	public static S GetInstance()
	{
		return GetSingleton();
	}

	public static S Instance
	{
		get
		{
			return GetSingleton();
		}
	}
}
