using UnityEngine;

/// <summary>
/// The index numbers in the comments follow declaration order. Add new sounds at the end so
/// existing indices stay put.
/// </summary>
public enum WeaponAudioIndex
{
	WEAPON_AUDIO_FIRE = 0,		// 0射击
	WEAPON_AUDIO_CLIPOUT,		// 1抽出弹匣
	WEAPON_AUDIO_CLIPIN,		// 2换上弹匣
	WEAPON_AUDIO_DEPLOY,		// 3快速换枪
	WEAPON_AUDIO_RELOAD,		// 4换弹
}
