/*
 * Fills one shop entry from an IAP product template, choosing the description text from the
 * product's live state.
 */
using UnityEngine;

public class UIRechargeCell : MonoBehaviour
{

    public UISprite m_icon_sprite;
    public UISprite m_recommend_sprite;
    public UILabel m_name_label;
    public UILabel m_price_label;
    public UILabel m_desc_label;

    [HideInInspector]
    public C_IAPProductDetail m_template;

    public void Show(C_IAPProductDetail template)
    {
        m_template = template;

        UIHelper.SetSprite(m_icon_sprite, template.picon, null, false);

        m_icon_sprite.gameObject.SetActive(template.recommend);

        UIHelper.SetLabelText(m_name_label, template.productName);
        UIHelper.SetLabelText(m_price_label, template.price);

        // The live product state comes from PlayerInfo_IAP by id, not from the template.
        var detail = PlayerInfo_IAP.GetProduct(template.productId);
        // The first match wins: sold out shows a translated notice, then an end time if present,
        // then the main tip if bought today, and otherwise the secondary tip.
        if (detail.soldOut)
            UIHelper.SetLabelText(m_desc_label, LanguageParser.TranslateLanguageID("07200015"));
        else if (!string.IsNullOrEmpty(detail.str_end_time))
            UIHelper.SetLabelText(m_desc_label, detail.str_end_time);
        else if (template.dayBought)
            UIHelper.SetLabelText(m_desc_label, template.tipMain);
        else
            UIHelper.SetLabelText(m_desc_label, template.tipSub);
    }
}
