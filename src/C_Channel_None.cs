/*
 * Handles a purchase without a payment SDK: a three-button message box shows the price and target,
 * one button reports a cancel with status "cancelled" and the other reports success, with no
 * charge made.
 */
using System.Collections.Generic;

public class C_Channel_None : IChannel
{
    public override void doIAP(C_IAP_Config iap_config, string iap_target, DoIapCallbackDelegate callback)
    {
		string msg_l = "取消";
		string msg_m = "确认";
		string msg_r = "支付";
		
		string msg_body = string.Format("是否花费 [{0}] 购买 [{1}]？", iap_config.str_pay_cny, iap_target);
		UIHelper.showMessageBox(msg_l, msg_m, msg_r, msg_body, null,
            ()=> 
            { 
                callback(false, new Dictionary<string,string>{ { "status", "cancelled" } });
            },
            ()=> 
            { 
                callback(true);
            }, UnityEngine.Vector3.zero);
    }
}
