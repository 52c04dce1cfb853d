/*
 * Offers a one-tap purchase of diamonds (currency type 1) or gold (type 0); ShowQuickBuy picks the
 * title and picture for the type. The buy button looks up the matching quick product and its IAP
 * config and starts a store purchase. On success a recharge request with the product id is sent,
 * and the window closes whatever the result. While open inside a game mode it pauses the game, and
 * it resumes only a pause it made itself.
 */
using UnityEngine;

public class UIQuickBuy : UIBase
{
    [SerializeField]
    private UILabel uiTitle;
    [SerializeField]
    private UITexture uiTexture;
    [SerializeField]
    private UIButton uiBuy;
    [SerializeField]
    private UIButton uiClose;

    private Texture2D txDiamond;
    private Texture2D txGold;

    /// <summary>
    /// Defaults to diamonds when ShowQuickBuy is never called; values other than 0 and 1 select no
    /// product.
    /// </summary>
    private int currency_type = 1;
    /// <summary>
    /// Records that Start paused the game, so OnDestroy never resumes a pause set by something
    /// else.
    /// </summary>
    private bool isPausedByMe = false;
	
	void	Start()
	{
        if (GameMode.CurGameMode != eGameMode.NONE && !GameManager.isPause)
        {
            isPausedByMe = true;
            GameManager.PauseGame();
        }

		UIHelper.AddBtnClickEventListener(uiClose, OnClickClose);
        UIHelper.AddBtnClickEventListener(uiBuy, OnClickBuy);
    }

    void OnDestroy()
    {
        if (GameMode.CurGameMode != eGameMode.NONE && isPausedByMe)
        {
            GameManager.ResumeGame();
        }
    }

    public void ShowQuickBuy(int _currency_type, int _currency_need)
    {
        currency_type = _currency_type;
        if (_currency_type == 1)
        {
            UIHelper.SetLabelText(uiTitle, LanguageParser.TranslateLanguageID("id#791")); // 钻石

            // The texture is loaded on first use and cached on this instance for later calls.
            if (txDiamond == null)
            {
                txDiamond = Resources.Load("Atlases/Texture/Diamonds_Gift", typeof(Texture2D)) as Texture2D; ;
            }
            uiTexture.mainTexture = (Texture)txDiamond;
        }
        else if (_currency_type == 0)
        {
            UIHelper.SetLabelText(uiTitle, LanguageParser.TranslateLanguageID("id#790")); // 金币

            if (txGold == null)
            {
                txGold = Resources.Load("Atlases/Texture/Money_Gift", typeof(Texture2D)) as Texture2D;
            }
            uiTexture.mainTexture = (Texture)txGold;
        }
    }

    private void OnClickBuy(GameObject go)
    {
        C_IAPProductDetail product_detail = null;

        if (currency_type == 1)
        {
            product_detail = PlayerInfo_IAP.GetProduct(PlayerInfo_IAP.PRODUCT_ID_QUICK_DIAMOND);
        }
        else if (currency_type == 0)
        {
            product_detail = PlayerInfo_IAP.GetProduct(PlayerInfo_IAP.PRODUCT_ID_QUICK_GOLD);
        }

        // If no product or no config is found, nothing happens and the window stays open.
        if (product_detail != null)
        {
            C_IAP_Config iap_config = PlayerInfo_IAP.GetIAP(product_detail.iapId);
            if (iap_config != null)
                LS.WebServer.Inst.StartIAP(iap_config, product_detail.productName,
                    delegate(bool success)
                    {
                        if (success)
                        {
                            //Send Request
                            LS.LocalServer.Inst.Request(new LS.MsgRechage(product_detail.productId));
                        }

                        // Runs on success and failure alike, so the window closes after any
                        // purchase attempt.
                        UIManager.DestroyUI("UIQuickBuy");
                    }
                );
        }
    }

    private void OnClickClose(GameObject go)
    {
		UIManager.DestroyUI("UIQuickBuy");
    }
}
