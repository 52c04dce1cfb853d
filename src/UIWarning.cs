using UnityEngine;

/// <summary>
/// A warning box whose text is the language entry named by the caller
/// (e.g. "NOWeaponFromUIStandBy"); the button closes it.
/// </summary>
public class UIWarning : UIBase
{
	public static string caller;

	public UILabel m_Content;
	public GameObject m_CloseBtn;

	void OnEnable()
	{
		if (caller != null)
			UIHelper.SetLabelText(m_Content, LanguageParser.TranslateLanguageID(caller));
	}

	void Start()
	{
		UIHelper.AddBtnClickEventListener(m_CloseBtn, OnClickClose);
	}

	void OnClickClose(GameObject go)
	{
		UIManager.DestroyUI("UIWarning");
		HandleReturnLogic();
	}
}
