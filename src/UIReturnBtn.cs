/*
 * Calls UIManager.Return when this button is clicked.
 */
using UnityEngine;

public class UIReturnBtn : MonoBehaviour
{
	void OnClick()
	{
		UIManager.Return();
	}
}
