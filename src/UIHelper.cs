using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shortcuts the screens use: opening screens under a parent, level loads through the loading
/// screen, message boxes ("UITip"), error toasts ("UIErrorInfo"), quick buy, widget setters and
/// tweens, time text.
/// </summary>
public static class UIHelper
{
	public static GameObject ShowUI(GameObject parent, string name)
	{
		GameObject go = UIManager.ShowUI(name);
		AttachParent(parent, go);
		return go;
	}

	public static GameObject ShowUIDontBecomeMain(GameObject parent, string name)
	{
		GameObject go = UIManager.ShowUI(name, true, false);
		AttachParent(parent, go);
		return go;
	}

	/// <summary>
	/// An older copy of the screen is destroyed and a fresh one shown; the page the caller hid stays
	/// to return to.
	/// </summary>
	public static GameObject ShowUIAndDestroyPre(string name)
	{
		UIManager.DestroyUI(name);
		return ShowUI(UIFunctionRoot.sFuncUIRootNode, name);
	}

	/// <summary>
	/// Opens (or reuses) a page that stays when other screens are cleared.
	/// </summary>
	public static GameObject ShowUIDormant(GameObject parent, string name)
	{
		GameObject go = UIManager.ShowUI(name);
		if (go != null)
			UIManager.AddUI(go, name, true);
		return go;
	}

	public static void AttachParent(GameObject parent, GameObject child, bool visible = true)
	{
		ResourcesLoad.AddToParent(parent, child, visible);
	}

	/// <summary>
	/// Moves the page under the parent and keeps its shown or hidden state.
	/// </summary>
	public static void AttachParentDormant(GameObject parent, GameObject child)
	{
		if (parent != null && child != null)
			ResourcesLoad.AddToParent(parent, child, child.activeSelf);
	}

	public static void LoadLevel(string levelName, int loadingType = 3)
	{
		UILoadingGame.ShowLoadingUI(levelName, loadingType);
	}

	public static void LoadLevel(string levelName, UIManager.LevelUIType type)
	{
		LoadLevel(levelName, (int)type);
	}

	public static void LoadLevel(string levelName, E_BackgroundType type)
	{
		LoadLevel(levelName, (int)type);
	}

	public static void SendMsgToUI(string uiName, string method, object value = null)
	{
		GameObject go = UIManager.GetUIObject(uiName);
		if (go != null)
			go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	static string translate(string id)
	{
		return id == null ? null : LanguageParser.TranslateLanguageID(id);
	}

	/// <summary>
	/// Texts are language ids or plain text; a null button text hides that button.
	/// </summary>
	public static void showMessageBox(string left, string right, string title, string firstContent, string secondContent, Callback onLeft, Callback onRight, Vector3 rightPos)
	{
		GameObject go = UIManager.ShowUI("UITip", true, false);
		UITip tip = go.GetComponent<UITip>();
		tip.showLeft = onLeft;
		tip.showRight = onRight;
		tip.ShowMessageBoxInfo(translate(left), translate(right), translate(title), translate(firstContent), translate(secondContent), rightPos);
	}

	/// <summary>
	/// A button's function closes the box when it returns true; a null function just closes it.
	/// </summary>
	public static void ShowMessageBox2(string left, string right, string title, string firstContent, string secondContent, Func<bool> onLeft, Func<bool> onRight)
	{
		showMessageBox(left, right, title, firstContent, secondContent, closeWhen(onLeft), closeWhen(onRight), Vector3.zero);
	}

	static Callback closeWhen(Func<bool> action)
	{
		return () =>
		{
			if (action == null || action())
				UIManager.HideUI("UITip");
		};
	}

	public static void ShowErrorInfo(string text)
	{
		ShowErrorInfo(text, UIErrorInfo.defaultPos);
	}

	public static void ShowErrorInfo(string text, Vector3 offset)
	{
		GameObject go = UIManager.ShowUI("UIErrorInfo", false, false);
		go.GetComponent<UIErrorInfo>().ShowErrorInfo(translate(text), offset);
	}

	public static void ShowQuickBuy(int currencyType, int currencyNeed = 0)
	{
		GameObject go = UIManager.ShowUI("UIQuickBuy", true, false);
		go.GetComponent<UIQuickBuy>().ShowQuickBuy(currencyType, currencyNeed);
	}

	/// <summary>
	/// Hides the calling page and opens the store on the tab; the store's return shows the page again.
	/// </summary>
	public static void GotoShop(string fromUI, E_UIShopCounterTabPage tab)
	{
		UIManager.HideUI(fromUI);
		UIShopCounter.TabPage = tab;
		GameObject shop = ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIShopCounter");
		shop.GetComponent<UIBase>().setReturn(() => { UIManager.ShowUI(fromUI); });
	}

	/// <summary>
	/// The handler replaces the object's earlier click handler, so a screen can set it on every show.
	/// </summary>
	public static void AddBtnClickEventListener(GameObject go, UIEventListener.VoidDelegate onClick)
	{
		if (go != null)
			UIEventListener.Get(go).onClick = onClick;
	}

	public static void AddBtnClickEventListener(Component component, UIEventListener.VoidDelegate onClick)
	{
		if (component != null)
			AddBtnClickEventListener(component.gameObject, onClick);
	}

	public static void SetVisible(GameObject go, bool show)
	{
		if (go != null)
			go.SetActive(show);
	}

	public static void SetVisible<T>(T component, bool show) where T : Component
	{
		if (component != null)
			component.gameObject.SetActive(show);
	}

	public static void SetEnabled(Behaviour behaviour, bool enabled)
	{
		if (behaviour != null)
			behaviour.enabled = enabled;
	}

	/// <summary>The text is a language id or plain text.</summary>
	public static void SetLabelText(UILabel label, string text)
	{
		if (label != null)
			label.text = translate(text);
	}

	public static void SetLabelText(GameObject go, string text)
	{
		if (go != null)
			SetLabelText(go.GetComponent<UILabel>(), text);
	}

	public static void SetLabelColor(UILabel label, Color color)
	{
		if (label != null)
			label.color = color;
	}

	public static void SetLabelColor(GameObject go, Color color)
	{
		if (go != null)
			SetLabelColor(go.GetComponent<UILabel>(), color);
	}

	public static void SetColor<T>(T widget, Color color) where T : UIWidget
	{
		if (widget != null)
			widget.color = color;
	}

	public static void SetSprite(UISprite sprite, string spriteName, UIAtlas atlas = null, bool makePixelPerfect = false)
	{
		if (sprite == null)
			return;
		if (atlas != null)
			sprite.atlas = atlas;
		else if (!string.IsNullOrEmpty(sprite.atlasBundleName))
			sprite.atlas = Resources.Load<UIAtlas>(sprite.atlasBundleName);
		sprite.spriteName = spriteName;
		if (makePixelPerfect)
			sprite.MakePixelPerfect();
	}

	public static void SetSprite(GameObject go, string spriteName)
	{
		if (go != null)
			SetSprite(go.GetComponent<UISprite>(), spriteName);
	}

	/// <summary>
	/// Takes the atlas from its resource path; a null sprite name keeps the sprite's name.
	/// </summary>
	public static void SetSprite(UISprite sprite, string spriteName, string atlasPath)
	{
		if (sprite == null)
			return;
		sprite.atlas = Resources.Load<UIAtlas>(atlasPath);
		if (spriteName != null)
			sprite.spriteName = spriteName;
	}

	/// <summary>
	/// Shows the same picture as the source sprite.
	/// </summary>
	public static void SetSprite(UISprite sprite, UISprite source)
	{
		if (sprite != null && source != null)
			SetSprite(sprite, source.spriteName, source.atlas);
	}

	public static void SetSpriteColor(UISprite sprite, Color color)
	{
		SetColor(sprite, color);
	}

	public static void SetSpriteAlpha(UISprite sprite, float alpha)
	{
		if (sprite != null)
			sprite.alpha = alpha;
	}

	public static float GetSpriteAlpha(UISprite sprite)
	{
		return sprite.alpha;
	}

	public static float GetSpriteAlpha(GameObject go)
	{
		return GetSpriteAlpha(go.GetComponent<UISprite>());
	}

	public static void SetTextureAlpha(UITexture texture, float alpha)
	{
		if (texture != null)
			texture.alpha = alpha;
	}

	/// <summary>
	/// The currency sprite is named after the money type ("money_1" for diamonds).
	/// </summary>
	public static void SetMoneySpriteIcon(UISprite sprite, int moneyType)
	{
		SetSprite(sprite, "money_" + moneyType);
	}

	public static void SetMoney(UISprite icon, UILabel label, int moneyType, int price)
	{
		SetMoneySpriteIcon(icon, moneyType);
		SetLabelText(label, price.ToString());
	}

	static void onFinished(UITweener tween, EventDelegate.Callback finished)
	{
		// A tweener is reused by the next Begin on the same object, so old callbacks are dropped.
		tween.onFinished.Clear();
		if (finished != null)
			EventDelegate.Add(tween.onFinished, finished);
	}

	public static void SetWidgetTweenPosition(GameObject go, float duration, Vector3 from, Vector3 to, EventDelegate.Callback finished = null)
	{
		go.transform.localPosition = from;
		TweenPosition tween = TweenPosition.Begin(go, duration, to);
		tween.from = from;
		onFinished(tween, finished);
	}

	public static void SetWidgetTweenAlpha(GameObject go, float duration, float from, float to, EventDelegate.Callback finished)
	{
		TweenAlpha tween = TweenAlpha.Begin(go, duration, to);
		tween.from = from;
		onFinished(tween, finished);
	}

	public static void SetWidgetTweenScale(GameObject go, float duration, Vector3 from, Vector3 to, UITweener.Style style)
	{
		SetWidgetTweenScale(go, duration, from, to, (EventDelegate.Callback)null);
		go.GetComponent<TweenScale>().style = style;
	}

	public static void SetWidgetTweenScale(GameObject go, float duration, Vector3 from, Vector3 to, EventDelegate.Callback finished)
	{
		go.transform.localScale = from;
		TweenScale tween = TweenScale.Begin(go, duration, to);
		tween.from = from;
		onFinished(tween, finished);
	}

	/// <summary>
	/// Destroys the list's children at once (so a grid lays out only the new ones), all but the
	/// template the new ones are copied from.
	/// </summary>
	public static void DestroyChildrenExcept(Transform parent, Transform keep)
	{
		List<GameObject> old = new List<GameObject>();
		foreach (Transform child in parent)
		{
			if (child != keep)
				old.Add(child.gameObject);
		}
		foreach (GameObject go in old)
			UnityEngine.Object.DestroyImmediate(go);
	}

	public static Transform GetChildTransformByChildName(Transform root, string name, bool includeInactive = false)
	{
		foreach (Transform child in root)
		{
			if (!includeInactive && !child.gameObject.activeSelf)
				continue;
			if (child.name == name)
				return child;
			Transform found = GetChildTransformByChildName(child, name, includeInactive);
			if (found != null)
				return found;
		}
		return null;
	}

	public static void SetLayer(Transform root, int layer, bool includeChildren)
	{
		root.gameObject.layer = layer;
		if (includeChildren)
		{
			foreach (Transform child in root)
				SetLayer(child, layer, true);
		}
	}

	/// <summary>
	/// "d:hh:mm:ss" above a day, else "hh:mm:ss".
	/// </summary>
	public static string TimeToShow(int seconds)
	{
		TimeSpan span = TimeSpan.FromSeconds(seconds);
		if (span.Days > 0)
			return string.Format("{0}:{1:00}:{2:00}:{3:00}", span.Days, span.Hours, span.Minutes, span.Seconds);
		return string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
	}

	/// <summary>
	/// Whole minutes and seconds joined by the separator, e.g. 75.4 and ":" give "01:15".
	/// </summary>
	public static string TimeInSecToTimeDesc(float seconds, string separator)
	{
		int total = (int)seconds;
		return string.Format("{0:00}{1}{2:00}", total / 60, separator, total % 60);
	}
}
