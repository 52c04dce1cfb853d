/// <summary>
/// Keys of G_CONST.ATTR_SCORE_RATE: 0 fire power (the weapons' share of fighting), 1 attack, 2 hp.
/// </summary>
public enum ENUM_ATTR_SCORE_RATE
{
    ENUM_ASR_FIGHTING = 0,
}
