/*
 * Upgrades an armor piece and drives the follow-up UI. Request checks the cost locally: diamonds
 * when currencyType is 1, materials when it is -1, and nothing for other values. It then asks the
 * armor module to upgrade, refreshes the armor screen, advances the two-step armor tutorial, and
 * shows a power-gain popup if combat power rose. OneKeyUpgradeAsync instead runs an in-app
 * purchase; on success it records the recharge and performs a one-key upgrade.
 */
using LS;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Protocol_UpgradeArmor
{
	public  static UIArmorPartOrganize m_ArmorPartOrganize = null;
	public static UIArmor armorUI;

    public Protocol_UpgradeArmor() { }

    public static bool Request(int tid, int currencyType = -1)
    {
		// 扣除物品前，请先检查当前玩家物品是否满足
		if( currencyType == 1)
        {
            int costDiamonds = PlayerInfo_Armor.GetArmorData(tid).NextLevelInfo.LevelUpDiamonds;
            if (!PlayerInfo.check_money(PlayerInfo.Currency.Diamond, costDiamonds, true))
            {
                return false;
            }
        }
        else if (currencyType == -1)
        {
            IEnumerable<KeyValuePair<int, int>> requirements = PlayerInfo_Armor.GetArmorData(tid).NextLevelInfo.LevelUpRequirements;
            if (!PlayerInfo.CheckItems(requirements, true))     // 检查不通过
            {
                return false;       // 不够升级的材料...
            }
        }

        // 请求后台数据开始---------------------------------------------
        if (!LSArmorModule.Instance.UpgradeArmor(tid ,currencyType))
        {
            return false;
        }
        //请求结束------------------------------------------------------

        // 当前盔甲升级完成！
        if (armorUI != null)
        {
            // The refresh step runs only while the static armorUI is set. It reads the part
            // organizer through its own static instance, not through m_ArmorPartOrganize.
            UIArmorPartOrganize.m_UIArmorPartOrganize.ShowObjectItemInfo(UIArmorPartOrganize.m_UIArmorPartOrganize.m_NewArmorTid);
            armorUI.RefreshAllArmorPartUI();
            armorUI.RefreshArmorRedDot();
        }

        // First tutorial step: once the first armor in show order reaches level 3, the tutorial is
        // marked finished and the second step is flagged. If the second piece can level up, the
        // part organizer closes. The second button's sprites and labels are then raised above the
        // first button's, and the tutorial pointer is reparented onto the second button so it
        // draws on top. If the second armor has no data, the pointer and collider are hidden
        // instead.
        if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_Armor))
        {
            ArmorLevelData data = PlayerInfo_Armor.GetArmorData(PlayerInfo_Armor.listArmorShowOrder[0]);
            if (data != null && data.level >= 3)
            {
                PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_2102_Armor);
                UIArmor.m_UIArmor.m_IsNeedSecTutorail = true;
                data = null;
                data = PlayerInfo_Armor.GetArmorData(PlayerInfo_Armor.listArmorShowOrder[1]);
                if (data != null)
                {
                    if (PlayerInfo_Armor.IsArmorCanLevelUp(PlayerInfo_Armor.listArmorShowOrder[1]))
                    {
                        UIArmorPartOrganize.m_UIArmorPartOrganize.DestroySelf();
                        UISprite part1_bk = UIArmor.m_UIArmor.armorPartBtnList[0].transform.FindChild("part1_bk").GetComponent<UISprite>();
                        part1_bk.depth = 8;
                        part1_bk.transform.FindChild("part1_Icon").GetComponentInChildren<UISprite>().depth = 9;
                        UIArmor.m_UIArmor.armorPartBtnList[0].GetComponentInChildren<UILabel>().depth = 14;
                        UIArmor.m_UIArmor.armorPartBtnList[0].transform.FindChild("Label").GetComponent<UILabel>().depth = 8;
                        UISprite part2_bk = UIArmor.m_UIArmor.armorPartBtnList[1].transform.FindChild("part2_bk").GetComponent<UISprite>();
                        part2_bk.depth = 32;
                        part2_bk.transform.FindChild("part2_Icon").GetComponentInChildren<UISprite>().depth = 33;
                        UIArmor.m_UIArmor.armorPartBtnList[1].GetComponentInChildren<UILabel>().depth = 34;
                        UIArmor.m_UIArmor.armorPartBtnList[1].transform.FindChild("Label").GetComponent<UILabel>().depth = 34;
                        UIArmor.m_UIArmor.m_TutorialClick.m_TutorialClickRoot.transform.parent = UIArmor.m_UIArmor.armorPartBtnList[1].gameObject.transform;
                        UIArmor.m_UIArmor.m_TutorialClick.m_TutorialClickRoot.transform.localPosition = Vector3.zero;
                        UIHelper.SetVisible(UIArmor.m_UIArmor.m_TutorialClick.m_TutorialClickRoot, true);
                    }
                    
                }
                else
                {
                    UIHelper.SetVisible(UIArmor.m_UIArmor.m_TutorialClick.m_TutorialClickRoot, false);
                    UIHelper.SetVisible(UIArmor.m_UIArmor.m_BoxCollider, false);
                }
                
            }
        }
        else if (UIArmor.m_UIArmor.m_IsNeedSecTutorail)    //需要第二次的部位强化新手引导
        {
            ArmorLevelData data = PlayerInfo_Armor.GetArmorData(PlayerInfo_Armor.listArmorShowOrder[1]);
            if (data != null && data.level >= 3)
            {
                UIArmor.m_UIArmor.m_IsNeedSecTutorail = false;
                UISprite part2_bk = UIArmor.m_UIArmor.armorPartBtnList[1].transform.FindChild("part2_bk").GetComponent<UISprite>();
                part2_bk.depth = 8;
                part2_bk.transform.FindChild("part2_Icon").GetComponentInChildren<UISprite>().depth = 9;
                UIArmor.m_UIArmor.armorPartBtnList[1].GetComponentInChildren<UILabel>().depth = 14;
                UIArmor.m_UIArmor.armorPartBtnList[1].transform.FindChild("Label").GetComponent<UILabel>().depth = 8;
            }
        }


		// 检查玩家战斗力是否提升了...
		int preTotalPower = PlayerInfo.GetPlayerFightingForceTemp;
		int curTotalPower = PlayerInfo.GetPlayerFightingForce(true);
		PlayerInfo.GetPlayerFightingForceTemp = curTotalPower;

		if (curTotalPower > preTotalPower)
		{
			//检查当前战斗力是否有提升，如果有且大于过去战斗力，则弹出战斗力提升窗口
			GameObject uiRankPowerObj; // 战文力排名提升界面
			uiRankPowerObj =UIManager.ShowUI("UIRank_PVP_Power_Root",false);
			UIRankPVPPower comp = uiRankPowerObj.GetComponent<UIRankPVPPower>();
			comp.ShowScore(preTotalPower, curTotalPower);
		}

        return true;
    }

    public static void OneKeyUpgradeAsync(Action done, Action fail = null)
    {
		C_IAPProductDetail product_detail = PlayerInfo_IAP.GetProduct( PlayerInfo_IAP.PRODUCT_ID_ARMOR_MAX );
		C_IAP_Config ic = product_detail != null ? PlayerInfo_IAP.GetIAP( product_detail.iapId ) : null;

		WebServer.Inst.StartIAP( ic, product_detail.productName, delegate(bool success) 
		{
			if( success )
			{
				// After a successful purchase, the recharge message is sent before the upgrade,
				// then done runs; fail is optional and runs only on failure.
				LocalServer.Inst.Request( new MsgRechage( product_detail.productId ) );
				LSArmorModule.Instance.OneKeyUpgrade( null );
                done();
			}
			else if( fail != null )
			{
				fail();
			}
		});
    }
}
