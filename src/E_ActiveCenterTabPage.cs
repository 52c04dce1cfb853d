/// <summary>
/// Activity centre tabs, in the order of UIActiveCenter.TabPage_list.
/// </summary>
public enum E_ActiveCenterTabPage
{
	Active,
	Notification,
}
