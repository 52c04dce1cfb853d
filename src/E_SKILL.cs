/// <summary>
/// The skill ids, in the order the local server gives them slots; ids without a skill_template row
/// are skipped.
/// </summary>
public static class E_SKILL
{
    public static readonly int[] enum_id_list = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
}
