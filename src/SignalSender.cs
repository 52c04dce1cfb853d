/*
 * Inspector-configured signals. Each ReceiverItem waits its delay, then calls SendMessage with its
 * action name on its receiver, or logs a warning naming the sender if the receiver is missing.
 * SignalSender starts one coroutine per receiver on the sender, and with onlyOnce set, calls after
 * the first do nothing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable ]
public class ReceiverItem
{
	public GameObject receiver;
	public string action;
	public float delay;
	
	public IEnumerator SendWithDelay( MonoBehaviour sender )
	{
		yield return new WaitForSeconds(delay);
		// Uses Unity's object truth test, so a destroyed receiver counts as missing and gets the
		// warning.
		if(receiver)
		{
			receiver.SendMessage(action);
		}
		else
		{
			Debug.LogWarning(  "No receiver of signal \"" + action
			                    + "\" on object " + (sender.name)
			                   + " ("+(sender.GetType().Name)+ ")", sender );
		}
	}
}

[System.Serializable ]
public class SignalSender
{
	public bool onlyOnce;
	public ReceiverItem[] receivers;

	private bool hasFired;

	public void SendSignals( MonoBehaviour sender )
	{
		if(!hasFired || !onlyOnce )
		{
			for(int i = 0; i < receivers.GetLength(0); i++)
			{
				// The coroutines run on the sender, so they stop if the sender is disabled or
				// destroyed.
				sender.StartCoroutine( receivers[i].SendWithDelay( sender ) );
			}
			// hasFired is set on every send but only matters when onlyOnce is true.
			hasFired = true;
		}
	}
}
