/// <summary>
/// Backpack tabs; the value is the tab button index (UIBackPack).
/// </summary>
public enum E_UIBackPackTabPage
{
	Weapon,
	Material,
	Consumable,
}
