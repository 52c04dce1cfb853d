/*
 * Combines items through the item module and returns false with no UI if the module refuses. When
 * the result is a weapon, it shows the new-weapon screen, hides the backpack and menu, and picks a
 * close handler. If the weapon shares a linkID with the weapon mapped from the tutorial synthesis
 * chip, closing returns home; otherwise closing restores the backpack and menu. Every success
 * broadcasts a materia sync event carrying the item ID.
 */
using LS;

public class Protocol_Synthetic : Protocol_New
{
    public Protocol_Synthetic() { }

    public static bool Request(int itemID, int number)
    {
        if (!LS.LSItemModule.Inst.Synthetic(itemID, number))
        {
            return false;
        }

		// 检查物品是碎片还是武器
		ItemTemplate itemTemplate = Item.GetItemTemplate( itemID );
        if (itemTemplate.type == Item.ItemType_Weapon)
        {
			var comp = UIManager.ShowUI("UINewWeapon").GetComponent<UINewWeapon>();
            comp.Show(itemID,true);
            // ContainsKey guards the indexer, which would otherwise throw when the tutorial chip
            // has no weapon mapping.
            if (Item.ChipIDAndWeaponID.ContainsKey(PlayerInfo_Tutorial.SYNTHESIS_ITEM_TEMPLATE_ID) &&
                Item.GetItemTemplate(Item.ChipIDAndWeaponID[PlayerInfo_Tutorial.SYNTHESIS_ITEM_TEMPLATE_ID]).linkID == itemTemplate.linkID)
            {
                comp.OnClickBtn = OnClickCloseBtn_2;
            }
            else
            {
                comp.OnClickBtn = OnClickCloseBtn_1;
            }
			UIManager.SetUIVisible("UIBackPack", false);
			UIManager.TriggerEventListener("EVENT_UI_MENU_STATE", null, false);
        }
		
		// 通知所有materia，物品数量发生了变化。
		UIManager.TriggerEventListener("EVENT_UI_MATERIA_SYNC", null, itemID);
        return true;
    }
	public static void OnClickCloseBtn_1()
	{
		UIManager.SetUIVisible("UIBackPack", true);
		UIManager.TriggerEventListener("EVENT_UI_MENU_STATE", null, true);
	}
    public static void OnClickCloseBtn_2()
    {
        UIManager.TriggerEventListener("EVENT_UI_MENU_STATE", null, true);
        UIManager.backToHome();
    }
}
