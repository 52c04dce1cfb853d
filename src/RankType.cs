/// <summary>
/// The rank lists RankSystem keeps.
/// </summary>
public enum RankType
{
	PVP,
	Fighting,
}
