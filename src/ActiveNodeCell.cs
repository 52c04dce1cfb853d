/*
 * Fills one activity panel cell in one of two modes. In the single-entry mode, Show and
 * refreshstate lay out up to four reward items and style one action button by take status. In the
 * list mode, ShowLevelAward and ShowLoginAward clear the cell through initShowTasks and fill a
 * grid with reward cells whose callbacks send take requests to the local server. The static
 * get*State methods test the same takeable conditions without touching the UI. m_btn_cell must be
 * assigned before any display method runs, because each one sets its red dot.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ActiveNodeCell : MonoBehaviour {
	public UITexture m_bg_texture;

	[HideInInspector]
	public string bg_texture_name;
	[HideInInspector]
	public bool bg_texture_checked;

	[System.Serializable]
	public class AC_Items
	{
		public UISprite	itemBG	;
		public UISprite itemIcon;
		public UILabel	itemName;
		public UILabel itemNum;
	}
	[System.Serializable]
	public class ActiveType
	{
		public UIButton	btn;
		public UILabel	btn_label;
		public UISprite  btn_sprite;
		[HideInInspector]
		public int	welfareID;
		[HideInInspector]
		public int	state;
		[HideInInspector]
		public string	go;
		public GameObject itemNode;
		public ActiveNodeCell.AC_Items[]	items;
	}
	public ActiveNodeCell.ActiveType m_active;
	public GameObject m_show2Node_gameobject;
	public GameObject m_cellNode_Grid_gameobject;
	/// <summary>
	/// Set by initShowTasks; while true, refreshstate leaves the button alone. Nothing here sets it
	/// back to false.
	/// </summary>
	private bool ishow2 = false;

	[HideInInspector]
	public ActiveButtonCell m_btn_cell;

	public void Show(C_WelfareData welfareData) 
	{
		bg_texture_name = welfareData.config.bg;
		bg_texture_checked = false;

		// Always walks four slots, so m_active.items needs at least four entries; slots past the
		// configured item count are hidden. A slot whose template lookup fails stays active with
		// its earlier sprites and labels.
		for (int i=0;i<4;i++){
			ActiveNodeCell.AC_Items itemAC = m_active.items[i];
			if(i<welfareData.config.items.Count){
				itemAC.itemBG.gameObject.SetActive(true);
				ItemTemplate iitem = null;
				Item.GetItemTemplate(welfareData.config.items[i].id, out iitem);
				if(iitem == null) continue;
				UIHelper.SetSprite(itemAC.itemBG, iitem.coloricon);
				UIHelper.SetSprite(itemAC.itemIcon, iitem.icon);
				UIHelper.SetLabelText(itemAC.itemNum, welfareData.config.items[i].number.ToString());
				UIHelper.SetLabelText(itemAC.itemName, iitem.name);
				// Overwritten for each filled slot, so the last one decides the offset: with three
				// items the node ends at x = -57.5 * 2 = -115.
				m_active.itemNode.transform.localPosition = new Vector3(-57.5f*i,134);
			}else{
				itemAC.itemBG.gameObject.SetActive(false);
			}
		}
		m_active.welfareID 	= welfareData.config.welfareId;
		m_active.state 			= welfareData.takeStatus;
		m_active.go				= welfareData.config.go;
		
		setBtnLabel(m_active.btn,m_active.btn_label, m_active.btn_sprite, m_active.state);

		// active bg load
		if( !bg_texture_checked){
			// Because bg_texture_checked was cleared above, this load runs on every Show; the flag
			// only records whether the last load found a texture, and a miss keeps the previous
			// mainTexture.
			Texture2D texture = Resources.Load("Atlases/Texture/"+welfareData.config.bg, typeof(Texture2D)) as Texture2D;
			if(texture != null){
				bg_texture_checked = true;
				m_bg_texture.mainTexture = texture;
			}
		}
	}

	/// <summary>
	/// Looks up the stored welfare id again and restyles the button; if the id is no longer listed,
	/// the old state is restyled.
	/// </summary>
	public void refreshstate()
	{
		if(!ishow2){
			List<C_WelfareData> welfaredatas = PlayerInfo_Welfare.listWelfareDatas;
			foreach(C_WelfareData welfaredata in welfaredatas){
				if(welfaredata.config.welfareId ==  m_active.welfareID){
					m_active.state = welfaredata.takeStatus;
					break;
				}
			}
			setBtnLabel(m_active.btn,m_active.btn_label, m_active.btn_sprite, m_active.state);
		}
	}

	/// <summary>
	/// True only after the tutorial step is finished and some entry other than welfare id 100 has
	/// takeStatus 2, the status setBtnLabel marks with the red dot; an empty list gives false.
	/// </summary>
	public static bool getActiveState()
	{
		List<C_WelfareData> welfaredatas = PlayerInfo_Welfare.listWelfareDatas;
		if (PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1103_BuySniper, 1))
		{
			for(int i=0;i<welfaredatas.Count;i++)
			{
				if (welfaredatas[i].takeStatus == 2 && welfaredatas[i].config.welfareId != 100)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Clears the red dot first so only state 2 leaves it on. States -1 and 2 show an enabled
	/// button, 1 a disabled gray one, and 0 hides the button and item node; any other value changes
	/// only the red dot.
	/// </summary>
	private void setBtnLabel(UIButton btn,UILabel btnlabel,UISprite btnsprite, int state)
	{
		m_btn_cell.setRedDot(false);
		switch(state){
			case -1:
			btn.gameObject.SetActive(true);
			btn.isEnabled = true;
			UIHelper.SetLabelText(btnlabel, LanguageParser.TranslateLanguageID("06900043"));
			if(m_active.welfareID == 100){
				UIHelper.SetLabelText(btnlabel, LanguageParser.TranslateLanguageID("99990044"));
			}
			UIHelper.SetSprite(btnsprite, "Ten_Buy");
			m_bg_texture.gameObject.SetActive(true);
			m_active.itemNode.gameObject.SetActive(true);
			break;
			case 0:
			btn.gameObject.SetActive(false);
			m_bg_texture.gameObject.SetActive(true);
			m_active.itemNode.gameObject.SetActive(false);
			break;
			case 1:
			btn.gameObject.SetActive(true);
			btn.isEnabled = false;
			UIHelper.SetLabelText(btnlabel, LanguageParser.TranslateLanguageID("99990058"));		
			UIHelper.SetSprite(btnsprite, "Btn_Gray");
			btnlabel.effectStyle = UILabel.Effect.Shadow;
			btnlabel.effectDistance = new Vector2(1,1);
			btnlabel.effectColor = new Color(1,1,1);
			m_bg_texture.gameObject.SetActive(true);
			m_active.itemNode.gameObject.SetActive(false);
			break;
			case 2:
			btn.gameObject.SetActive(true);
			btn.isEnabled = true;
			UIHelper.SetLabelText(btnlabel, LanguageParser.TranslateLanguageID("06000003"));		
			UIHelper.SetSprite(btnsprite, "Ten_Buy");
			m_bg_texture.gameObject.SetActive(true);
			m_active.itemNode.gameObject.SetActive(true);
			// set red dot 
			m_btn_cell.setRedDot(true);
			break;
		}
	}

	/// <summary>
	/// Children are destroyed from the last index down because DestroyImmediate removes each at
	/// once, which would shift later indices in a forward loop.
	/// </summary>
	void initShowTasks()
	{
		ishow2 = true;
		UIHelper.SetVisible(m_active.btn,false);
		UIHelper.SetVisible(m_active.itemNode,false);
		UIHelper.SetVisible(m_bg_texture.gameObject,false);
		UIHelper.SetVisible(m_show2Node_gameobject,true);

		for(int i=m_cellNode_Grid_gameobject.transform.childCount-1;i>=0;--i)
			GameObject.DestroyImmediate(m_cellNode_Grid_gameobject.transform.GetChild(i).gameObject);
	}

	public void ShowLevelAward()
	{
		// set red dot 

		m_btn_cell.setRedDot(false);

		initShowTasks();
		// Sorts false before true and then by level, so untaken awards come first in level order
		// and taken ones follow.
		var data = from item in PlayerInfo.getLevelAward() 
				   orderby (item.Value) , item.Key.level
				   select item;
		foreach(KeyValuePair<LevelAwardData,bool> kvp in data)
		{
			LevelAwardData lad = kvp.Key;
			bool isTaken = kvp.Value;
			UIreach_reward_cell cell = ResourcesLoad.LoadUI_RemovePanel<UIreach_reward_cell>();
			ResourcesLoad.AddToParent(m_cellNode_Grid_gameobject,cell);
			// 2 is taken, 0 reached but untaken, 1 not reached: at player level 20, an untaken
			// level-15 award is 0 and a level-25 one is 1.
			int type = isTaken ? 2 :  (PlayerInfo.level >= (int)lad.level? 0 :1);
			if(type == 0)
			{
				// set red dot 
				m_btn_cell.setRedDot(true);
			}
			cell.show(string.Format(LanguageParser.TranslateLanguageID("id#361"),lad.level),lad.awards,type ,lad.level );
			cell.m_callBack = TakeLevelAward;
		}
		m_cellNode_Grid_gameobject.GetComponent<UIGrid>().Reposition();
	}
	void TakeLevelAward(int level)
	{
		LS.LocalServer.Inst.Request(new LS.MsgTakeLevelAward(level));
	}

	// level award red dot
	public static bool getLevelState()
	{
		// Same type rule as ShowLevelAward; returns at the first award of type 0.
		Dictionary<LevelAwardData,bool>  _levelAwards = PlayerInfo.getLevelAward();
		foreach(KeyValuePair<LevelAwardData,bool> kvp in _levelAwards)
		{
			LevelAwardData lad = kvp.Key;
			bool isTaken = kvp.Value;
			int type = isTaken ? 2 :  (PlayerInfo.level >= (int)lad.level? 0 :1);
			if(type == 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Day i is reached once SignInInfo.ReachedDay() &gt;= i. Bit i-1 of TakeSignInData marks it
	/// taken, so day 3 tests mask 1 &lt;&lt; 2 = 4.
	/// </summary>
	public static bool getLoginState()
	{
		// Days run from 1 to the entry count inclusive; a day missing from SignInInfo is skipped.
		for (int i = 1; i < SignInInfo.GetSignInfoData().Count+1; i++) {
			SignInData data = null;
			if (SignInInfo.TryGetValue( i, out data) && SignInInfo.ReachedDay() >= i)
			{
				if ((PlayerInfo.TakeSignInData & 1 << i-1) > 0)
				{
				}
				else
				{
					return true;
				}
			}
			else
			{
			}
		}
		return false;
	}

	public void ShowLoginAward()
	{
		// set red dot 
		m_btn_cell.setRedDot(false);
		
		initShowTasks();
		int count = 0;
		// Three passes set the grid order: reached untaken days as type 0 with the red dot, then
		// unreached days as type 1, then reached taken days as type 2.
		for (int i = 1; i < SignInInfo.GetSignInfoData().Count+1; i++) 
		{
			SignInData data = null;
			if (SignInInfo.TryGetValue( i, out data) && SignInInfo.ReachedDay() >= i)
			{
				if ((PlayerInfo.TakeSignInData & 1 << i-1) > 0)
				{
				}
				else
				{
					UIreach_reward_cell cell = ResourcesLoad.LoadUI_RemovePanel<UIreach_reward_cell>();
					if(cell!=null) {
						ResourcesLoad.AddToParent(m_cellNode_Grid_gameobject,cell);
						count++;
						cell.show(string.Format(LanguageParser.TranslateLanguageID("id#362"),i),data.items,0,i);
						cell.m_callBack = GetSignInItem;
						// set red dot 
						m_btn_cell.setRedDot(true);
					}
				}
			}
			else
			{
			}
		}

		for (int i = 1; i < SignInInfo.GetSignInfoData().Count+1; i++) 
		{
			SignInData data = null;
			if (SignInInfo.TryGetValue( i, out data))
			{
				if (SignInInfo.ReachedDay() < i)
				{
					UIreach_reward_cell cell = ResourcesLoad.LoadUI_RemovePanel<UIreach_reward_cell>();
					if(cell!=null) {
						ResourcesLoad.AddToParent(m_cellNode_Grid_gameobject,cell);
						count++;
						cell.show(string.Format(LanguageParser.TranslateLanguageID("id#362"),i),data.items,1,i);
						cell.m_callBack = GetSignInItem;
					}
				}
			}
		}
		
		for (int i = 1; i < SignInInfo.GetSignInfoData().Count+1; i++) 
		{
			SignInData data = null;
			if (SignInInfo.TryGetValue( i, out data) && SignInInfo.ReachedDay() >= i)
			{
				if ((PlayerInfo.TakeSignInData & 1 << i-1) > 0)
				{
					UIreach_reward_cell cell = ResourcesLoad.LoadUI_RemovePanel<UIreach_reward_cell>();
					if(cell!=null) {
						ResourcesLoad.AddToParent(m_cellNode_Grid_gameobject,cell);
						count++;
						cell.show(string.Format(LanguageParser.TranslateLanguageID("id#362"),i),data.items,2,i);
						cell.m_callBack = GetSignInItem;
						
					}
				}
				else
				{
				}
			}
			else
			{
			}
		}		
		m_cellNode_Grid_gameobject.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Every sign-in cell uses this callback; the index it receives is not put into the request.
	/// </summary>
	void GetSignInItem(int index)
	{
		LS.MsgSevenSign msg = new LS.MsgSevenSign();
		LS.LocalServer.Inst.Request(msg);
	}
}
