/*
 * Plain data holder with two public path strings and no behaviour of its own.
 */
using UnityEngine;

public class C_WeaponPrefabInfo
{
	public string model_path;

	public string battle_path;
}
