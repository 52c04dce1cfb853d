using System;

/// <summary>
/// A requirement that keeps a level locked (Level.checkLevelLimit): the text saying what is missing,
/// and optionally a guide that leads the player to fulfil it and then calls back.
/// </summary>
public class LocalTaskItem
{
	public string NotEnoughString;
	public Action<Action> guide;

	public bool HasGuide
	{
		get { return guide != null; }
	}

	public void Guide(Action onDone)
	{
		guide(onDone);
	}
}
