/// <summary>
/// What the tutorial pointer (UITeach_Click) marks; Invalid is an idle pointer.
/// </summary>
public enum E_Teach_Click
{
	Invalid,
	Attack,
	BuyWeapon,
	ChangeGun,
	Chest,
	ClickDiamond,
	ClickGift,
	ClickNomal,
	Contiune,
	Grenade,
	Hiden,
	MercenaryExpCard,
	MopBtn,
	PauseGame,
	Reload,
	RpgLaunch,
	Shield_1,
	Shield_2,
	SmoohSystem,
	WeaponSynthesisSystem,
}
