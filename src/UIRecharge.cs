/*
 * Recharge shop window that builds one cell per open IAP product whose where field contains
 * shopRecharge. Clicking a cell starts the platform purchase through WebServer and, only on
 * success, sends MsgRechage for that product to LocalServer. The EVENT_BUY_RECHARGE_PRODUCT event
 * then refreshes the matching cell with the updated product detail.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIRecharge : UIBase,NEventSystem.ffIEventListener
{
	public GameObject m_uiGrid_gameobject;
	/// <summary>
	/// Static list rebuilt in each Start; OnClickCell and OnEvent look cells up in it.
	/// </summary>
	private static List<UIRechargeCell> m_recharge_cells = null;

	public UIRecharge()
	{
	}

	void Start()
	{
		m_recharge_cells = new List<UIRechargeCell> (4);
		foreach (var detail in PlayerInfo_IAP.allProducts) 
		{
			if(!detail.open ||  !detail.where.Contains("shopRecharge"))
				continue;
			var go = ResourcesLoad.LoadUI_RemovePanel<UIRechargeCell>();
			if(go != null)
			{
				ResourcesLoad.AddToParent<UIRechargeCell>(m_uiGrid_gameobject, go);
				go.Show(detail);
				UIHelper.AddBtnClickEventListener(go.gameObject ,OnClickCell);
				m_recharge_cells.Add(go);
			}
		}
		RegisterEvent();
		UIManager.AddEventListener (this);
	}

	void OnDestroy()
	{
		UIManager.DelEventListener (this);
	}

	protected override void RegisterEvent()
	{
	}

	private void OnClickCell(GameObject go)
	{
		for(int i = 0; i < m_recharge_cells.Count; ++i)
		{
			// Finds the clicked cell by comparing GameObjects; the purchase callback captures that
			// cell's product detail.
			if(m_recharge_cells[i] != null && go == m_recharge_cells[i].gameObject)
			{
				var product_detail = m_recharge_cells[i].m_template;
				var iap_config = PlayerInfo_IAP.GetIAP(product_detail.iapId);
				LS.WebServer.Inst.StartIAP(iap_config, product_detail.productName, 
					(success) => {
						if(success)
						{
							LS.LocalServer.Inst.Request(new LS.MsgRechage(product_detail.productId));
						}
					});
			}
		}
	}

	public string ListenerName()
	{
		return GetType().FullName;
	}

	public void OnEvent(string event_name, object event_sender, object event_args)
	{
		if(event_name == "EVENT_BUY_RECHARGE_PRODUCT")
		{
			var product_detail = (C_IAPProductDetail)event_args;
			foreach(var temp in m_recharge_cells)
			{
				// Matches by productId and updates only the first matching cell.
				if(temp.m_template.productId == product_detail.productId)
				{
					temp.Show(product_detail);
					break;
				}
			}
		}
	}
}
