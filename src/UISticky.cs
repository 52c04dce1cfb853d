using UnityEngine;

/// <summary>
/// A list item's click area (a weapon's "show" spot); the listener on its object takes the click.
/// </summary>
public class UISticky : MonoBehaviour
{
}
