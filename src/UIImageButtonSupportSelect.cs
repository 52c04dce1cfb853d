using UnityEngine;

/// <summary>
/// An image button with a selected look (tab buttons): the selected sprite shows while it is
/// selected and enabled.
/// </summary>
public class UIImageButtonSupportSelect : UIImageButton
{
	public string selectedSprite;

	bool mSelected;

	public bool isSelected
	{
		get { return mSelected; }
		set { mSelected = value; Refresh(); }
	}

	public new bool isEnabled
	{
		get { return base.isEnabled; }
		set { base.isEnabled = value; Refresh(); }
	}

	void OnPress(bool pressed)
	{
		if (pressed && isEnabled && target != null && !string.IsNullOrEmpty(pressedSprite))
			target.spriteName = pressedSprite;
		else
			Refresh();
	}

	void Refresh()
	{
		string sprite = !isEnabled ? disabledSprite : mSelected ? selectedSprite : normalSprite;
		if (target != null && !string.IsNullOrEmpty(sprite))
			target.spriteName = sprite;
	}
}
