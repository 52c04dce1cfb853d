using UnityEngine;

/// <summary>
/// An activity's button in the activity list; its red dot marks a reward to take.
/// </summary>
public class ActiveButtonCell : MonoBehaviour
{
	public UISprite m_RedDot;

	public void setRedDot(bool show)
	{
		UIHelper.SetVisible(m_RedDot, show);
	}
}
