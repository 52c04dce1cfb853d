/// <summary>
/// Peace is 0, so an unassigned mode means no battle. The digit in PVP1/PVP2/PVP4 is not the team
/// size, since PVP1 and PVP2 are both 2v2.
/// </summary>
public enum eGameMode
{
	Peace,
	NormalBattle,		//单机挑战
	PVP1,						//2V2  男女混战
	PVP2,						//2V2  全女混战
	PVP4,						//4V4	 全男混战
	DestroyBattle,		//毁灭狂热
	CrazyBattle,		//毁灭狂欢,疯狂夜
	MODE_STORE,			// never set: the shop outside a battle
	Invalid = -1,		// before any mode is set
	NONE = Peace,		// not in a battle
	MainFlow = Peace,	// the menus
}
