/// <summary>
/// Where UIAttribute.SetAttributeNameAddDesc adds its text to the attribute name.
/// </summary>
public enum AttributeAddPos
{
	PreFix,
	PostFix,
}
