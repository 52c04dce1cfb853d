/*
 * Builds a scrollable grid of discounted gift commodities the first time the object is enabled,
 * ordered by box commodityState descending, and lets the screen buttons filter it by box type.
 * Tapping a cell's tips button opens a purchase panel whose quantity is held between 1 and a
 * remaining-purchase cap. The buy button checks diamonds and sends MsgBuyCommodity for the chosen
 * template and count. ShowBoxTips, the add and sub handlers and OnClickBuyBtn share buy_count,
 * maxBuyCount, price and m_commodityTemplateid, so the panel has to be opened through ShowBoxTips
 * before a purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Discount : MonoBehaviour {
	public GameObject		m_grid_gameobject;
	
	public GameObject		m_tips_gameobject;
	public UIButton			m_closeTips_btn;
	
	[System.Serializable]
	public class MallTips
	{
		public GameObject	root;
		public UILabel		name_label;
		public UILabel		itemCount_label;
		public UILabel		price_label;
		public UILabel		buyCount_label;
		public UIButton		add_btn;
		public UIButton		sub_btn;
		public UIButton		buy_btn;
		public GameObject		buy_btn_label1;
		public GameObject		buy_btn_label2;
		public UILabel		itemName_label;
		public UISprite		itemQuality_sprite;
		public UISprite		itemIcon_sprite;
		public UILabel		itemDesc_label;		
	}
	public MallTips			m_mallTips;
	
	public GameObject		m_MallRoot;
	public BoxCollider		m_box;
	
	[System.NonSerialized]
	public List<UIMallCommodity> m_cells = new List<UIMallCommodity>();
	
	private int buy_count = 1;
	/// <summary>
	/// Cap on buy_count; ShowBoxTips recalculates it for each commodity it opens.
	/// </summary>
	private int maxBuyCount = 5;
	private int price;
	public ScreenBtn m_screenBtn;
	void Awake()
	{
		// Layout comes from a 1280 or 1080 base width: for 1280, x = (1280 - 208) / 2 + 208 = 744
		// and the clip and collider width is 1280 - 248 = 1032; for 1080 they are 644 and 832.
		if(UIRoot.is_16_9)
		{
			int temp = 1280;
			int x = (temp - 208) / 2 + 208;
			temp = temp - 248;
			m_MallRoot.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, temp, 517);
			m_box.size = new Vector2(temp, 517);
			gameObject.transform.localPosition = new Vector2(x, 8);
		}
		else
		{
			int temp = 1080;
			int x = (temp - 208) / 2 + 208;
			temp = temp - 248;
			m_MallRoot.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, temp, 517);
			m_box.size = new Vector2(temp, 517);
			gameObject.transform.localPosition = new Vector2(x, 8);
		}
		m_mallTips.root.transform.position = new Vector2(0, 0);
		m_screenBtn.m_callback = SelectScreen;
		// Screen buttons at indices 2 and 4 are disabled, so those filters cannot be chosen.
		m_screenBtn.m_btnList_btn[2].isEnabled = false;
		m_screenBtn.m_btnList_btn[4].isEnabled = false;
		RegisterEvent();
	}
	
	/// <summary>
	/// Registers the event.
	/// </summary>
	void RegisterEvent()
	{
		// 关闭tips按钮
		UIHelper.AddBtnClickEventListener( m_closeTips_btn, OnClickCloseTipsBtn);
		// 加号按钮
		UIHelper.AddBtnClickEventListener( m_mallTips.add_btn, OnClickAddBtn);
		// 减号按钮
		UIHelper.AddBtnClickEventListener( m_mallTips.sub_btn, OnClickSubBtn);
		// 购买按钮
		UIHelper.AddBtnClickEventListener( m_mallTips.buy_btn, OnClickBuyBtn);
	}
	
	void OnEnable()
	{
		m_tips_gameobject.SetActive(false);
		// The grid is only built while it has no children, so later enables keep the existing
		// cells and m_cells.
		if (m_grid_gameobject.transform.childCount == 0)
		{
			var allTemplates = Mall.GetAllDiscountTemplate();
			List<int> orderTemplates = StoreDynamicInfo.UpdateMallState(new List<int>(allTemplates.Keys), true);
			// OrderByDescending is stable, so commodities with equal commodityState keep the order
			// UpdateMallState returned; one whose item or box template is missing sorts as 0.
			var filterTemplates = orderTemplates.OrderByDescending(key =>
			{
				commodityTemplate keyTemplate = allTemplates[key];
				ItemTemplate keyItem;
				BoxTemplate keyBox;
				if (Item.GetItemTemplate(keyTemplate.itemID, out keyItem)
					&& Mall.GetBoxTemplate(keyItem.subType, out keyBox))
				{
					return keyBox.commodityState;
				}
				return 0;
			});
			foreach (var key in filterTemplates)
			{
				var commodity = allTemplates[key];
				ItemTemplate itemTemplate;
				// Only items of type Item.ItemType_Gift get a cell.
				if (!Item.GetItemTemplate(commodity.itemID, out itemTemplate)
					|| itemTemplate.type != Item.ItemType_Gift)
				{
					continue;
				}
				GameObject cell = ResourcesLoad.LoadUI(ResourcesLoad.rootPath + "UIMallDiscount");
				// A failed load or a missing UIMallCommodity ends the loop, so no later commodity
				// is added.
				if (cell == null) break; 
				UIMallCommodity commodity_cell = cell.GetComponent<UIMallCommodity>();
				if (commodity_cell == null) break; 
				UIPanel uiPanel = cell.GetComponent<UIPanel>();            //Unity3.5 does not support runtime pannel dest,so, delet panel  manually.
				if (uiPanel != null) 
				{
					DestroyImmediate(uiPanel);
				}
				ResourcesLoad.AddToParent(m_grid_gameobject, commodity_cell);
				commodity_cell.Show(key, itemTemplate.subType,ShowBoxTips, commodity.itemID, "Discount");
				
				m_cells.Add(commodity_cell);
			}
		}
		
		UIHelper.SetVisible(m_screenBtn, true);
	}
	
	void OnDisable()
	{
		UIHelper.SetVisible(m_screenBtn, false);
	}
	
	/// <summary>
	/// boxType -1 shows every cell, any other value only cells whose m_boxType matches. All cells
	/// are hidden first, then the grid is repositioned and the drag panel reset, so the visible
	/// ones are packed from the start.
	/// </summary>
	private void SelectScreen(int boxType)
	{
		foreach (UIMallCommodity commodity in m_cells)
		{
			UIHelper.SetVisible<UIMallCommodity>(commodity, false);
		}
		foreach (UIMallCommodity commodity in m_cells)
		{
			if (commodity.m_boxType == boxType || boxType == -1)
			{
				UIHelper.SetVisible<UIMallCommodity>(commodity, true);
			}
		}
		m_grid_gameobject.GetComponent<UIGrid>().Reposition();
		m_MallRoot.GetComponent<UIDraggablePanel>().ResetPosition();
	}
	
	/// <summary>
	/// Set by ShowBoxTips and read by OnClickBuyBtn; -1 means no cell matched the clicked button.
	/// </summary>
	private int m_commodityTemplateid = -1;
	// 显示对应箱子的物品tips
	/// <summary>
	/// 显示详细信息.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	void ShowBoxTips( GameObject go)
	{
		m_tips_gameobject.SetActive(true);
		
		m_commodityTemplateid = -1;
		int boxTemplateid = -1;
		int boxItemid = -1;

		foreach (UIMallCommodity commodity in m_cells)
		{
			if (commodity.m_tips_btn.gameObject == go)
			{
				m_commodityTemplateid = commodity.m_commodityTemplateid;
				boxTemplateid = commodity.m_boxTemplateid;
				boxItemid = commodity.m_boxItemid;
				break;
			}
		}
		
		commodityTemplate commTemplate;  //当前商品的模板
		BoxTemplate boxTemplate;  //商品的模板里添加的物品子类型
		// If no cell matched or a template lookup fails, the panel still opens and keeps whatever
		// its labels last showed.
		if (m_commodityTemplateid != -1 && Mall.GetDiscountTemplate(m_commodityTemplateid, out commTemplate)
			&& Mall.GetBoxTemplate(boxTemplateid, out boxTemplate) )
		{			
			UIHelper.SetLabelText(m_mallTips.name_label, boxTemplate.name);
			UIHelper.SetLabelText(m_mallTips.itemCount_label , boxTemplate.count[0] + "~" + boxTemplate.count[1]);
			
			ItemTemplate itemTemplate;  //箱子对应物品
			if (Item.GetItemTemplate(boxItemid, out itemTemplate))
			{
				UIHelper.SetLabelText(m_mallTips.itemName_label, itemTemplate.name);
				UIHelper.SetSprite(m_mallTips.itemQuality_sprite, itemTemplate.coloricon);
				UIHelper.SetSprite(m_mallTips.itemIcon_sprite, itemTemplate.icon);
				UIHelper.SetLabelText(m_mallTips.itemDesc_label, LanguageParser.TranslateLanguageID( itemTemplate.desc) );
			}
			buy_count = 1;
			price = commTemplate.sellprice;
			maxBuyCount = commTemplate.purchaseRestrictions;
			// purchaseRestrictions -1 gives a fixed cap of 5; otherwise the cap is the restriction
			// minus the count MallDiscountInfo records, e.g. 3 - 1 = 2.
			if (maxBuyCount == -1)
			{
				maxBuyCount = 5;
			}
			else
			{
				int haveSellCount;
				if (PlayerInfo.MallDiscountInfo.TryGetValue(m_commodityTemplateid, out haveSellCount))
				{
					maxBuyCount -= haveSellCount;
				}
			}
			setButCount();
		}
	}
	
	/// <summary>
	/// Clamps buy_count and sets the button states. The checks run in order: a cap of 0 disables
	/// all three buttons and swaps to the second buy label, and the lower bound of 1 is tested
	/// before the cap.
	/// </summary>
	void setButCount()
	{
		if(maxBuyCount == 0)
		{
			m_mallTips.sub_btn.isEnabled = false;
			UISprite subSprite = m_mallTips.sub_btn.GetComponent<UISprite>();
			UIHelper.SetSprite(subSprite, "jianhao_off");
			m_mallTips.add_btn.isEnabled = false;
			UISprite addSprite = m_mallTips.add_btn.GetComponent<UISprite>();
			UIHelper.SetSprite(addSprite, "jiahao_off");
			m_mallTips.buy_btn.isEnabled = false;
			UISprite buySprite = m_mallTips.buy_btn.GetComponent<UISprite>();
			UIHelper.SetSprite(buySprite, "Btn_Gray");
			m_mallTips.buy_btn_label1.SetActive(false);
			m_mallTips.buy_btn_label2.SetActive(true);
		}
		else if(buy_count <= 1)
		{
			buy_count = 1;
			m_mallTips.sub_btn.isEnabled = false;
			UISprite subSprite = m_mallTips.sub_btn.GetComponent<UISprite>();
			UIHelper.SetSprite(subSprite, "jianhao_off");
			m_mallTips.add_btn.isEnabled = true;
			UISprite addSprite = m_mallTips.add_btn.GetComponent<UISprite>();
			UIHelper.SetSprite(addSprite, "jiahao");
			m_mallTips.buy_btn.isEnabled = true;
			UISprite buySprite = m_mallTips.buy_btn.GetComponent<UISprite>();
			UIHelper.SetSprite(buySprite, "Ten_Buy");
			m_mallTips.buy_btn_label1.SetActive(true);
			m_mallTips.buy_btn_label2.SetActive(false);
		}
		else if(buy_count >= maxBuyCount)
		{
			buy_count = maxBuyCount;
			m_mallTips.sub_btn.isEnabled = true;
			UISprite subSprite = m_mallTips.sub_btn.GetComponent<UISprite>();
			UIHelper.SetSprite(subSprite, "jianhao");
			m_mallTips.add_btn.isEnabled = false;
			UISprite addSprite = m_mallTips.add_btn.GetComponent<UISprite>();
			UIHelper.SetSprite(addSprite, "jiahao_off");
			m_mallTips.buy_btn.isEnabled = true;
			UISprite buySprite = m_mallTips.buy_btn.GetComponent<UISprite>();
			UIHelper.SetSprite(buySprite, "Ten_Buy");
			m_mallTips.buy_btn_label1.SetActive(true);
			m_mallTips.buy_btn_label2.SetActive(false);
		}
		else
		{
			m_mallTips.sub_btn.isEnabled = true;
			UISprite subSprite = m_mallTips.sub_btn.GetComponent<UISprite>();
			UIHelper.SetSprite(subSprite, "jianhao");
			m_mallTips.add_btn.isEnabled = true;
			UISprite addSprite = m_mallTips.add_btn.GetComponent<UISprite>();
			UIHelper.SetSprite(addSprite, "jiahao");
			m_mallTips.buy_btn.isEnabled = true;
			UISprite buySprite = m_mallTips.buy_btn.GetComponent<UISprite>();
			UIHelper.SetSprite(buySprite, "Ten_Buy");
			m_mallTips.buy_btn_label1.SetActive(true);
			m_mallTips.buy_btn_label2.SetActive(false);
		}
		UIHelper.SetLabelText(m_mallTips.buyCount_label, string.Format(LanguageParser.TranslateLanguageID("mall_buy_count"), buy_count));
		// Shows unit price times count, e.g. 30 * 3 = 90.
		UIHelper.SetLabelText(m_mallTips.price_label, (price*buy_count).ToString());
	}
	
	void OnClickCloseTipsBtn(GameObject go)
	{
		m_tips_gameobject.SetActive(false);
	}
	
	void OnClickAddBtn(GameObject go)
	{
		// Add and sub change the count first and rely on setButCount to pull it back into range.
		buy_count ++;
		setButCount();
	}
	
	void OnClickSubBtn(GameObject go)
	{
		buy_count --;
		setButCount();
	}
	
	void OnClickBuyBtn(GameObject go)
	{
		// Returns with the panel still open when check_money rejects price * buy_count diamonds.
		if (!PlayerInfo.check_money((int)CURRENCY_ITEM_ID.DIAMOND, price * buy_count))
			return;
		
		LS.LocalServer.Inst.Request( new LS.MsgBuyCommodity(m_commodityTemplateid, buy_count));
		m_tips_gameobject.SetActive(false);
	}
	
	/// <summary>
	/// Forwards to refreshBuyCount on each cell built by OnEnable.
	/// </summary>
	public void refreshCell()
	{
		foreach (UIMallCommodity cell in m_cells)
		{
			cell.refreshBuyCount();
		}
	}
}
