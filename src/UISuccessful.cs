using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The upgrade result screen ("UISuccessful" for weapons, "UIArmor_Max" for the armour): each
/// attribute's value before and after. Closing it destroys it, shows the opener's model camera again
/// and runs the opener's callback.
/// </summary>
public class UISuccessful : UIBase
{
	// The camera of the weapon model the opener hid behind this screen.
	[NonSerialized]
	public Camera mainCamera;

	public UILabel m_Title;
	public UILabel m_Attrs;
	public GameObject m_CloseBtn;

	Callback onClose;

	public static UISuccessful ShowWeaponUpgrade(WeaponData before, WeaponData after, Callback onClose)
	{
		UISuccessful ui = UIHelper.ShowUIDontBecomeMain(UIFunctionRoot.sFuncUIRootNode, "UISuccessful").GetComponent<UISuccessful>();
		ui.onClose = onClose;
		UIHelper.SetLabelText(ui.m_Title, string.Format("{0} +{1} {2}★", LanguageParser.TranslateLanguageID(after.itemTemplate.name), after.weaponAdvanceLv, after.weaponStarLv));
		Dictionary<int, float> attrsBefore = new Dictionary<int, float>();
		Dictionary<int, float> attrsAfter = new Dictionary<int, float>();
		foreach (KeyValuePair<int, int> attr in before.GetAttrsForUI())
			attrsBefore[attr.Key] = attr.Value;
		foreach (KeyValuePair<int, int> attr in after.GetAttrsForUI())
			attrsAfter[attr.Key] = attr.Value;
		ui.ShowByAttrs(attrsBefore, attrsAfter);
		return ui;
	}

	void Start()
	{
		UIHelper.AddBtnClickEventListener(m_CloseBtn, OnClickClose);
	}

	/// <summary>
	/// One line per attribute of after: "name before -> after".
	/// </summary>
	public void ShowByAttrs(Dictionary<int, float> before, Dictionary<int, float> after)
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<int, float> attr in after)
		{
			float old;
			before.TryGetValue(attr.Key, out old);
			lines.Add(string.Format("{0} {1} -> {2}", E_ATTR.enum_name(attr.Key), old, attr.Value));
		}
		UIHelper.SetLabelText(m_Attrs, string.Join("\n", lines.ToArray()));
	}

	void OnClickClose(GameObject go)
	{
		UIManager.DestroyUI(gameObject.name);
		// The weapon screen draws its model camera at depth 5 (UIEquipRebuilds.ShowWeaponModel).
		if (mainCamera != null)
			mainCamera.depth = 5;
		if (onClose != null)
			onClose();
	}
}
