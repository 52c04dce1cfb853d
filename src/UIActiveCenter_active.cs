using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The activity tab of UIActiveCenter: one button and one node cell per activity (level awards,
/// login awards, then each welfare activity). A button shows its cell and hides the others; each
/// cell lights its button's red dot while it holds a reward to take.
/// </summary>
public class UIActiveCenter_active : MonoBehaviour
{
	public UIGrid m_BtnGrid;
	public ActiveButtonCell m_BtnTemplate;
	public ActiveNodeCell m_NodeTemplate;

	List<ActiveButtonCell> buttons = new List<ActiveButtonCell>();
	List<ActiveNodeCell> nodes = new List<ActiveNodeCell>();
	ActiveNodeCell levelAward;

	void Start()
	{
		m_BtnTemplate.gameObject.SetActive(false);
		m_NodeTemplate.gameObject.SetActive(false);
		levelAward = Add("LevelAward", null);
		levelAward.ShowLevelAward();
		Add("LoginAward", null).ShowLoginAward();
		foreach (C_WelfareData data in PlayerInfo_Welfare.listWelfareDatas)
			Add("welfare_" + data.config.welfareId, data.config.name).Show(data);
		m_BtnGrid.Reposition();
		OnClickBtn(buttons[0].gameObject);
	}

	ActiveNodeCell Add(string name, string title)
	{
		ActiveButtonCell btn = Instantiate(m_BtnTemplate.gameObject).GetComponent<ActiveButtonCell>();
		btn.name = name;
		btn.transform.SetParent(m_BtnGrid.transform, false);
		btn.gameObject.SetActive(true);
		if (title != null)
			UIHelper.SetLabelText(btn.GetComponentInChildren<UILabel>(), LanguageParser.TranslateLanguageID(title));
		UIHelper.AddBtnClickEventListener(btn.gameObject, OnClickBtn);
		ActiveNodeCell node = Instantiate(m_NodeTemplate.gameObject).GetComponent<ActiveNodeCell>();
		node.transform.SetParent(m_NodeTemplate.transform.parent, false);
		node.m_btn_cell = btn;
		buttons.Add(btn);
		nodes.Add(node);
		return node;
	}

	void OnClickBtn(GameObject go)
	{
		for (int i = 0; i < buttons.Count; i++)
			nodes[i].gameObject.SetActive(buttons[i].gameObject == go);
	}

	/// <summary>
	/// Redraws the level awards after one was taken.
	/// </summary>
	public void refreshLevelAward()
	{
		if (levelAward != null)
			levelAward.ShowLevelAward();
	}
}
