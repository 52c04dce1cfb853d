/*
 * Shows the revive offer while a PVE battle is paused. ShowAlvieBuy pauses the game, clamps the
 * revive count and shows the diamond price and bonuses. Buying checks money, then doBuyOver
 * deducts diamonds, closes the popup and revives the player. Closing instead kills the player and
 * shows the death screen. A quick-diamond recharge event also completes the purchase. OnDestroy
 * unregisters the listener and resumes the game.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class UIBattleAlive : UIBase, NEventSystem.ffIEventListener
{
    [SerializeField]
    private UILabel uiDamageUp;
    [SerializeField]
    private UILabel uiHpUp;
    [SerializeField]
    private UIButton uiBuy;
    [SerializeField]
    private UILabel uiBuyCost;
    [SerializeField]
    private GameObject uiClose;
    void Start()
    {
        // Paired with DelEventListener in OnDestroy, so OnEvent receives events only while the
        // popup exists.
        UIManager.AddEventListener(this);
        UIHelper.AddBtnClickEventListener(uiClose, OnClickClose);
        UIHelper.AddBtnClickEventListener(uiBuy, OnClickBuy);
    }
    void OnDestroy()
    {
        UIManager.DelEventListener(this);
        // Pairs with the PauseGame in ShowAlvieBuy; every path that destroys the popup resumes
        // play.
        GameManager.ResumeGame();
    }
   private int alive_count;
   private int diamond_cost;
    public void ShowAlvieBuy(int alive_count)
    {
        GameManager.PauseGame();

        // Caps the count at the number of revive product ids, e.g. a list of 3 and an input of 5
        // gives 3.
        if (alive_count >= PlayerInfo_IAP.PRODUCT_ID_BATTLE_ALIVE.Count)
        {
            alive_count = PlayerInfo_IAP.PRODUCT_ID_BATTLE_ALIVE.Count;
        }
        this.alive_count = alive_count;
        // Count 1 costs 100, 2 costs 300, any other value 500. The clamped count also selects the
        // bonus config.
        diamond_cost = (alive_count == 1) ? 100 : (alive_count == 2) ? 300 : 500;
        UIHelper.SetLabelText(uiBuyCost, diamond_cost.ToString());
        var alivepropConfig = BattleAliveConfig.GetBattleAliveInfo(alive_count);

        UIHelper.SetLabelText(uiDamageUp, string.Format(LanguageParser.TranslateLanguageID("id#821"), alivepropConfig.damage_up_percent));
        UIHelper.SetLabelText(uiHpUp, string.Format(LanguageParser.TranslateLanguageID("id#822"), alivepropConfig.hp_up_percent));
    }
    void doBuyOver()
    {
        // The account record and the local PlayerInfo.diamonds are both reduced by the same cost
        // before the data-change notification. The revive uses the last path point and the stored
        // count.
        LS.LSAccountModule.Inst.GetAccountData().SubMoney(G_CONST.MoneyType_Diamonds, this.diamond_cost, null, G_CONST.LogReason.battleAlive);
        PlayerInfo.diamonds -= this.diamond_cost;

        LS.LocalServer.Inst.TriggerDataChange();
        UIManager.DestroyUI("UIBattleAlive");
        PlayerController.Instance.RevivePVE(PlayerController.Instance.pathFinder.last_move_target_path_point, this.alive_count);
    }
    void OnClickBuy(GameObject go)
    {
        // The purchase goes ahead only when check_money passes; otherwise this handler does
        // nothing further.
        if (PlayerInfo.check_money(1, diamond_cost))
        {
            doBuyOver();
        }

    }

    void OnClickClose(GameObject go)
    {
        UIManager.DestroyUI("UIBattleAlive");
        PlayerController.Instance.Dead();
        UIMain.m_UIMain.ShowDead();
    }

    public string ListenerName()
    {
        return this.GetType().FullName;
    }


    /// <summary>
    /// Only a purchase of the quick-diamond product completes the revive, at the cost already
    /// computed.
    /// </summary>
    public void OnEvent(string event_name, object event_sender, object event_args)
    {
        if (event_name == "EVENT_BUY_RECHARGE_PRODUCT")//充值
        {
            C_IAPProductDetail product = (C_IAPProductDetail)event_args;
            if (PlayerInfo_IAP.PRODUCT_ID_QUICK_DIAMOND == product.productId)
            {
                doBuyOver();
            }
        }
    }

    /// <summary>
    /// Hands the basic-operation "死亡失败" step to the tutorial controller whenever the popup is
    /// enabled.
    /// </summary>
    public void OnEnable()
    {
        List<StepInfo> stepInfoList = new List<StepInfo>();
        stepInfoList.Add(new StepInfo(E_Teach.basicOperation, "死亡失败", true));
        TeachController.ExecutionNextStep(stepInfoList, this.gameObject, false);
    }
}
