using System.Collections.Generic;

/// <summary>
/// The items of one sign-in day.
/// </summary>
public class SignInData
{
    public int day;
    public List<ItemData> items = new List<ItemData>();
}
