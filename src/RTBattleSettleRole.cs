/// <summary>
/// Per-role settlement record: name, kills, deaths and experience.
/// </summary>
public class RTBattleSettleRole
{
	public string name;

	public int kill_count;

	public int dead_count;

	public int exp;
}
