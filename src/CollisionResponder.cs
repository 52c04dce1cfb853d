using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Passes every collision to the delegates set in the inspector.
/// </summary>
public class CollisionResponder : MonoBehaviour
{
	public  List<EventDelegate> onCollisionDetected = new List<EventDelegate>();
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnCollisionEnter(Collision collision)
	{
		// Does nothing when no delegate is valid.
		if(EventDelegate.IsValid(onCollisionDetected))
		{
			EventDelegate.Execute(onCollisionDetected);
		}
	}
}
