/*
 * Ranking window with two tabs, PVP and fighting, that share one scrolling grid and one "my rank"
 * row. Enabling the window or clicking a tab marks the selected button and calls show. If that
 * tab's cached cells are empty, show sends a query to LocalServer. The reply arrives as
 * EVENT_UI_RANKING_REFRESH, whose handler builds the cells with initPVP or initFighting and then
 * displays them. Cells for both tabs sit under the same grid, so showing one tab first hides every
 * grid child. The static TabPage keeps the last selected tab across window instances.
 */
using UnityEngine;
using System.Collections.Generic;
using LS;
using NEventSystem;

public class UIRanking : UIBase,ffIEventListener
{
	/// <summary>
	/// Its integer value is the tab button index and is passed to show as the build selector.
	/// </summary>
	public static E_UIRankingTabPage TabPage = E_UIRankingTabPage.PVP;
	public UIButton m_close_btn;
	public UIImageButtonSupportSelect[] m_TabPageBtn_SelectBtn;
	public GameObject m_rankGrid_gameobject;
	public GameObject m_myrank_gameobject;

	public GameObject m_myrankroot_gameobject;

	/// <summary>
	/// Row for the local player when found in a reply; it is parented under m_myrank_gameobject
	/// rather than the grid.
	/// </summary>
	private UIRankListItem m_my_pvp_cell ;
	private UIRankListItem m_my_fighting_cell ;
	private List<UIRankListItem> m_pvp_cell_list = new List<UIRankListItem>();
	private List<UIRankListItem> m_fighting_cell_list = new List<UIRankListItem>();
	protected override void Awake()
	{
		base.Awake();
		UIManager.AddEventListener (this);
	}

	void Start()
	{
		UIHelper.AddBtnClickEventListener(m_close_btn ,OnClickCloseBtn);
		foreach(var var in m_TabPageBtn_SelectBtn)
		{
			UIHelper.AddBtnClickEventListener(var.gameObject ,OnClickTabPageBtn);
		}
	}

	private void OnClickCloseBtn(GameObject go)
	{
		// Restores the function menu before destroying this window.
		UIManager.SetUIVisible ("UIFunction_new", true);
		UIManager.DestroyUI("UIRanking");
	}

	/// <summary>
	/// Walks all tab buttons, selecting the clicked one and deselecting the rest; the clicked
	/// button's index becomes TabPage. show is then called without an init code, so it only
	/// displays data or requests it.
	/// </summary>
	private void OnClickTabPageBtn(GameObject go)
	{
		for(int i = 0; i < m_TabPageBtn_SelectBtn.Length; ++i)
		{
			if( go  == m_TabPageBtn_SelectBtn[i].gameObject)
			{
				UIImageButtonSupportSelect temp = m_TabPageBtn_SelectBtn[i].GetComponent<UIImageButtonSupportSelect>();
				if ((bool)temp) 
				{
					temp.isSelected = true;
					TabPage = (E_UIRankingTabPage)i;
				}
			}
			else
			{
				UIImageButtonSupportSelect temp = m_TabPageBtn_SelectBtn[i].GetComponent<UIImageButtonSupportSelect>();
				if ((bool)temp) 
				{
					temp.isSelected = false;
				}
			}
		}
		show ();
	}

	void OnDisable()
	{

	}

	void OnDestroy()
	{
		UIManager.DelEventListener (this);	
	}

	public string ListenerName()
	{
		return GetType().FullName;
	}



	public void OnEvent(string event_name, object event_sender, object event_args)
	{
		if(event_name == "EVENT_UI_RANKING_REFRESH")
		{
			// event_sender carries the reply's tab index. A reply for a tab that is not selected
			// is ignored, so that tab requests its data again the next time it is shown.
			if ((int)TabPage == (int)event_sender) 
			{
				show ((int)TabPage,event_args);
			}
		}
	}



	void OnEnable()
	{
		// Simulates a click on the remembered tab, so selection state and content are restored
		// each time the window is enabled.
		OnClickTabPageBtn (m_TabPageBtn_SelectBtn [(int)TabPage].gameObject);
	}

	/// <summary>
	/// An init of 0 or 1 first rebuilds that tab's cells from msg, which must then be the matching
	/// message type; -1 skips building. Display always follows the current TabPage.
	/// </summary>
	private void show(int init = -1, object msg = null)
	{
		switch (init) {
		case 0:
			initPVP ((MsgQueryRTBattleRank)msg);
			break;
		case 1:
			initFighting ((MsgQueryFightingRank)msg);
			break;
		default:
			break;
		}

		switch (TabPage) 
		{
		case E_UIRankingTabPage.PVP:
			showPVP ();
			break;
		case E_UIRankingTabPage.Fighting:
			showFighting ();
			break;
		default:
			break;
		}
	}

	private void initFighting(MsgQueryFightingRank msg)
	{
		// Destroys the previous fighting cells immediately, so the rebuilt list and the grid hold
		// no stale rows.
		for (int i = 0; i < m_fighting_cell_list.Count; ++i) 
		{
			DestroyImmediate (m_fighting_cell_list [i].gameObject);
		}
		m_fighting_cell_list.Clear ();

		CommonRank realRankInfo = null;
		// Every entry is checked against the player's nickname, but only indices 0 to 9 get a grid
		// cell. For example, a 15-entry list makes 10 cells, and a match at index 12 still fills
		// the "my rank" row. If the name appears more than once, the last match wins.
		for (int i = 0; i < msg.rankList.Count; ++i) 
		{
			CommonRank temp = new CommonRank ();
			temp.PicID = msg.rankList [i].PicID;
			temp.PlayerName = msg.rankList [i].PlayerName;
			temp.Rank = msg.rankList [i].Rank;
			temp.Value = msg.rankList [i].Value;
			temp.Value2 = msg.rankList [i].Value2;
			temp.VipLV = msg.rankList [i].VipLV;

			if(temp.PlayerName == PlayerInfo.nickname)
			{
				realRankInfo = temp;
			}

			if(i > 9)
			{
				continue;
			}

			UIRankListItem go = null;
			go = ResourcesLoad.LoadUI_RemovePanel<UIRankListItem>();
			if (go != null) 
			{
				go.RefreshUi(temp,1);
				m_fighting_cell_list.Add (go);
				ResourcesLoad.AddToParent<UIRankListItem> (m_rankGrid_gameobject, go);
				// Created hidden; showFighting decides visibility.
				UIHelper.SetVisible<UIRankListItem>(go,false);
			}

		}

		// When the player is not in the list, no row is made and m_my_fighting_cell keeps its
		// earlier value.
		if (realRankInfo != null) 
		{
			UIRankListItem go = null;
			go = ResourcesLoad.LoadUI_RemovePanel<UIRankListItem>();
			if (go != null) 
			{
				go.RefreshUi(realRankInfo,1);
				m_my_fighting_cell = go;
				ResourcesLoad.AddToParent<UIRankListItem> (m_myrank_gameobject, go);	
				UIHelper.SetVisible<UIRankListItem>(go,false);
			}
		}
	}

	private void showFighting()
	{
		// An empty list means no data yet, so this sends a request and waits for the refresh
		// event. An empty reply also leaves the list empty, so the next show requests again.
		if (m_fighting_cell_list.Count == 0) 
		{
			LocalServer.Inst.Request(new MsgQueryFightingRank());
		}
		else 
		{
			// Hides every grid child, including the other tab's cells, before showing this tab's
			// cells.
			for (int i = m_rankGrid_gameobject.transform.childCount -1 ; i >= 0 ; --i) 
			{
				UIHelper.SetVisible(m_rankGrid_gameobject.transform.GetChild(i).gameObject,false);
			}
			
			for (int i = 0; i < m_fighting_cell_list.Count; ++i) 
			{
				UIHelper.SetVisible<UIRankListItem>(m_fighting_cell_list [i],true);
			}

			UIPanel temp = m_rankGrid_gameobject.GetComponent<UIPanel>();
			BoxCollider clickSide = m_rankGrid_gameobject.transform.parent.FindChild("ClickSide").GetComponent<BoxCollider>();
			if(m_my_fighting_cell != null)
			{
				UIHelper.SetVisible<UIRankListItem>(m_my_fighting_cell , true);
				UIHelper.SetVisible<UIRankListItem>(m_my_pvp_cell , false);
					
				// The activeSelf state of the "my rank" root records whether the shrink is
				// applied, so the adjustment happens once per transition. Showing the row moves
				// the clip center by 70 and reduces its height by 140, and the ClickSide collider
				// is moved and resized by the same amounts; hiding the row reverses exactly that.
				if (!m_myrankroot_gameobject.gameObject.activeSelf) 
				{
					UIHelper.SetVisible(m_myrankroot_gameobject , true);
					temp.clipRange += new Vector4 (0 , 70 , 0 , -140);
					clickSide.center+= new Vector3 (0 , 70);
					clickSide.size  += new Vector3 (0 , -140);
				}
			}
			else
			{
				if (m_myrankroot_gameobject.gameObject.activeSelf) 
				{
					UIHelper.SetVisible(m_myrankroot_gameobject , false);
					temp.clipRange -= new Vector4 (0 , 70 , 0 , -140);
					clickSide.center-= new Vector3 (0 , 70);
					clickSide.size  -= new Vector3 (0 , -140);
				}
			}

			// Lays out the visible cells again and scrolls the panel back to its start.
			m_rankGrid_gameobject.GetComponent<UIGrid>().Reposition () ;
			m_rankGrid_gameobject.GetComponent<UIDraggablePanel>().ResetPosition () ;
		}	
	}

	/// <summary>
	/// Same flow as initFighting, but passes display mode 0 to RefreshUi instead of 1.
	/// </summary>
	private void initPVP(MsgQueryRTBattleRank msg)
	{
		for (int i = 0; i < m_pvp_cell_list.Count; ++i) 
		{
			DestroyImmediate (m_pvp_cell_list [i].gameObject);
		}
		m_pvp_cell_list.Clear ();

		CommonRank realRankInfo = null;
		for (int i = 0; i < msg.rankList.Count; ++i) 
			{
				CommonRank temp = new CommonRank ();
			temp.PicID = msg.rankList [i].PicID;
			temp.PlayerName = msg.rankList [i].PlayerName;
			temp.Rank = msg.rankList [i].Rank;
			temp.Value = msg.rankList [i].Value;
			temp.Value2 = msg.rankList [i].Value2;
			temp.VipLV = msg.rankList [i].VipLV;

			if(temp.PlayerName == PlayerInfo.nickname)
			{
				realRankInfo = temp;
			}

			if(i > 9)
			{
				continue;
			}
			UIRankListItem go = null;
				go = ResourcesLoad.LoadUI_RemovePanel<UIRankListItem>();
				if (go != null) 
				{
					go.RefreshUi(temp ,0);
					m_pvp_cell_list.Add (go);
					ResourcesLoad.AddToParent<UIRankListItem> (m_rankGrid_gameobject, go);	
					UIHelper.SetVisible<UIRankListItem>(go,false);
				}
			}

		if (realRankInfo != null) 
		{
				UIRankListItem go = null;
				go = ResourcesLoad.LoadUI_RemovePanel<UIRankListItem>();
				if (go != null) 
				{
					
				go.RefreshUi(realRankInfo ,0);
					m_my_pvp_cell = go;
					ResourcesLoad.AddToParent<UIRankListItem> (m_myrank_gameobject, go);	
					UIHelper.SetVisible<UIRankListItem>(go,false);
				}
		}
	}

	/// <summary>
	/// Mirror of showFighting for the PVP lists; when it shows its own row, it hides
	/// m_my_fighting_cell.
	/// </summary>
	private void showPVP()
	{
		if (m_pvp_cell_list.Count == 0) 
		{
			LocalServer.Inst.Request(new MsgQueryRTBattleRank());
		}
		else 
		{
			for (int i = m_rankGrid_gameobject.transform.childCount -1 ; i >= 0 ; --i) 
			{
				UIHelper.SetVisible(m_rankGrid_gameobject.transform.GetChild(i).gameObject,false);
			}
			
			for (int i = 0; i < m_pvp_cell_list.Count; ++i) 
			{
				UIHelper.SetVisible<UIRankListItem>(m_pvp_cell_list [i],true);
			}

			UIPanel temp = m_rankGrid_gameobject.GetComponent<UIPanel>();
						BoxCollider clickSide = m_rankGrid_gameobject.transform.parent.FindChild("ClickSide").GetComponent<BoxCollider>();
			if(m_my_pvp_cell != null)
			{
				UIHelper.SetVisible<UIRankListItem>(m_my_pvp_cell , true);
				UIHelper.SetVisible<UIRankListItem>(m_my_fighting_cell , false);

				if (!m_myrankroot_gameobject.gameObject.activeSelf) 
				{
					UIHelper.SetVisible(m_myrankroot_gameobject , true);
					temp.clipRange += new Vector4 (0 , 70 , 0 , -140);
					clickSide.center+= new Vector3 (0 , 70);
					clickSide.size  += new Vector3 (0 , -140);
				}
			}
			else
			{
				if (m_myrankroot_gameobject.gameObject.activeSelf) 
				{
					UIHelper.SetVisible(m_myrankroot_gameobject , false);
					temp.clipRange -= new Vector4 (0 , 70 , 0 , -140);
					clickSide.center-= new Vector3 (0 , 70);
					clickSide.size  -= new Vector3 (0 , -140);
				}
			}

			m_rankGrid_gameobject.GetComponent<UIGrid>().Reposition () ;
			m_rankGrid_gameobject.GetComponent<UIDraggablePanel>().ResetPosition () ;
		}
	}
}
