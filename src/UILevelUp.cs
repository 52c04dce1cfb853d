using UnityEngine;

/// <summary>
/// The player level-up notice: shows the new level until closed.
/// </summary>
public class UILevelUp : UIBase
{
	// Who opened the notice ("PlayerLevelUp" after a battle); cleared on close.
	public static string m_Caller;

	public UILabel m_Level;
	public GameObject m_CloseBtn;

	void OnEnable()
	{
		UIHelper.SetLabelText(m_Level, "Lv." + PlayerInfo.level);
	}

	void Start()
	{
		UIHelper.AddBtnClickEventListener(m_CloseBtn, OnClickClose);
	}

	void OnClickClose(GameObject go)
	{
		m_Caller = null;
		UIManager.DestroyUI("UILevelUp");
		HandleReturnLogic();
	}
}
