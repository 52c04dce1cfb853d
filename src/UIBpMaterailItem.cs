/*
 * Shows a material icon with its quality frame, and reports the displayed template through
 * OnClickArea when its click area is tapped.
 */
using UnityEngine;

public class UIBpMaterailItem : UIBase {
    public UISprite icon;
    public UISprite coloricon;
    public UILabel number;
    public UILabel name;
    public GameObject clickArea;
    public Callback<ItemTemplate> OnClickArea;

    [HideInInspector]
    public ItemTemplate template;

    public int normalWidth = 64;
    public int normalHeight = 64;

    protected override void Awake()
    {
        UIEventListener.Get(clickArea).onClick = ShowTips;
    }

    public void ShowByItemTemplate(ItemTemplate item_template)
    {
		// Stored so that a later tap reports this template.
		template = item_template;
        icon.atlasBundleName = item_template.LoadAtlasName();
        UIHelper.SetSprite(icon, item_template.icon);
        UIHelper.SetSprite(coloricon, item_template.coloricon);
        // After the sprite is set, the icon is resized to normalWidth by normalHeight, which is 64
        // by 64 unless changed.
        icon.height = normalHeight;
        icon.width = normalWidth;
    }

    void ShowTips(GameObject go)
    {
        // Taps do nothing when no handler is assigned.
        if (OnClickArea != null)
        {
            OnClickArea(template);
        }
    }
}
