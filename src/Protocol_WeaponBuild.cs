/*
 * Weapon upgrade requests and their UI updates. Star-up and advance each check the local cost,
 * call the weapon module, then notify any open UI; their async versions accept only currency type
 * 1 and report through done or fail. Equipping swaps hands or puts a weapon into a slot,
 * broadcasts the equipped-weapon change, and shows the power popup when power rose. The full
 * upgrade is bought through an in-app purchase.
 */
using LS;
using System;
using UnityEngine;

public class Protocol_ImproveWeapon
{
    public Protocol_ImproveWeapon() { }

    public static bool Request(int oid)
    {
        if (!PlayerInfo.CheckItems(PlayerInfo.GetWeaponData(oid).StarUpRequrirements, true))
        {
            return false;
        }

        // Currency type 0 is passed here; the diamond path in ImproveUpAsync passes 1.
        if (!LSWeaponModule.Inst.StarUp(oid, 0))
        {
            return false;
        }

        // Stops the number display on the power popup if it is open.
        GameObject go = UIManager.GetUIObject("UIRank_PVP_Power_Root");
        if (go)
        {
            go.GetComponent<UIRankPVPPower>().stopShowNum();
        }
        UIManager.TriggerEventListener("EVENT_UI_WEAPON_REBUILD_STAR_UP", null, null);

        return true;
    }

     public static void ImproveUpAsync(int oid, int currencyType, Action done, Action  fail = null)
     {

         // Any currency type other than 1 throws before any check is made.
         if (currencyType != 1)
             throw new NotImplementedException();
         int needDiamond = PlayerInfo.GetWeaponData(oid).StarUpDiamond;
         if (!PlayerInfo.check_money(PlayerInfo.Currency.Diamond, needDiamond, true))
         {
             if (fail != null)
             {
                 fail();
             }
             return ;
         }
         // The StarUp result is not checked, so done runs once the diamond check passes.
         LSWeaponModule.Inst.StarUp(oid, currencyType);
         done();
     }
}

public class Protocol_AdvanceWeapon
{
    public Protocol_AdvanceWeapon() { }

    public static bool Request(int oid, int targetLevel = 0, int currency_type = 0, int currency_param = 0)
    {
        if( !PlayerInfo.CheckItems(PlayerInfo.GetWeaponData(oid).AdvanceUpRequirements, true))
        {
            return false;
        }
		
		// The popup's number display stops before the module call, even if that call then fails.
		GameObject go = UIManager.GetUIObject("UIRank_PVP_Power_Root");
		if( go )
		{
			go.GetComponent<UIRankPVPPower>().stopShowNum();
		}
		
        // A positive targetLevel uses the multi-level advance with the given currency; otherwise
        // one step is taken with currency 0. Either way, the earlier material check used the
        // single-step requirements.
        if (targetLevel > 0)
        {
            if (!LSWeaponModule.Inst.AdvanceUpTargetLevel(oid, targetLevel, currency_type, currency_param))
            {
                return false;
            }
        }
        else if (!LSWeaponModule.Inst.AdvanceUp(oid, 0))
        {
            return false;
        }
        GameObject UI_equipOBJ = UIManager.GetUIObject("UIEquipRebuilds");
        if (UI_equipOBJ != null)
        {
            UIEquipRebuilds UIEquip = UI_equipOBJ.GetComponent<UIEquipRebuilds>();
            if (UIEquip != null)
            {
                UIEquip.OnClickAdvBtnSuccess();
            }
        }

        return true;
    }
    public static void AdvanceUpAsync(int oid, int currencyType, Action done, Action fail = null)
    {

        if (currencyType != 1)
            throw new NotImplementedException();
        int needDiamond = PlayerInfo.GetWeaponData(oid).AdvanceUpDiamond;
		if( !PlayerInfo.check_money(PlayerInfo.Currency.Diamond, needDiamond, true) )
        {
            if (fail != null)
            {
                fail();
            }
            return;
        }
        // As with star-up, the module result is ignored and done follows the diamond check.
        LSWeaponModule.Inst.AdvanceUp(oid, currencyType);
        done();
    }
}

public class Protocol_SetEquipedWeapon
{
    public Protocol_SetEquipedWeapon() { }

    /// <summary>
    /// 切换（装备的）主武器和副武器，本地数据不通知到服务器
    /// </summary>
    public static bool Switch()
    {
        // Swaps the main and secondary weapons in local data only, and raises the change event
        // only if the swap succeeds.
        if (!LSWeaponModule.Inst.SwitchHand())
        {
            return false;
        }
        PlayerInfo.Instance.TriggerEventListener("EVENT_EQUIPPED_WEAPON_CHANGED", null, null);

        return true;
    }
    /// <summary>
    /// 装备武器,或将武器从空位卸下来。
    /// </summary>
    /// <param name="weaponID">Weapon I.</param>
    /// <param name="target">eWeaponEquitedTarget枚举值.</param>
    public static bool Request(int weaponID, int target)
    {
        // Unknown weapon IDs return false; the target slot value is passed through unchecked.
        WeaponData w = LSWeaponModule.Inst.GetWeapon(weaponID);
        if(w == null)
        {
            return false;
        }
        LS.LSWeaponModule.Inst.SetEquippedWeapon(target, w);

        GameObject go = UIManager.GetUIObject("WeaponChangeCLT");
        if (go != null)
        {
            go.GetComponent<UIWeaponChangeCLT>().OnResponseSuccessful();
        }


		// 检查当前战斗力是否有提升，如果有且大于过去战斗力，则弹出战斗力提升窗口
		int preTotalPower = PlayerInfo.GetPlayerFightingForceTemp;
		// Same power comparison as the armor upgrade: the temp value is replaced with current
		// power so the next call compares against it.
		int curTotalPower = PlayerInfo.GetPlayerFightingForce(true);
		PlayerInfo.GetPlayerFightingForceTemp = curTotalPower;
		
		if (curTotalPower > preTotalPower)
		{
			GameObject uiRankPowerObj;
			uiRankPowerObj =UIManager.ShowUI("UIRank_PVP_Power_Root", true, false);
			UIRankPVPPower comp = uiRankPowerObj .GetComponent<UIRankPVPPower>();
			comp.ShowScore(preTotalPower, curTotalPower);
		}

        // The equipped-weapon event fires on every successful call, whether or not power rose.
        PlayerInfo.Instance.TriggerEventListener("EVENT_EQUIPPED_WEAPON_CHANGED", null, null);

		return true;
	}
}

public static class Protocol_WeaponBuild
{
	public static void OnKeyFullUpgradeAsync(int oid, Action done, Action fail = null)
	{
		// Same purchase flow as the armor one-key upgrade, except that it fully upgrades the
		// weapon given by oid.
		C_IAPProductDetail product_detail = PlayerInfo_IAP.GetProduct( PlayerInfo_IAP.PRODUCT_ID_WEAPON_MAX );
		C_IAP_Config ic = product_detail != null ? PlayerInfo_IAP.GetIAP( product_detail.iapId ) : null;
		
		WebServer.Inst.StartIAP( ic, product_detail.productName, delegate(bool success) 
		{
			if( success )
			{
				LocalServer.Inst.Request( new MsgRechage( product_detail.productId ) );
				LSWeaponModule.Inst.FullUpgrade( oid, null );
                done();
			}
			else if( fail != null )
			{
				fail();
			}
		});
	}
}
