using UnityEngine;

/// <summary>
/// A progress bar drawn by one filled sprite: value out of total.
/// </summary>
public class UISpriteSlider : MonoBehaviour
{
	public UISprite m_Foreground;

	int mTotal;
	int mValue;

	public int total
	{
		get { return mTotal; }
		set { mTotal = value; Refresh(); }
	}

	public int value
	{
		get { return mValue; }
		set { mValue = value; Refresh(); }
	}

	void Refresh()
	{
		m_Foreground.fillAmount = mTotal > 0 ? Mathf.Clamp01((float)mValue / mTotal) : 0f;
	}
}
