using UnityEngine;

/// <summary>
/// Calls that older engine versions lack.
/// </summary>
public static class UnityCompatibilityHelper
{
	/// <summary>
	/// The first T on the object or below it, inactive ones too when asked; null when none.
	/// </summary>
	public static T GetComponentInChildren<T>(GameObject go, bool includeInactive) where T : Component
	{
		T[] found = go.GetComponentsInChildren<T>(includeInactive);
		return found.Length > 0 ? found[0] : null;
	}
}
