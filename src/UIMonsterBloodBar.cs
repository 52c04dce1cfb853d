using System;
using UnityEngine;

/// <summary>
/// A monster's health bar over its head: level and name, and a sprite filled by the health share.
/// It is only placed on screen once forced visible (the monster was hit or healed).
/// </summary>
public class UIMonsterBloodBar : MonoBehaviour
{
	[NonSerialized]
	public UIMonsterHeadTopSign HeadTopSign;

	public UISprite m_Blood;
	public UILabel m_LevelName;

	bool forceVisible;

	public bool ForceVisible()
	{
		return forceVisible;
	}

	public void SetForceVisible(bool visible)
	{
		forceVisible = visible;
	}

	public void SetBloodBar(float percent)
	{
		m_Blood.fillAmount = Mathf.Clamp01(percent);
	}

	public void SetLevelName(int level, string name)
	{
		UIHelper.SetLabelText(m_LevelName, string.Format("Lv.{0} {1}", level, name));
	}

	public void relive()
	{
		m_Blood.fillAmount = 1f;
	}
}
