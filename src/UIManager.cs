using System.Runtime.CompilerServices;
using UnityEngine;



public enum UnloadStyleMode
{
	ForceNone,	// 优先显示额外指定的unloadStyle
	ForceTrue,	// 优先显示ForceTrue
	ForceFalse,	// 优先显示ForceFalse
}

/// <summary>
/// UIInfo is a struct, so changing a copy read from a collection does not change the stored entry
/// until it is written back.
/// </summary>
internal struct UIInfo
{
	public GameObject obj;

	public bool isMainUI;
}

/// <summary>
/// ui模式
/// </summary>
public enum UIMainMode
{
	Battle,		// 战斗中ui
	PlayerDied,	// 玩家死亡时ui
}
