/// <summary>
/// Tutorials. The value is what the save's "TeachingData" stores; N and Invalid both mean none.
/// </summary>
public enum E_Teach
{
	Invalid = 0,
	N = 0,
	basicOperation,
	avoidGrenades,
	passLevel1_5,
	useGrenades,
	useRPG,
	useUAV,
	useSniperRifle,
	weaponUpgrade,
	armorUpgrade,
	openHardPVE,
	openSystemPVP,
	openSystemWuShuang,
	openSystemHuiMie,
}
