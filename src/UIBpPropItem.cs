/*
 * Shows an item icon with its quality frame, and forwards the template field to OnClickArea when
 * the click area is tapped.
 */
using UnityEngine;

public class UIBpPropItem : UIBase {
    public UISprite icon;
    public UISprite coloricon;
    public UILabel number;
    public UILabel name;
    public GameObject m_ClickArea;
    [HideInInspector]
    public ItemTemplate template;
    public Callback<ItemTemplate> OnClickArea;

    protected override void Awake()
    {
        UIEventListener.Get(m_ClickArea).onClick = ShowTips;
    }

    public void ShowByItemTemplate(ItemTemplate item_template)
    {
        // The atlas bundle name is set before the sprite names, which come from the same template.
        icon.atlasBundleName = item_template.LoadAtlasName();
        UIHelper.SetSprite(icon, item_template.icon);
        UIHelper.SetSprite(coloricon, item_template.coloricon);
    }

    void ShowTips(GameObject go)
    {
        // Taps are ignored when no handler is assigned.
        if (OnClickArea != null)
        {
            OnClickArea(template);
        }
    }
}
