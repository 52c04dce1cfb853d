/*
 * Displays one reward cell of the monthly sign-in grid. showItem fills the icon, quality frame,
 * count and VIP double badge from an item template, and showSignTag marks the day as signed. For a
 * new sign-in it plays the stamp tweens, and when the scale tween finishes it shows the received
 * items and closes the board if no missed days remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMonthSignItem : UIBase
{
		public UISprite m_item_icon;
		public UISprite m_item_quality;
		public UILabel m_item_num;
		public GameObject m_sign_tag;
		public GameObject m_black_fg;
		public GameObject VIPDouble;
		List<ItemData> additem;

		public void showItem (int item_templateid, int item_num, int double_level)
		{
				ItemTemplate itemTemplate;
				Item.GetItemTemplate (item_templateid, out itemTemplate);
				// An unknown template id leaves the cell's earlier content unchanged.
				if (itemTemplate == null) {
						return;
				}
				m_item_icon.atlasBundleName = itemTemplate.LoadAtlasName ();
				UIHelper.SetSprite (m_item_icon, itemTemplate.icon);
				UIHelper.SetSprite (m_item_quality, itemTemplate.coloricon);
				m_item_num.text = "*" + item_num.ToString ();
				UIHelper.SetVisible (VIPDouble, double_level > 0);
		}
		
		public void showSignTag (bool Action, List<ItemData> stitem)
		{
				if (Action) {
						additem = stitem;
						m_sign_tag.GetComponent<TweenAlpha> ().enabled = true;
						m_sign_tag.GetComponent<TweenScale> ().enabled = true;
						// showitems clears onFinished when it runs, so it fires once per sign-in.
						EventDelegate.Add (m_sign_tag.GetComponent<TweenScale> ().onFinished, showitems);
				}
				m_black_fg.SetActive (true);
		}
		
		void showitems ()
		{
				GameObject reward = UIManager.ShowUI ("UICommon_GetDrop", false, false);
				reward.GetComponent<UIRecelve> ().ShowItemList (additem);
				m_sign_tag.GetComponent<TweenScale> ().onFinished.Clear ();
				int a;
				bool b;
				int missingCount;
				// Only the missed-day count is used; the other outputs are discarded.
				PlayerInfo.GetMonthSignInfo (out a, out a, out missingCount, out a, out b);
				if (missingCount==0){//领取本月最后一个奖励，自动关闭签到界面，防止遮挡提示框
					GameObject uimonthsign = UIManager.GetUIObject("UIMonthly_Attendance");
						if (uimonthsign!=null){
								uimonthsign.GetComponent<UIMonthSign>().closeUI();
						}
				}
		}
}
