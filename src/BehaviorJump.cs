/*
 * Jump behavior for a unit leaping to transTargetPoint along a ballistic arc. OnEnable resets the
 * stage and computes launch speed and flight time from the distance. ROTATE turns toward the
 * target over one second and starts the launch animation. FLYING waits for the launch animation
 * event and moves the unit along the arc. LANDING finishes the arc, snaps to the target, spawns
 * one ground-shake effect and holds for two seconds before reporting Done. The animator integers
 * JumpStart and JumpLand select the direction variant and are cleared on both enable and disable.
 */
using UnityEngine;

/// <summary>
/// 保安机器人的跳跃行为
/// </summary>
public class BehaviorJump: AIBehavior
{
	public Transform transTargetPoint;						//目标位置
	public Vibroseis prefabvibroseis;						//地点震动效果Prefab

	JumpDir eJumpDir;										//跳跃方向枚举

	JumpStage eJumpStage;									//保安机器人跳跃阶段

	float fJumpAngle = 55;									//跳跃角度，固定为55度
	float fGravity = 8.8f;									//重力加速度

	bool bFlying;											//保安机器人是否进入飞行空中的阶段，动画事件触发

	float fFlightDuration;									//飞行时间
	float fFlightAccTime;									//飞行已进行阶段

	float fRotationDuration = 1.0f;							//旋转时间为1秒
	float fVelocityX;										//初速度X轴分量
	float fVelocityY;										//初速度Y轴分量
	float fRotationAccTime;									//旋转累计时间

	float fLandingDuration = 2.0f;							//在落地后待机动画时间为2秒
	bool bIsLanding;										//保安机器人是否进入落地待机阶段

	float fLandingAccTime;									//落地待机时间

	bool bIsVibrating;										//判断是否产生震动了

	Vector3 vecTargetForward;								//最终选定的朝向
	Vector3 vecCurForward;									//每帧选定的朝向

	public override void Awake()
	{
		base.Awake();
	}

	public override void OnEnable()
	{
		base.OnEnable();

		//设置参数
		eJumpStage = JumpStage.ROTATE;
		animator.SetInteger("JumpStart", (int)AnimationState.NULL);
		animator.SetInteger("JumpFly", (int)AnimationState.NULL);
		animator.SetInteger("JumpLand", (int)AnimationState.NULL);
		bFlying = false;
		fFlightAccTime = 0.0f;
		fLandingAccTime = 0.0f;
		fRotationAccTime = 0.0f;

		//计算飞行参数
		CalcFlightParams (out fFlightDuration, out fVelocityX, out fVelocityY);
		//初始化旋转其，目标朝向向量
		vecTargetForward = transTargetPoint.position - transform.position;
		vecCurForward = transform.forward;
		//初始化已震动参数为假
		bIsVibrating = false;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		animator.SetInteger("JumpStart", (int)AnimationState.NULL);
		animator.SetInteger("JumpFly", (int)AnimationState.NULL);
		animator.SetInteger("JumpLand", (int)AnimationState.NULL);
	}
	
	/// <summary>
	/// 根据已知的斜抛角度与斜抛距离计算出飞行时间、初速度X分量、初速度Y分量。
	/// </summary>
	/// <param name="flightDuration_">飞行时间</param>
	/// <param name="velocityX_">初速度X分量</param>
	/// <param name="velocityY_">初速度Y分量</param>
	private void CalcFlightParams( out float flightDuration_, out float velocityX_, out float velocityY_)
	{
		float distance = Vector3.Distance (transform.position, transTargetPoint.position);

		// This rearranges the range formula R = v²·sin(2θ)/g, so the value is v² rather than a
		// speed; 10 units at 55° with g 8.8 give about 93.6.
		float fShellSpeed = distance / (Mathf.Sin(2*fJumpAngle*Mathf.Deg2Rad)/fGravity); 
		
		// The speed is split by the angle: for 10 units v ≈ 9.68, so vx ≈ 5.55 and vy ≈ 7.93.
		velocityX_ = Mathf.Sqrt(fShellSpeed) * Mathf.Cos( fJumpAngle * Mathf.Deg2Rad ); 
		velocityY_ = Mathf.Sqrt(fShellSpeed) * Mathf.Sin( fJumpAngle * Mathf.Deg2Rad ); 
		
		// Horizontal distance over horizontal speed: 10 / 5.55 ≈ 1.80 s, which matches the
		// ballistic flight time 2·vy/g.
		flightDuration_ = distance / velocityX_; 
	}

	/// <summary>
	/// 更新跳跃状态，并且依据跳跃状态调用动画。
	/// </summary>
	public void UpdateJumpState()
	{
		if(!GameManager.isPause)
		{
			if (eJumpStage == JumpStage.ROTATE) 
			{	
				if(fRotationAccTime < fRotationDuration)
				{
					fRotationAccTime += Time.deltaTime;
					// t grows from 0 to 1 over fRotationDuration while the start vector is the
					// already-blended one. The turn therefore eases in and reaches the target
					// facing at the end.
					vecCurForward = Vector3.Slerp(vecCurForward, vecTargetForward, fRotationAccTime/fRotationDuration);
					transform.forward = vecCurForward;
				}
				else
				{
					//播放跳跃启动动画
					if(eJumpDir == JumpDir.FRONT)
					{
						animator.SetInteger("JumpStart", (int)AnimationState.FRONT);
					}
					else if(eJumpDir == JumpDir.LEFT_TO_RIGHT)
					{
						animator.SetInteger("JumpStart", (int)AnimationState.LEFTTORIGHT);
					}
					else if(eJumpDir == JumpDir.RIGHT_TO_LEFT)
					{
						animator.SetInteger("JumpStart", (int)AnimationState.RIGHTTOLEFT);
					}
					// The stage moves on at once, but the unit stays put until OnAnimationLaunch
					// sets bFlying.
					eJumpStage = JumpStage.FLYING;
					fRotationAccTime = 0.0f;
				}
			}
			else if(eJumpStage == JumpStage.FLYING)
			{
				if(!bFlying)
				{
					return;
				}

				// Translate works in local space here, so forward motion follows the facing set
				// during ROTATE. Vertical speed is vy minus g times the elapsed flight time.
				transform.Translate(0,(fVelocityY - fGravity * fFlightAccTime) * Time.deltaTime, fVelocityX * Time.deltaTime);
				fFlightAccTime += Time.deltaTime;

				// The landing animation starts 0.3 s before the computed flight time ends; the arc
				// itself continues in LANDING.
				if(fFlightDuration - fFlightAccTime < 0.3f)
				{
					eJumpStage = JumpStage.LANDING;
					//如果当前不是着陆动画，播放着陆动画
					if(!animator.GetCurrentAnimatorStateInfo(0).IsName("JumpFrontLand") &&
						!animator.GetCurrentAnimatorStateInfo(0).IsName("JumpRightLand") &&
						!animator.GetCurrentAnimatorStateInfo(0).IsName("JumpLeftLand"))
					{
						//停止跳跃启动动画
						animator.SetInteger("JumpStart", (int)AnimationState.NULL);

						//播放着陆动画
						if(eJumpDir == JumpDir.FRONT)
						{
							animator.SetInteger("JumpLand", (int)AnimationState.FRONT);
						}
						else if(eJumpDir == JumpDir.LEFT_TO_RIGHT)
						{
							animator.SetInteger("JumpLand", (int)AnimationState.LEFTTORIGHT);
						}
						else if(eJumpDir == JumpDir.RIGHT_TO_LEFT)
						{
							animator.SetInteger("JumpLand", (int)AnimationState.RIGHTTOLEFT);
						}
						
					}
				}
			}
			else if(eJumpStage == JumpStage.LANDING)
			{
				//飞行时间内，给予保安机器人一个x，y轴的位移
				if(fFlightAccTime < fFlightDuration)
				{
					transform.Translate(0,(fVelocityY - fGravity * fFlightAccTime) * Time.deltaTime, fVelocityX * Time.deltaTime);
					fFlightAccTime += Time.deltaTime;
				}	
				else
				{
					//实例化震动特效对象
					if(prefabvibroseis != null && !bIsVibrating)
					{
						Vibroseis Vibroseis = (Vibroseis)Instantiate(prefabvibroseis);
						if(Vibroseis != null)
						{
							Vibroseis.transform.position = transform.position;
						}
						bIsVibrating = true;
					}
					
					//飞行时间结束后，保安机器人直接定位到目标位置
					transform.position = transTargetPoint.position;
				}

				//落地动画时间累加
				fLandingAccTime += Time.deltaTime;
				if(fLandingAccTime > fLandingDuration)
				{
					//重置参数
					fFlightAccTime = 0.0f;
					fLandingAccTime = 0.0f;
					
					OnBehaviorDone();
					eJumpStage = JumpStage.ROTATE;
				}
			}
		}
	}
	
	public override void Update()
	{
		base.Update();
		UpdateJumpState();
	}
	
	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);
	}
	
	private void OnBehaviorDone()
	{
		aiController.OnTrigger(BehaviorTriggerType.Done);
	}

	enum JumpStage								//保安机器人跳跃阶段
	{
		ROTATE,									//保安机器人起跳前先旋转
		FLYING,									//保安机器人起跳启动动画
		LANDING									//保安机器人进入飞行空中，播放飞行空中动画
	}

	enum JumpDir								//保安机器人的跳跃方向
	{
		FRONT,									//垂直向上
		LEFT_TO_RIGHT,							//向右倾斜跳跃
		RIGHT_TO_LEFT							//向左倾斜跳跃
	}

	/// <summary>
	/// 获取动画事件，接收保安机器人进入飞行时间事件
	/// </summary>
	/// <param name="nEventID">动画中设置的参数ID.</param>
	void OnAnimationLaunch( int nEventID )
	{
		// Only event ID 0 starts the flight, and bFlying stays set until the next enable.
		if(nEventID == 0)
		{
			//保安姿态开始空中飞行模式
			bFlying = true;
		}
	}
}
