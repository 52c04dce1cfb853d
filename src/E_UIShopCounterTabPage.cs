/// <summary>
/// Store tabs, in the order of UIShopCounter.m_Bottom_btn_list (the value is the list index).
/// </summary>
public enum E_UIShopCounterTabPage
{
	Weapon,
	Discount,
	Recharge,
}
