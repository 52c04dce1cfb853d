using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where the reward popup was opened from (UIRecelve.SourceUI).
/// </summary>
public enum E_SourceUI
{
	None = -1,
	InShop = 1,
}

public static class E_UIRecelveSourceUI
{
	public const int ShopUI = (int)E_SourceUI.InShop;
}

/// <summary>
/// The reward popup "UICommon_GetDrop": one icon with name and count per received item. The close
/// button hides it and runs every return callback its openers set, newest first.
/// </summary>
public class UIRecelve : UIBase
{
	// Where the popup was opened from (E_SourceUI); openers set it before showing, -1 for none.
	public static int SourceUI = -1;

	public UIGrid m_Grid;
	public UIItemIcon m_ItemTemplate;
	public GameObject m_CloseBtn;

	void Start()
	{
		UIHelper.AddBtnClickEventListener(m_CloseBtn, OnClickClose);
	}

	public void ShowItemList(List<ItemData> items)
	{
		m_ItemTemplate.gameObject.SetActive(false);
		UIHelper.DestroyChildrenExcept(m_Grid.transform, m_ItemTemplate.transform);
		foreach (ItemData item in items)
		{
			UIItemIcon icon = Instantiate(m_ItemTemplate.gameObject).GetComponent<UIItemIcon>();
			icon.transform.SetParent(m_Grid.transform, false);
			icon.gameObject.SetActive(true);
			icon.itemId = item.id;
			ItemTemplate template;
			if (Item.GetItemTemplate(item.id, out template) && template != null)
			{
				icon.ItemName = LanguageParser.TranslateLanguageID(template.name);
				icon.SetItemIcon(template.icon);
				icon.visibleNum = true;
			}
			icon.SetItemNum(item.number);
		}
		m_Grid.Reposition();
	}

	void OnClickClose(GameObject go)
	{
		UIManager.HideUI(gameObject.name);
		while (returnStack.Count > 0)
			HandleReturnLogic();
	}
}
