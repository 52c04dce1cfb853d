using System.Collections;

/// <summary>
/// A flag a coroutine waits on: some handler sets Value, the coroutine goes on.
/// </summary>
public class WaitObject
{
	public bool Value;

	public static explicit operator bool(WaitObject wait)
	{
		return wait.Value;
	}

	/// <summary>
	/// Waits for the next setting: an earlier one does not count.
	/// </summary>
	public IEnumerator Wait()
	{
		Value = false;
		while (!Value)
			yield return null;
	}

	/// <summary>
	/// Waits until one of the objects is set; waitAll clears all of them first, so only settings
	/// after the call count. The values stay, so the caller can tell which one was set.
	/// </summary>
	public static IEnumerator WaitAny(bool waitAll, params WaitObject[] waits)
	{
		if (waitAll)
		{
			foreach (WaitObject wait in waits)
				wait.Value = false;
		}
		while (true)
		{
			foreach (WaitObject wait in waits)
			{
				if (wait.Value)
					yield break;
			}
			yield return null;
		}
	}
}
