/// <summary>
/// Tutorial dialogues shown by UITeach_Talk.
/// </summary>
public enum E_Teach_Talk
{
	Aim_AttackBegin,
	Aim_AttackEnd,
	ConsortiaLeagueRound1,
	ConsortiaLeagueRound3,
	LuckDraw,
	Shield,
	Smooh,
	TowerBeingAttack,
}
