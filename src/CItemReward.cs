/// <summary>
/// Reward kinds, numbered by the item template id that pays them (WeaponData's star-up
/// requirements use them as item ids: Golds is gold, 1; Weapon is the weapon alloy, 3).
/// </summary>
public class CItemReward
{
    public enum EType
    {
        Golds = 1,
        Weapon = 3,
    }
}
