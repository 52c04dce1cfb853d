/// <summary>
/// Item ids of the resources a chest pays: Resource_Money is gold (G_CONST.ITEM_TEMPLATE_ID_MONEY).
/// </summary>
public enum EResourceGetType
{
    Resource_Money = 1,
}
