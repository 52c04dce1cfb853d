using System.Runtime.CompilerServices;
using System.Collections.Generic;
using NEventSystem;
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

/// <summary>
/// Registry of the open screens by name. Screens are loaded from the prefab "UI/&lt;name&gt;" and
/// named after it. Main UIs (isMainUI: the home page, the battle HUD) stay when the others are
/// cleared. CurShowMainUI is the screen shown last as a full page; ShowUI with addCloseCall puts
/// a close call on the return stack that Return runs.
/// </summary>
public class UIManager : MonoBehaviour
{
	public enum LevelUIType
	{
		UIFunction,
		UIBattleStatus,
	}

	static Dictionary<string, UIInfo> uiDict = new Dictionary<string, UIInfo>();
	static Stack<ReturnCallback> returnStack = new Stack<ReturnCallback>();
	static GameObject curShowMainUI;
	static ffCEventSystem eventSystem = new ffCEventSystem("UIManager");

	public static GameObject CurShowMainUI
	{
		get { return curShowMainUI; }
	}

	public static GameObject GetUIObject(string name)
	{
		UIInfo info;
		if (uiDict.TryGetValue(name, out info))
		{
			// Unity's null check: a destroyed screen drops out of the registry.
			if (info.obj != null)
				return info.obj;
			uiDict.Remove(name);
		}
		return null;
	}

	public static void AddUI(GameObject obj, string name, bool isMainUI)
	{
		UIInfo info = new UIInfo();
		info.obj = obj;
		info.isMainUI = isMainUI;
		uiDict[name] = info;
	}

	public static void RemoveUI(string name)
	{
		uiDict.Remove(name);
	}

	/// <summary>
	/// Returns the open screen, or loads it (under the lobby's screen node when that node is shown)
	/// and registers it.
	/// </summary>
	public static GameObject LoadUI(string name)
	{
		GameObject go = GetUIObject(name);
		if (go != null)
			return go;
		string path = "UI/" + name;
		GameObject prefab = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[3], path, name);
		if (prefab == null)
		{
			Debug.LogError("UIManager: no screen " + path);
			return null;
		}
		go = Instantiate(prefab) as GameObject;
		SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(path, name, null, UnloadStyleMode.ForceFalse);
		go.name = name;
		GameObject parent = UIFunctionRoot.sFuncUIRootNode;
		if (parent != null && parent.activeInHierarchy)
			ResourcesLoad.AddToParent(parent, go, go.activeSelf);
		AddUI(go, name, false);
		return go;
	}

	/// <summary>
	/// The lobby's screen root, loaded into scenes that have none (battle levels).
	/// </summary>
	public static void LoadUIRoot()
	{
		if (UIFunctionRoot.Instance == null)
		{
			ResourcesLoad.LoadUI("UI/UIFunctionRoot");
		}
	}

	/// <summary>
	/// showBgPanel asks for the dimmed backdrop behind a popup, which is art only. addCloseCall makes
	/// the screen the current full page and records how to go back to the previous one.
	/// </summary>
	public static GameObject ShowUI(string name, bool showBgPanel = true, bool addCloseCall = true)
	{
		GameObject go = LoadUI(name);
		if (go == null)
			return null;
		go.SetActive(true);
		if (addCloseCall)
		{
			GameObject pre = curShowMainUI;
			curShowMainUI = go;
			if (pre != null && pre != go)
			{
				returnStack.Push(() =>
				{
					HideUI(name);
					if (pre != null)
					{
						pre.SetActive(true);
						curShowMainUI = pre;
					}
				});
			}
		}
		return go;
	}

	public static void HideUI(string name)
	{
		SetUIVisible(name, false);
	}

	public static void SetUIVisible(string name, bool visible)
	{
		GameObject go = GetUIObject(name);
		if (go != null)
			go.SetActive(visible);
	}

	public static void DestroyUI(string name)
	{
		GameObject go = GetUIObject(name);
		uiDict.Remove(name);
		if (go != null)
		{
			if (curShowMainUI == go)
			{
				// The page under it, the main UI (home), is current again.
				curShowMainUI = null;
				foreach (UIInfo info in uiDict.Values)
				{
					if (info.isMainUI && info.obj != null)
						curShowMainUI = info.obj;
				}
			}
			Destroy(go);
		}
		TriggerEventListener(G_CONST.EVENT_UI_DESTROY, null, name);
	}

	/// <summary>
	/// includeMain also removes the main UIs (before a level change).
	/// </summary>
	public static void destoryAllUI(bool includeMain)
	{
		foreach (string name in new List<string>(uiDict.Keys))
		{
			if (includeMain || !uiDict[name].isMainUI)
				DestroyUI(name);
		}
		ClearAllUIReturn();
	}

	public static void destoryAllUI_ExceptMain()
	{
		destoryAllUI(false);
	}

	public static void ClearAllUIReturn()
	{
		returnStack.Clear();
	}

	/// <summary>
	/// Goes back one page; with nothing recorded the current page's own return logic runs.
	/// </summary>
	public static void Return()
	{
		if (returnStack.Count > 0)
		{
			returnStack.Pop()();
			return;
		}
		if (curShowMainUI != null)
		{
			UIBase ui = curShowMainUI.GetComponent<UIBase>();
			if (ui != null)
				ui.HandleReturnLogic();
		}
	}

	/// <summary>
	/// Closes every screen but the main ones and shows the home page again.
	/// </summary>
	public static void backToHome()
	{
		destoryAllUI_ExceptMain();
		if (UIFunctionRoot.Instance != null)
		{
			UIFunctionRoot.Instance.LoadUIFunction();
			return;
		}
		foreach (UIInfo info in uiDict.Values)
		{
			if (info.obj != null)
				info.obj.SetActive(true);
		}
	}

	public static string GetCurLevelName()
	{
		return Application.loadedLevelName;
	}

	public static void AddEventListener(ffIEventListener listener)
	{
		eventSystem.AddEventListener(listener);
	}

	public static void DelEventListener(ffIEventListener listener)
	{
		eventSystem.DelEventListener(listener);
	}

	public static void TriggerEventListener(string eventName, object sender, object args)
	{
		eventSystem.TriggerEventListener(eventName, sender, args);
	}
}
