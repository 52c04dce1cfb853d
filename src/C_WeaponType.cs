/// <summary>
/// Weapon subtypes as WeaponBattle.sub_type numbers them.
/// </summary>
public enum C_WeaponType
{
    C_Sniper = 0,
    C_Auto = 1,
    C_Scatter = 2,
    C_Heavy = 3,
    C_Laser = 4,
}
