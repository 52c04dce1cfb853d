/*
 * Runs the leaderboard panel, which toggles between a compact strip of up to nine head icons and a
 * full list of up to nine rows with tabs. Rank data arrives through the two query-success handlers
 * and is copied into rankListDatas, keyed 0 for the RT battle board and 1 for the fighting board.
 * The handler then rebuilds whichever view is shown. Opening the full view disables colliders on
 * the chat, fighting-force and head buttons and clears a player-move flag on UIFunctionRoot; it
 * also selects the first tab and slides the background right by 460. Collapsing the view, or
 * disabling the object, restores these.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIRankList : MonoBehaviour
{
	public GameObject chatSmallUiRoot;
	public GameObject fighting_force_Btn;
	
	public GameObject scalingBtn;
	public GameObject partInfoUiRoot;
	public GameObject allInfoUiRoot;
	public GameObject backgroundUiRoot;
	public UIDraggablePanel dragPanelRoot;
	//精简状态下的排行榜
	public UIDraggablePanel dragPanelTwoRoot;
	
	/// <summary>
	/// Background positions for the two views, captured in Start; the full-view point sits 460
	/// units to the right of the starting position.
	/// </summary>
	private Vector3 allInfoPoint;
	private Vector3 partInfoPoint;
	
	public List<UIImageButtonSupportSelect> titleBtns = new List<UIImageButtonSupportSelect>();
	public UIRankListItem myRank;	
	public GameObject m_HeadBtn;
	
	/// <summary>
	/// Index into titleBtns of the selected tab; it is also the key into rankListDatas and the rank
	/// type passed to each row.
	/// </summary>
	private int selectedTitleBtnIndex;
	private Dictionary<int, List<LS.CommonRank>> rankListDatas = null;
	
	void Awake() 
	{
		// RegisterEvent runs here, so only titleBtns entries present at Awake get a click handler.
		rankListDatas = new Dictionary<int, List<LS.CommonRank>>();
		RegisterEvent();
	}
	
	void OnEnable()
	{
		// Re-enabling while the full view is open collapses back to the compact view.
		if (allInfoUiRoot.activeInHierarchy)
		{
			ShowPartInfo();
		}
	}
	
	void OnDisable()
	{
		// Already compact means there is nothing to undo.
		if (partInfoUiRoot.activeInHierarchy)
		{
			return;
		}

		BoxCollider boxCollider = chatSmallUiRoot.GetComponent<BoxCollider>();
		if (boxCollider)
		{
			boxCollider.enabled = true;
		}
		boxCollider = fighting_force_Btn.GetComponent<BoxCollider>();
		if (boxCollider)
		{
			boxCollider.enabled = true;
		}
		boxCollider = m_HeadBtn.GetComponent<BoxCollider>();
		if (boxCollider)
		{
			boxCollider.enabled = true;
		}

		if (UIFunctionRoot.Instance != null)
		{
			UIFunctionRoot.Instance.exhibitPlayerMoveBool = true;
		}

		// The object is being disabled, so the background is placed directly instead of tweened.
		UIHelper.SetVisible(allInfoUiRoot, false);
		UIHelper.SetVisible(partInfoUiRoot, true);
		backgroundUiRoot.transform.localPosition = partInfoPoint;
	}
	
	void Start () 
	{
		// Taken in Start, which runs after Awake and the first OnEnable, from wherever the
		// background sits in the scene.
		partInfoPoint = new Vector3(backgroundUiRoot.transform.localPosition.x, backgroundUiRoot.transform.localPosition.y);
		allInfoPoint = new Vector3(backgroundUiRoot.transform.localPosition.x + 460, backgroundUiRoot.transform.localPosition.y);
		
		// Asks for the RT battle board first so that the compact strip can be built.
		QueryRankList(0);
	}
	
	private void RegisterEvent()
	{
		for (int i = 0; i < titleBtns.Count; ++i)
		{
			UIHelper.AddBtnClickEventListener(titleBtns[i].gameObject, OnClickTitleBtn);
		}
		UIHelper.AddBtnClickEventListener(scalingBtn, OnClickScalingBtn);		
		UIHelper.AddBtnClickEventListener(partInfoUiRoot, OnClickPartInfoBtn);
	}
	
	private void RefreshPartInfoUi()
	{
		// Reads key 0 directly, which throws if the key is absent; its only caller in this class,
		// the RT battle success handler, stores that key just before calling.
		List<LS.CommonRank> dataList = this.rankListDatas[0];
		
		// Children are collected first because DestroyImmediate removes them from the transform at
		// once, which would shift indices during the loop.
		List<GameObject> childs = new List<GameObject>(9);
		for (int i = 0; i < dragPanelTwoRoot.transform.childCount; ++i)
		{
			childs.Add(dragPanelTwoRoot.transform.GetChild(i).gameObject);
		}
		
		foreach (GameObject temp in childs)
		{
			UnityEngine.Object.DestroyImmediate(temp);
		}
		
		// At most nine entries are built; for example, a list of 20 shows only its first nine
		// entries.
		for (int i = 0; i < dataList.Count && i < 9; ++i)
		{
			UIRankHeadItem rankItem = ResourcesLoad.LoadUI_RemovePanel<UIRankHeadItem>();
			if (rankItem != null)
			{
				ResourcesLoad.AddToParent<UIRankHeadItem>(dragPanelTwoRoot.gameObject, rankItem);
				
				rankItem.RefreshUi(dataList[i]);
			}
		}
		
		// The grid is repositioned after all items exist, and then the panel is scrolled back to
		// its start.
		dragPanelTwoRoot.GetComponent<UIGrid>().Reposition();
		dragPanelTwoRoot.ResetPosition();
	}
	
	private void RefreshAllInfoUi()
	{
		List<LS.CommonRank> dataList;
		// With no data yet for the selected tab, the current rows stay in place.
		if (!this.rankListDatas.TryGetValue(this.selectedTitleBtnIndex, out dataList))
		{
			return;
		}
		
		List<GameObject> childs = new List<GameObject>(9);
		for (int i = 0; i < dragPanelRoot.transform.childCount; ++i)
		{
			childs.Add(dragPanelRoot.transform.GetChild(i).gameObject);
		}
		
		foreach (GameObject temp in childs)
		{
			UnityEngine.Object.DestroyImmediate(temp);
		}

		for (int i = 0; i < dataList.Count && i < 9; ++i)
		{
			UIRankListItem rankItem = ResourcesLoad.LoadUI_RemovePanel<UIRankListItem>();
			if (rankItem != null)
			{
				ResourcesLoad.AddToParent<UIRankListItem>(dragPanelRoot.gameObject, rankItem);
				
				rankItem.OnClickMe = OnClickUserBtn;
				rankItem.RefreshUi(dataList[i], this.selectedTitleBtnIndex);
			}
		}
		
		UIPanel dragPanelPanel = dragPanelRoot.GetComponent<UIPanel>();
		// ClickSide is found by name under the panel's parent, and its collider is moved in step
		// with the clip area below.
		BoxCollider boxCollider = dragPanelRoot.transform.parent.FindChild("ClickSide").GetComponent<BoxCollider>();
		bool selfShown = false;
		if (! string.IsNullOrEmpty(PlayerInfo.nickname))
		{
			// The player's own entry is searched for by name across every received entry, not only
			// the nine drawn.
			LS.CommonRank selfData = dataList.Find(data => data.PlayerName == PlayerInfo.nickname);
			if (selfData != null)
			{
				myRank.OnClickMe = OnClickUserBtn;
				myRank.RefreshUi(selfData, this.selectedTitleBtnIndex);

				// The row is pinned once: when it first appears, the clip area and ClickSide
				// collider move up 70 and become 140 shorter to make room for it. The activeSelf
				// check keeps repeat refreshes from shrinking them again.
				if (! myRank.gameObject.activeSelf)
				{
					myRank.gameObject.SetActive(true);

					dragPanelPanel.clipRange += new Vector4(0, 70, 0, -140);
					boxCollider.center += new Vector3(0, 70);
					boxCollider.size += new Vector3(0, -140);
				}
				selfShown = true;
			}
		}
		
		// When the player is absent from the list, the pinned row is hidden and the same offsets
		// are subtracted, restoring the earlier sizes.
		if (!selfShown && myRank.gameObject.activeSelf)
		{
			myRank.gameObject.SetActive(false);

			dragPanelPanel.clipRange -= new Vector4(0, 70, 0, -140);
			boxCollider.center -= new Vector3(0, 70);
			boxCollider.size -= new Vector3(0, -140);
		}

		dragPanelRoot.GetComponent<UIGrid>().Reposition();
		dragPanelRoot.ResetPosition();
	}
	
	private void OnClickUserBtn(int userId)
	{
	}
	
	private void OnClickScalingBtn(GameObject go)
	{
		if (allInfoUiRoot.activeInHierarchy)
		{
			ShowPartInfo();
		}
		else
		{
			ShowAllInfoUi();
		}
	}
	
	private void OnClickPartInfoBtn(GameObject go)
	{
		ShowAllInfoUi();
	}
	
	/// <summary>
	/// Marks only the clicked tab as selected, stores its index, then queries that board; a go
	/// matching no tab leaves the index unchanged and re-queries it.
	/// </summary>
	private void OnClickTitleBtn(GameObject go)
	{
		for (int i = 0; i < titleBtns.Count; ++i)
		{
			if (titleBtns[i].gameObject == go)
			{
				titleBtns[i].isSelected = true;
				selectedTitleBtnIndex = i;
			}
			else
			{
				titleBtns[i].isSelected = false;
			}
		}
		
		QueryRankList(selectedTitleBtnIndex);
	}
	
	private void ShowPartInfo()
	{
		// Already compact, so the tween is not restarted.
		if (partInfoUiRoot.activeInHierarchy)
		{
			return;
		}
		
		BoxCollider boxCollider = chatSmallUiRoot.GetComponent<BoxCollider>();
		if (boxCollider)
		{
			boxCollider.enabled = true;
		}
		boxCollider = fighting_force_Btn.GetComponent<BoxCollider>();
		if (boxCollider)
		{
			boxCollider.enabled = true;
		}
		boxCollider = m_HeadBtn.GetComponent<BoxCollider>();
		if (boxCollider)
		{
			boxCollider.enabled = true;
		}
			
		if (UIFunctionRoot.Instance != null)
		{
			UIFunctionRoot.Instance.exhibitPlayerMoveBool = true;
		}
		
		UIHelper.SetVisible(allInfoUiRoot, false);
		UIHelper.SetVisible(partInfoUiRoot, true);
		// Slides the background from the full-view point back to the compact point over 0.3
		// seconds.
		UIHelper.SetWidgetTweenPosition(backgroundUiRoot, 0.3f, allInfoPoint, partInfoPoint);
	}
	
	private void ShowAllInfoUi()
	{
		if (allInfoUiRoot.activeInHierarchy)
		{
			return;
		}
		
		BoxCollider boxCollider = chatSmallUiRoot.GetComponent<BoxCollider>();
		if (boxCollider)
		{
			boxCollider.enabled = false;
		}
		boxCollider = fighting_force_Btn.GetComponent<BoxCollider>();
		if (boxCollider)
		{
			boxCollider.enabled = false;
		}
		boxCollider = m_HeadBtn.GetComponent<BoxCollider>();
		if (boxCollider)
		{
			boxCollider.enabled = false;
		}
		
		if (UIFunctionRoot.Instance != null)
		{
			UIFunctionRoot.Instance.exhibitPlayerMoveBool = false;
		}

		UIHelper.SetVisible(partInfoUiRoot, false);
		UIHelper.SetVisible(allInfoUiRoot, true);
		UIHelper.SetWidgetTweenPosition(backgroundUiRoot, 0.3f, partInfoPoint, allInfoPoint);

		// Opening the full view always resets to the first tab and requests its data.
		OnClickTitleBtn(titleBtns[0].gameObject);
	}
	
	private void QueryRankList(int type)
	{
		// Only types 0 and 1 are routed; any other type does nothing.
		if (type == 0)
		{
			QueryRTBattleRankList();
		}
		else if (type == 1)
		{
			QueryFightingRankList();
		}
	}
	
	private void OnQueryFightingRankSuccess(LS.MsgQueryFightingRank msg)
	{
		// Each entry is copied field by field into a new CommonRank.
		List<LS.CommonRank> dataList = new List<LS.CommonRank>();
		for(int i = 0; i < msg.rankList.Count; ++i)
		{
			LS.CommonRank tempData = new LS.CommonRank();
			tempData.PicID = msg.rankList[i].PicID;
			tempData.PlayerName = msg.rankList[i].PlayerName;
			tempData.Rank = msg.rankList[i].Rank;
			tempData.Value = msg.rankList[i].Value;
			tempData.Value2 = msg.rankList[i].Value2;
			tempData.VipLV = msg.rankList[i].VipLV;
			dataList.Add(tempData);
		}
		// The fighting board only feeds the full list, so the compact strip is not rebuilt here.
		rankListDatas[1] = dataList;
		if (allInfoUiRoot.activeInHierarchy)
		{
			RefreshAllInfoUi();
		}
	}
	
	private void OnQueryRTBattleRankSuccess(LS.MsgQueryRTBattleRank msg)
	{
		List<LS.CommonRank> dataList = new List<LS.CommonRank>();
		for(int i = 0; i < msg.rankList.Count; ++i)
		{
			LS.CommonRank tempData = new LS.CommonRank();
			tempData.PicID = msg.rankList[i].PicID;
			tempData.PlayerName = msg.rankList[i].PlayerName;
			tempData.Rank = msg.rankList[i].Rank;
			tempData.Value = msg.rankList[i].Value;
			tempData.Value2 = msg.rankList[i].Value2;
			tempData.VipLV = msg.rankList[i].VipLV;
			dataList.Add(tempData);
		}
		// The RT battle board feeds both views, so whichever view is shown is rebuilt.
		rankListDatas[0] = dataList;
		if (allInfoUiRoot.activeInHierarchy)
		{
			RefreshAllInfoUi();
		}
		else
		{
			RefreshPartInfoUi();
		}
	}
	
	private void QueryFightingRankList()
	{

	}
	
	private void QueryRTBattleRankList()
	{
		
	}
}
