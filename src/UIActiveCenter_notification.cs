using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LS;

/// <summary>
/// The notification tab of UIActiveCenter: one title button per shown notification; the chosen one's
/// text fills the page. Read notifications are kept in C_LocalData "readNotificationInfo"; an unread
/// one lights the tab's red dot.
/// </summary>
public class UIActiveCenter_notification : MonoBehaviour
{
	// Set when the notification popup's button jumps here: the page opens on the notification that
	// the popup showed.
	public static bool Jump;

	const string READ_KEY = "readNotificationInfo";

	public UIGrid m_Grid;
	public UIButton m_ItemTemplate;
	public UILabel m_Title;
	public UILabel m_Content;

	void OnEnable()
	{
		m_ItemTemplate.gameObject.SetActive(false);
		UIHelper.DestroyChildrenExcept(m_Grid.transform, m_ItemTemplate.transform);
		NotificationInfo first = null;
		foreach (NotificationInfo info in PlayerInfo.getNotificationInfo())
		{
			if (info.Show != 1)
				continue;
			GameObject item = Instantiate(m_ItemTemplate.gameObject);
			item.name = "notification_" + info.Id;
			item.transform.SetParent(m_Grid.transform, false);
			item.SetActive(true);
			UIHelper.SetLabelText(item.GetComponentInChildren<UILabel>(), info.Title);
			NotificationInfo shown = info;
			UIHelper.AddBtnClickEventListener(item, go => ShowInfo(shown));
			if (first == null || (Jump && info.Sort == PlayerInfo.isShowPopup))
				first = info;
		}
		Jump = false;
		m_Grid.Reposition();
		if (first != null)
			ShowInfo(first);
	}

	void ShowInfo(NotificationInfo info)
	{
		UIHelper.SetLabelText(m_Title, info.Title);
		UIHelper.SetLabelText(m_Content, info.Head + "\n" + info.Content + "\n" + info.Foot);
		ArrayList read = ReadIds();
		if (!read.Contains(info.Id))
		{
			read.Add(info.Id);
			C_LocalData.SetData(READ_KEY, read);
		}
		UIManager.TriggerEventListener("EVENT_UI_ACTIVE_RED_DOT", this, new List<int> { 1, info.Id, 0 });
	}

	static ArrayList ReadIds()
	{
		return (ArrayList)C_LocalData.GetData(READ_KEY, new ArrayList());
	}

	/// <summary>
	/// True while a shown notification is unread.
	/// </summary>
	public static bool GetNotification()
	{
		ArrayList read = ReadIds();
		foreach (NotificationInfo info in PlayerInfo.getNotificationInfo())
		{
			if (info.Show == 1 && !read.Contains(info.Id))
				return true;
		}
		return false;
	}
}
