/// <summary>
/// Ranking tabs; the value is the tab button index (UIRanking).
/// </summary>
public enum E_UIRankingTabPage
{
	PVP,
	Fighting,
}
