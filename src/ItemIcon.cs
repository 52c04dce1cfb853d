/*
 * Sets an item's icon and quality background sprites, either from names or from an ItemTemplate,
 * which also assigns the icon's atlas bundle first, and sets a price label.
 */
using UnityEngine;

public class ItemIcon : MonoBehaviour
{
	public UISprite iconSprit;
	
	public UISprite backGround;
	
	public UILabel  label;
	
	public void SetIcon(string icon, string coloricon)
	{
		UIHelper.SetSprite(iconSprit, icon);
		UIHelper.SetSprite(backGround, coloricon);
	}
	
	public void SetItemPrice(string itemPrice)
	{
		label.text = itemPrice;
	}
	
	public void ShowByItemTemplate(ItemTemplate item_template)
    {
		iconSprit.atlasBundleName = item_template.LoadAtlasName();
		UIHelper.SetSprite(iconSprit, item_template.icon);
		UIHelper.SetSprite(backGround, item_template.coloricon);
    }
}
