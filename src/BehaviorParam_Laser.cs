/*
 * Serializable settings holder for a laser attack: prefabs, sound, body and firing points, a laser
 * type, and timing, range and damage-interval values, with no logic of its own.
 */
using System;

// 激光配置参数
[Serializable]
public class BehaviorParam_Laser : BehaviorParam
{
	// 激光种类 ​​
    public enum ELaserType
    {
        /// <summary>
        /// Zero is the enum's default, so an unset laserType reads as Invalid.
        /// </summary>
        Invalid = 0,

		LockEnemy,
		StrafePlayerPathPoint,
    };
	
	/*******************JSON数据*******************/
	/* 激光子弹的预设 */
	public UnityEngine.GameObject laserPrefab;
    public UnityEngine.GameObject laserEffectPrefab;
	/* 声音 */
	public UnityEngine.AudioClip attackAudioClip;

	/* 上部躯干的根结点 */
	public UnityEngine.GameObject upbodyRoot;
	/* 发射激光点 */
	public UnityEngine.GameObject laserPoint;
	/* 类型 */
	public ELaserType laserType;

	/* 准备时间  */
    public float laserPrepareTime = -1f;
	/* 单次发射循环所需时间  */
	public float laserOneFireLoopTime = 1.5f;
	/* 发射循环次数  */
	public int laserFireLoopCount = 3;
	/* 结束时间 */
	public float laserEndTime = -1.0f;
	/* 激光射程 */
	public float laserRange = 100.0f;
	/* 激光伤害间隔 */
	public float laserDamageInterval = 0.1f;
}
