using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;



public enum ShopmentType
{
	/// <summary>
	/// This is 0, so a default-initialized field already reads as a weapon.
	/// </summary>
	EQUIP_WEAPON = 0,	// 武器
	Nature = EQUIP_WEAPON,	// the weapon shop's own purchase, which UIShopWeaponBuy shows in full
}
