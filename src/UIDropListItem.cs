/*
 * Fills one drop-list row from an ItemTemplate: icon atlas and sprite, quality background, name,
 * name colour and description. The row is then activated.
 */
using System.Linq;
using UnityEngine;

public class UIDropListItem : MonoBehaviour {
    public UISprite backgroundSprite;
    public UISprite sprite;
    public UILabel itemName;
    public UILabel description;

    public void Show(ItemTemplate item) {
        sprite.atlas = item.LoadAtlas();
        sprite.spriteName = item.icon;
        backgroundSprite.spriteName = item.coloricon;
        itemName.text = item.name;
        if (item.id == Item.ItemTemplateID_Diamond) {
            // Diamonds take the last colour in ItemQualityColors.
            itemName.color = Item.ItemQualityColors.Values.Last();
        }
        // A non-null qualityColor replaces any colour set above, including the diamond colour;
        // when it is null, the label keeps its current colour.
        itemName.color = item.qualityColor ?? itemName.color;
        description.text = item.desc;

        gameObject.SetActive(true);
    }
}
