/// <summary>
/// ItemTemplate.type values: 1 weapon, 2 money, 3 skill, 4 material, 5 weapon chip, 7 consumable,
/// 9 box (a gift opened through its Mall box template).
/// </summary>
public enum ItemType
{
    WEAPON = 1,
    MONEY = 2,
    SKILL = 3,
    MATERIAL = 4,
    CHIP = 5,
    CONSUMABLE = 7,
    BOX = 9,
}

public enum E_ItemType
{
    Weapon = 1,
}
