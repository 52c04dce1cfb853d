public class EffectConfig
{
    /// <summary>
    /// Weapon attribute ids (E_ATTR, ItemTemplate.show_attr_ids).
    /// </summary>
    public enum TYPE
    {
        powerR = 0,
        pierce = 3,
        critical = 4,
        ammoCount = 5,
        bulletSpeed = 6,
        reloadSpeed = 7,
        firePrecise = 9,
        recoil = 10,
    }
}
