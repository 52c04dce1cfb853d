/*
 * A gift popup that shows one of several textures. On buy it closes itself and starts an in-app
 * purchase for the stored product; a successful purchase sends a recharge request. ShowGift must
 * run before the buy button is pressed, because it sets idProduct and the texture.
 */
using UnityEngine;

public class UIGiftTips : MonoBehaviour
{
    public UITexture Texture;
    [SerializeField]
    private Texture2D[] listTexture;

    [SerializeField]
    private UIButton CloseBtn;
    [SerializeField]
    private UIButton BuyBtn;

    private int idProductIndex;
    private int idProduct;

    void Start()
    {
        UIHelper.AddBtnClickEventListener(CloseBtn, OnClickCloseBtn);
        UIHelper.AddBtnClickEventListener(BuyBtn, OnClickBuyBtn);
    }

    private void OnClickCloseBtn(GameObject go)
    {
        UIManager.DestroyUI("UIGift_tips");
    }

    private void OnClickBuyBtn(GameObject go)
    {
        // The popup is destroyed before the purchase starts, so the purchase callback uses only
        // the captured product_detail, not fields of this component.
        UIManager.DestroyUI("UIGift_tips");
        C_IAPProductDetail product_detail = PlayerInfo_IAP.GetProduct(idProduct);
        C_IAP_Config iap_config = (product_detail != null) ? PlayerInfo_IAP.GetIAP(product_detail.iapId) : null;

        LS.WebServer.Inst.StartIAP(iap_config, product_detail.productName,
            (bool success) => {
                if (!success) return;
                LS.LocalServer.Inst.Request(new LS.MsgRechage(product_detail.productId));
            });
    }

    public void ShowGift(int idProductIndex,int idProduct)
    {
        this.idProductIndex = idProductIndex;
        this.idProduct = idProduct;
        // idProductIndex must be a valid index into listTexture, or this line throws.
        Texture.mainTexture = listTexture[idProductIndex];
    }
}
