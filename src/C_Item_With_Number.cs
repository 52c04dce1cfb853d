/// <summary>
/// An item template id with a count; area star awards list these.
/// </summary>
public class C_Item_With_Number
{
    public int item_template_id;
    public int item_number;
}
