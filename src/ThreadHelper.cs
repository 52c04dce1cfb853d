/*
 * Lets any thread queue actions that run later in Update on Unity's main thread; the component
 * persists across scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ThreadHelper : MonoBehaviour
{

    public static Queue<Action> queue = new Queue<Action>();

	void Awake()
	{
		DontDestroyOnLoad (this);
	}

	public static void RunUiThread (Action action)
	{
		lock (queue)
		{
			queue.Enqueue(action);
		}
	}

	void Update()
	{
        while (true)
        {
            Action next;
            lock (queue)
            {
                if (queue.Count == 0)
                    break;
                next = queue.Dequeue();
            }
            // Runs outside the lock, so an action may enqueue more, and those run in this same
            // loop.
            next.Invoke();
        }
	}
}
