/// <summary>
/// Names of the screens opened by name (the prefab names under Resources/UI).
/// </summary>
public static class UI_Name
{
	public const string UIActiveCenter = "UIActiveCenter";
	public const string UICommon_GetDrop = "UICommon_GetDrop";
	public const string UIMain = "UIMain";
	public const string UIMonthly_Attendance = "UIMonthly_Attendance";
	public const string UINewWeapon = "UINewWeapon";
	public const string UIPVP_Win = "UIPVP_Win";
	public const string UISevenDay_signin = "UISevenDay_signin";
	public const string UIShopCounter = "UIShopCounter";
	public const string UIShopWeaponBuy = "UIShopWeaponBuy";
}
