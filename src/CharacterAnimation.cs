/*
 * Runs a squat, move, stand and die state machine that drives one character's Animator and works
 * with PlayerController's path finder, weapon, camera and skill manager. Action methods such as
 * Squat, Stand, Move, ShootBegin, the reload, gun-change, grenade and RPG calls, and Die set the
 * state on the instance and on a static mirror, then play Animator states by precomputed hash.
 * Some of them also send a sync event through RTData. Update then fires while standing, and starts
 * reloads while squatting, but only after a short delay once the idle animation has been reached.
 * The isResponse properties tell callers which inputs the current state, reload status and move
 * source allow.
 */
using UnityEngine;

public enum E_CharacterState
{
    StateSquat  = 0,
    StateMove   = 1,
    StateStand  = 2,
    StateDie    = 3,
}

public class CharacterAnimation : MonoBehaviour
{
    const float RELOAD_TIME_EXPECT      = 3.0f;         //换弹动画的期望时间
    const float DELAY_STAND_KEY_TIME    = 0.05f;        //站起的按钮状态的延迟
    const float DELAY_SQUAT_KEY_TIME    = 0.05f;        //蹲下的按钮状态的延迟
    const float CHANGE_GUN_INTERVAL     = 0.4f;         //换枪时间间隔（换两次枪的时间间隔）

#region animation run id
    /// <summary>
    /// Static mirror of the latest state. Every state change below writes both this field and
    /// m_curState, so with several instances it holds whichever instance changed last.
    /// </summary>
    public  static E_CharacterState m_CState = E_CharacterState.StateSquat;
    /// <summary>
    /// Full-path hashes with the "Base Layer." prefix, passed to Animator.Play and compared with
    /// AnimatorStateInfo.nameHash in Update and ReloadGun_End. The names must match the
    /// controller's states exactly, or those checks never match.
    /// </summary>
    public static int stand_hash                       = Animator.StringToHash("Base Layer.stand");
    public static int die_hash                         = Animator.StringToHash("Base Layer.die");
    public static int squat_face_left_hash             = Animator.StringToHash("Base Layer.squat_face_left");
    public static int squat_face_right_hash            = Animator.StringToHash("Base Layer.squat_face_right");
    public static int squat_face_left_standup_hash     = Animator.StringToHash("Base Layer.squat_stand_face_left");
    public static int squat_face_right_standup_hash    = Animator.StringToHash("Base Layer.squat_stand_face_right");
    public static int stand_squat_face_left_hash       = Animator.StringToHash("Base Layer.stand_squat_face_left");
    public static int stand_squat_face_right_hash      = Animator.StringToHash("Base Layer.stand_squat_face_right");
    public static int squat_load_face_left_hash        = Animator.StringToHash("Base Layer.squat_load_face_left");
    public static int squat_load_face_right_hash       = Animator.StringToHash("Base Layer.squat_load_face_right");
    public static int squat_load_face_left_once_hash   = Animator.StringToHash("Base Layer.squat_load_face_left_once");
    public static int squat_load_face_right_once_hash  = Animator.StringToHash("Base Layer.squat_load_face_right_once");
    public static int stand_gun_fire_small_hash        = Animator.StringToHash("Base Layer.stand_gun_fire_small");
    public static int stand_gun_fire_big_hash          = Animator.StringToHash("Base Layer.stand_gun_fire_big");
    public static int squat_changegun_face_right_hash  = Animator.StringToHash("Base Layer.squat_changegun_face_right");
    public static int squat_changegun_face_left_hash   = Animator.StringToHash("Base Layer.squat_changegun_face_left");
    public static int stand_changegun_hash             = Animator.StringToHash("Base Layer.stand_changegun");
    public static int squat_grenade_face_left_hash     = Animator.StringToHash("Base Layer.squat_grenade_face_left");
    public static int squat_grenade_face_right_hash    = Animator.StringToHash("Base Layer.squat_grenade_face_right");
    public static int stand_rpg_fire_hash              = Animator.StringToHash("Base Layer.stand_rpg_fire");
    public static int stand_rpg_hash                   = Animator.StringToHash("Base Layer.stand_rpg");
    public static int run_hash                         = Animator.StringToHash("Base Layer.run");
    #endregion

    /// <summary>
    /// Starts as StateSquat because that enum value is 0, the default for the field.
    /// </summary>
    private E_CharacterState m_curState;                 //角色状态
    private bool m_fireTagOn;                            //开火标志
    private bool m_standKey;                             //站起的按钮状态
    private bool m_isSystemMove;                         //系统移动的标志
    private bool m_squatKey;                             //蹲下的按钮状态
    /// <summary>
    /// -1 means no countdown is running. A positive value is the time left before Update arms
    /// m_standKey.
    /// </summary>
    private float m_fDelayStandKey = -1.0f;              //站起的按钮状态的延迟
    private float m_fDelaySquatKey = -1.0f;              //蹲下的按钮状态的延迟
    private float m_fLastChangeGun;                      //上一次换枪的时间
    private int m_grenade;                               //00:未投射 01:投射中
    private int m_Rpg;                                   //00:未发射 01:发射中

    public Animator animator;                            //模型动画组件
    public PlayerController playerCtrl;                  //角色逻辑控制器
    private int nReloadState;                            //换弹状态 -1:换弹中断 0:未换弹 1:换弹中
    private float mCurAnimationSpeed;                    //动画当前播放速度

    private void Awake()
    {
        // Awake dereferences animator, so it must already be assigned in the inspector. Unscaled
        // time keeps the character animating while Time.timeScale is 0.
        this.SetAnimatorUpdateMode(AnimatorUpdateMode.UnscaledTime);
        // Matches the Animator's default speed of 1.
        this.mCurAnimationSpeed = 1.0f;
    }

    public void SetTrigger(string name)
    {
        // The trigger is skipped while the base layer's current state has the same name as the
        // trigger, so repeated calls in that state do not queue another trigger.
        if (!this.animator.GetCurrentAnimatorStateInfo(0).IsName(name))
        {
            this.animator.SetTrigger(name);
        }
    }

    public void SetFloat(string name, float value)
    {
        this.animator.SetFloat(name, value);
    }

    public void SetInt(string name, int value)
    {
        this.animator.SetInteger(name, value);
    }

    public void SetBool(string name, bool value)
    {
        this.animator.SetBool(name, value);
    }

    public float Speed
    {
        get
        {
            return this.mCurAnimationSpeed;
        }
        set
        {
            // Compares against animator.speed, not the cached value, and the cache only changes
            // when the speed changes. Die(true) and DieAnimation write animator.speed directly, so
            // after Die(true) the animator runs at 0 while Speed still returns 1.
            if (!Mathf.Approximately(this.animator.speed, value))
            {
                this.animator.speed = value;
                this.mCurAnimationSpeed = value;
            }
        }
    }

    /// <summary>
    /// 设置动画更新模式
    /// </summary>
    /// <param name="mode">Mode.游戏生命周期正常状态下为AnimatorUpdateMode.Normal，
    ///                       游戏生命周期在受到影响时（timeScale = 0）为AnimatorUpdateMode.UnscaledTime</param>
    public void SetAnimatorUpdateMode(AnimatorUpdateMode mode)
    {
        this.animator.updateMode = mode;
    }

    /// <summary>
    /// 角色死亡
    /// </summary>
    /// <param name="frozen">是否播放死亡动画</param>
    /// <returns>已播放死亡动画为true</returns>
    public bool Die(bool frozen)
    {
        // Die returns true in every case. With frozen true it holds the current pose by zeroing
        // the animator speed instead of playing the die state; DieAnimation later restores speed 1
        // and plays it.
        this.playerCtrl.pathFinder.StopMove(false);

        this.m_curState = E_CharacterState.StateDie;
        m_CState = E_CharacterState.StateDie;

        // runStage 0 leaves the run animation. ShootEnd clears the fire flag and ends weapon fire
        // before the weapon is hidden and its reload interrupted.
        SetInt("runStage", 0);
        ShootEnd();
        this.playerCtrl.currentWeapon.HidenWeapon(false);
        this.playerCtrl.currentWeapon.Reload_Interrupt();

        //直接冻结人物类型
        if( frozen )
        {
            animator.speed = 0;
        }
        else
        {
            animator.Play(die_hash);
        }
              
        // bAdjustPlayer is switched on only by transitions into standing and off by transitions
        // out of it, including death.
        this.playerCtrl.playerCamera.bAdjustPlayer = false;
        return true;
    }

    /// <summary>因为在onKill时设置了animator速度为0，所以复活时要将速度调回正常</summary>
    public void DieAnimation()
    {
        this.animator.speed = 1;
        this.animator.Play(die_hash);
    }

    /// <summary>
    /// 蹲下状态
    /// </summary>
    /// <param name="is_force">强制蹲下（用于换枪或换弹等情况的	立刻执行蹲下动作）</param>
    /// <returns>蹲下动作成功执行返回true</returns>
    public bool Squat(bool is_force)
    {
        // Already squatting: nothing is replayed and the call succeeds.
        if (this.m_curState == E_CharacterState.StateSquat)
        {
            return true;
        }

        // A dead character squats only when forced. Grenade_Begin and the stand branch of
        // ReloadGun_Begin call Squat(false), so neither can bring a dead character back.
        if (this.m_curState == E_CharacterState.StateDie && !is_force)
        {
            return false;
        }

        // The previous state is kept so the branch below can choose the transition animation after
        // m_curState is overwritten.
        E_CharacterState preState = this.m_curState;

        this.m_curState = E_CharacterState.StateSquat;
        m_CState = E_CharacterState.StateSquat;

        // Clearing the key makes Update arm it again only after the squat idle is reached and
        // DELAY_SQUAT_KEY_TIME has passed.
        this.m_fDelaySquatKey = -1.0f;
        this.m_squatKey = false;

        this.animator.SetBool("squat", true);
        SetInt("runStage", 0);
        // squatFace 1 selects the left-facing clips here and below; any other value selects the
        // right-facing ones.
        SetInt("currentSquatFace", this.playerCtrl.pathFinder.squatFace);
        if (preState == E_CharacterState.StateStand)
        {
            this.playerCtrl.playerCamera.bAdjustPlayer = false;
            if (this.playerCtrl.pathFinder.squatFace == 1)
            {
                animator.Play(stand_squat_face_left_hash);
            }
            else
            {
                animator.Play(stand_squat_face_right_hash);
            }
            // The argument is false while a reload is running or a grenade is being thrown, and
            // true otherwise.
            this.playerCtrl.currentWeapon.HidenWeapon(this.nReloadState != 1 && this.m_grenade != 1);
        }
        else if (preState == E_CharacterState.StateDie)
        {
            if (this.playerCtrl.pathFinder.squatFace == 1)
            {
                animator.Play(squat_face_left_hash);
            }
            else
            {
                animator.Play(squat_face_right_hash);
            }
        }
        else if (preState == E_CharacterState.StateMove)
        {
            // From moving, no state is played here; only the squat bool and runStage 0 set above
            // change.
            this.playerCtrl.pathFinder.StopMove(false);
        }

        // When no grenade or RPG is in progress, the weapon must reload and no reload is pending
        // or running, the reload is marked pending (-1). Update's squat branch then calls
        // ReloadGun_Begin once the squat key is armed.
        if (this.m_Rpg == 0
            && this.m_grenade == 0
            && this.playerCtrl.currentWeapon.MustReload()
            && this.nReloadState == 0)
        {
            this.nReloadState = -1;
        }
        return true;
    }

    /// <summary>
    /// 换弹动画的开始
    /// </summary>
    /// <returns>开始换弹动作成功执行返回true</returns>
    public bool ReloadGun_Begin()
    {
        // 当状态不是squat或move时，先蹲下再换弹
        if (this.m_curState != E_CharacterState.StateMove
            && this.m_curState != E_CharacterState.StateSquat)
        {
            // From standing or dead, the reload is only marked pending and the character squats.
            // Example: standing with an empty magazine sets -1 and plays stand_squat; once the
            // squat idle has shown for 0.05 s, Update calls this method again and the reload
            // starts. Squat(false) fails when dead, yet true is still returned.
            this.nReloadState = -1;
            this.Squat(false);
            return true;
        }

        // The sound and Reload_Start run only when entering state 1, so a later call replays the
        // animation without restarting the weapon's reload.
        if (this.nReloadState != 1)
        {
            this.nReloadState = 1;
            this.playerCtrl.currentWeapon.PlayWeaponSound(WeaponAudioIndex.WEAPON_AUDIO_RELOAD);
            this.playerCtrl.currentWeapon.Reload_Start();
        }

        // The reload clip plays only while squatting. While moving, the state and weapon reload
        // start but the run animation continues.
        if (this.m_curState == E_CharacterState.StateSquat)
        {
            if (this.playerCtrl.pathFinder.squatFace == 1)
                this.animator.Play(CharacterAnimation.squat_load_face_left_hash);
            else
                this.animator.Play(CharacterAnimation.squat_load_face_right_hash);

            // Stretches a 3-second clip, the same value as RELOAD_TIME_EXPECT, to the weapon's
            // reload time. Example: reloadTime 1.5 gives speed 2; reloadTime 6 gives 0.5.
            this.Speed = 3.0f / this.playerCtrl.currentWeapon.reloadTime;

            //设置瞄准镜的角度恢复为一正一负的初始状态
            this.playerCtrl.playerCamera.ClearPlayerRotationXZ();
        }

        // Sent on every call that reaches this point, including the move case, but not on the
        // pending-and-squat return above.
        RTData.Instance.Sync(RT_SYNC.RT_SYNC_LoadingTheGun);

        return true;
    }

    /// <summary>
    /// 换弹动作的结束
    /// </summary>
    /// <param name="is_reload_success">真表示换弹成功</param>
    /// <returns>结束换住动作成功执行返回true</returns>
    public bool ReloadGun_End(bool is_reload_success)
    {
        // Clears the reload state and restores normal speed in every state. Only the squat state
        // also returns to an animation.
        this.nReloadState = 0;
        Speed = 1;
        // While squatting, the character ends in the squat idle that matches squatFace.
        if (this.m_curState == E_CharacterState.StateSquat)
        {
            AnimatorStateInfo animatorInfo = this.animator.GetCurrentAnimatorStateInfo(0);
            if (is_reload_success || (animatorInfo.nameHash != CharacterAnimation.squat_face_left_hash && animatorInfo.nameHash != CharacterAnimation.squat_face_right_hash))
            {
                if (this.playerCtrl.pathFinder.squatFace == 1)
                    this.animator.Play(CharacterAnimation.squat_face_left_hash);
                else
                    this.animator.Play(CharacterAnimation.squat_face_right_hash);
            }
           
            if (this.playerCtrl.pathFinder.squatFace == 1)
                this.animator.Play(CharacterAnimation.squat_face_left_hash);
            else
                this.animator.Play(CharacterAnimation.squat_face_right_hash);
        }
        return true;
    }

    /// <summary>
    /// 换枪动画开始
    /// </summary>
    /// <returns>开始换枪成功返回true</returns>
    public bool ChangeGun_Begin()
    {
        // The weapon switch happens before any animation. Real time since startup ignores
        // timeScale and feeds isResponseChangeGun. Example: a change at 10.0 s makes a request at
        // 10.3 s fail, because 0.3 is not above 0.4.
        this.playerCtrl.DoChangeWeapon();
        this.m_fLastChangeGun = Time.realtimeSinceStartup;

        if (this.m_curState == E_CharacterState.StateSquat)
        {
            // Clearing the key keeps Update from firing or reloading until the idle is reached
            // again and the delay has run.
            this.m_squatKey = false;
            this.m_fDelaySquatKey = -1.0f;

            if (this.playerCtrl.pathFinder.squatFace == 1)
                this.animator.Play(CharacterAnimation.squat_changegun_face_left_hash);
            else
                this.animator.Play(CharacterAnimation.squat_changegun_face_right_hash);
        }
        else if (this.m_curState == E_CharacterState.StateStand)
        {
            this.m_standKey = false;
            this.m_fDelayStandKey = -1.0f;

            this.animator.Play(CharacterAnimation.stand_changegun_hash);
            this.playerCtrl.currentWeapon.ShownWeapon();
        }
        else if (this.m_curState == E_CharacterState.StateMove
            && this.playerCtrl.currentWeapon.MustReload())
        {
            this.ReloadGun_Begin();
        }

        RTData.Instance.Sync(RT_SYNC.RT_SYNC_SwitchWeapon);

        return true;
    }

    /// <summary>
    /// 射击动画开始
    /// </summary>
    /// <returns>开始射击动作成功返回true</returns>
    public bool ShootBegin()
    {
        // From squat, stands up. For sniper weapons the fire flag stays off, so the first
        // ShootBegin only stands and a second one while standing arms the fire.
        if (this.m_curState == E_CharacterState.StateSquat)
        {
            this.m_curState = E_CharacterState.StateStand;
            m_CState = E_CharacterState.StateStand;

            this.m_standKey = false;
            this.m_fDelayStandKey = -1.0f;

            this.animator.SetBool("squat", false);
            this.m_fireTagOn = !this.playerCtrl.currentWeapon.isSniperWeapon;

            if (this.playerCtrl.pathFinder.squatFace == 1)
                this.animator.Play(CharacterAnimation.squat_face_left_standup_hash);
            else
                this.animator.Play(CharacterAnimation.squat_face_right_standup_hash);

            this.playerCtrl.playerCamera.bAdjustPlayer = true;

            RTData.Instance.Sync(RT_SYNC.RT_SYNC_RoleStandUp);
        }
        else if (this.m_curState == E_CharacterState.StateStand)
        {
            // Already standing: only the fire flag is set, with no animation or sync.
            this.m_fireTagOn = true;
        }
        else if (this.m_curState == E_CharacterState.StateMove)
        {
            // From moving, stops the path, then stands up using the clip chosen by runFace instead
            // of squatFace.
            this.playerCtrl.pathFinder.StopMove(false);

            this.m_curState = E_CharacterState.StateStand;
            m_CState = E_CharacterState.StateStand;


            this.m_standKey = false;
            this.m_fDelayStandKey = -1.0f;

            this.animator.SetBool("squat", false);
            this.m_fireTagOn = !this.playerCtrl.currentWeapon.isSniperWeapon;

            if (this.playerCtrl.pathFinder.runFace == 1)
                this.animator.Play(CharacterAnimation.squat_face_left_standup_hash);
            else
                this.animator.Play(CharacterAnimation.squat_face_right_standup_hash);

            this.playerCtrl.playerCamera.bAdjustPlayer = true;

            RTData.Instance.Sync(RT_SYNC.RT_SYNC_RoleStandUp);
        }

        // Runs in every state, including death, where nothing else in this method applies.
        this.playerCtrl.currentWeapon.ShownWeapon();
        return true;
    }

    /// <summary>
    /// 射击动画的结束
    /// </summary>
    /// <returns>结束射击动作成功返回true</returns>
    public bool ShootEnd()
    {
        // Called by Die and after each sniper shot in Update, so a sniper needs a new ShootBegin
        // per shot.
        this.m_fireTagOn = false;
        this.playerCtrl.currentWeapon.Fire_End();
        return true;
    }

    /// <summary>
    /// 移动
    /// </summary>
    /// <param name="is_user_action">true表示用户操纵的移动，false表示系统的移动</param>
    /// <returns>true表示移动成功</returns>
    public bool Move(bool is_user_action)
    {
        // No state check is made here; callers are expected to gate this with isResponseMove.
        E_CharacterState preState = this.m_curState;
        this.m_curState = E_CharacterState.StateMove;
        m_CState = E_CharacterState.StateMove;

        this.m_isSystemMove = !is_user_action;

        // Moving cancels any grenade or RPG that was begun but not thrown.
        this.m_grenade = 0;
        this.m_Rpg = 0;

        this.playerCtrl.skillManager.InterruptSkill();     //交换武器或移动导致技能失败

        // 精确设定前
        if (this.playerCtrl.currentWeapon.MustReload() && this.nReloadState == 0 || this.nReloadState == -1)
        {       
            this.ReloadGun_Begin();
        }
        // 精确设定后
        if (preState == E_CharacterState.StateStand )
        {
            this.playerCtrl.playerCamera.bAdjustPlayer = false;
            this.playerCtrl.currentWeapon.HidenWeapon(this.nReloadState == 0);
        }

        // The squat reload speed-up does not apply to the run clip, so a running reload plays the
        // run at normal speed.
        if (this.nReloadState == 1)
        {
            this.Speed = 1.0f;
        }

        // runStage 1 and the facing are set before the run state is played directly.
        SetInt("runStage", 1);
        SetInt("runFace", this.playerCtrl.pathFinder.runFace);
        this.animator.Play(CharacterAnimation.run_hash);

        this.playerCtrl.playerCamera.ClearPlayerRotationXZ();
        return true;
    }

    /// <summary>
    /// 开始投掷手雷
    /// </summary>
    /// <returns>手雷开始动作执行成功返回true</returns>
    public bool Grenade_Begin()
    {
        // The flag is set before Squat, so Squat passes false to HidenWeapon and skips marking a
        // pending reload. Update's squat branch also skips reloads while the flag is 1.
        this.m_grenade = 1;
        this.Squat(false);
        this.playerCtrl.currentWeapon.Reload_Interrupt();
        return true;
    }

    public bool RPG_Begin()
    {
        // With m_Rpg set, Update's stand branch does not fire until RPG_Throw clears it.
        this.m_Rpg = 1;
        this.Stand();
        this.playerCtrl.currentWeapon.Reload_Interrupt();
        return true;
    }

    /// <summary>
    /// 站立
    /// </summary>
    /// <returns>站立成功返回true</returns>
    public bool Stand()
    {
        // Matches ShootBegin's transitions, except the fire flag is always cleared and both
        // branches choose the stand-up clip by runFace.
        if (this.m_curState == E_CharacterState.StateSquat)
        {
            this.m_curState = E_CharacterState.StateStand;
            m_CState = E_CharacterState.StateStand;

            this.m_standKey = false;
            this.m_fDelayStandKey = -1.0f;

            this.animator.SetBool("squat", false);
            this.m_fireTagOn = false;

            if (this.playerCtrl.pathFinder.runFace == 1)
                this.animator.Play(CharacterAnimation.squat_face_left_standup_hash);
            else
                this.animator.Play(CharacterAnimation.squat_face_right_standup_hash);

            this.playerCtrl.playerCamera.bAdjustPlayer = true;

            RTData.Instance.Sync(RT_SYNC.RT_SYNC_RoleStandUp);
        }
        else if (this.m_curState == E_CharacterState.StateStand)
        {
            return true;
        }
        else if (this.m_curState == E_CharacterState.StateMove)
        {
            this.playerCtrl.pathFinder.StopMove(false);

            this.m_curState = E_CharacterState.StateStand;
            m_CState = E_CharacterState.StateStand;

            this.m_standKey = false;
            this.m_fDelayStandKey = -1.0f;

            this.animator.SetBool("squat", false);
            this.m_fireTagOn = false;

            if (this.playerCtrl.pathFinder.runFace == 1)
                this.animator.Play(CharacterAnimation.squat_face_left_standup_hash);
            else
                this.animator.Play(CharacterAnimation.squat_face_right_standup_hash);

            this.playerCtrl.playerCamera.bAdjustPlayer = true;

            RTData.Instance.Sync(RT_SYNC.RT_SYNC_RoleStandUp);
        }
        return true;
    }

    /// <summary>
    /// 手雷扔掷
    /// </summary>
    /// <returns></returns>
    public bool Grenade_Throw()
    {
        // The flag is cleared before the throw; the grenade itself is cast by the skill component
        // named LaunchRocket.
        this.m_grenade = 0;
        if( this.playerCtrl.pathFinder.squatFace == 1 )
            this.animator.Play(CharacterAnimation.squat_grenade_face_left_hash);
        else
            this.animator.Play(CharacterAnimation.squat_grenade_face_right_hash);

        LaunchRocket launchRocket = this.playerCtrl.skillManager.GetSkillComponent("LaunchRocket") as LaunchRocket;
        launchRocket.CastSkill(2);
        return true;
    }

    public bool RPG_Throw()
    {
        // The rpgFire trigger goes through SetTrigger's same-name check; the rocket is cast by the
        // LaunchRPG skill component and the weapon is shown again.
        this.m_Rpg = 0;
        this.SetTrigger("rpgFire");

        LaunchRPG launchRPG = this.playerCtrl.skillManager.GetSkillComponent("LaunchRPG") as LaunchRPG;
        launchRPG.CastSkill(2);
        this.playerCtrl.currentWeapon.ShownWeapon();
        return true;
    }
    
    /// <summary>
    /// 角色动画更新事件
    /// </summary>
    private void Update()
    {
        // Only stand and squat are handled; nothing runs while moving or dead. Countdowns use
        // unscaledDeltaTime, matching the animator's unscaled update mode.
        if (this.m_curState == E_CharacterState.StateStand)
        {
            if (this.m_standKey)
            {
                if (this.m_Rpg == 0 && this.m_grenade == 0)
                {
                    // CanFireState 0 allows a shot and -1 starts a reload. Any other value does
                    // nothing this frame.
                    int canFireState = this.playerCtrl.currentWeapon.CanFireState();
                    if (canFireState == 0)
                    {
                        // Fires every frame while the flag is on; ShootBegin sets it and ShootEnd
                        // clears it.
                        if (this.m_fireTagOn)
                        {
                            // Auto-aim runs only when the CrazyBattle skill bar exists and its
                            // auto weapon skill is on.
                            if (UICrazyBattleSkillBar.C_UICrazyBattleSkillBar != null)
                            {

                                if (UICrazyBattleSkillBar.C_UICrazyBattleSkillBar.m_IsAutoWeaponSkill)
                                {
                                    // Unity's bool conversion treats a destroyed target as absent.
                                    // When both a "Bip01 Head" and an "Armature" collider exist,
                                    // each one updates the camera in turn, so the last in child
                                    // order decides the aim.
                                    if (CrazyBattle.m_CrazyBattle.m_HitMonster)
                                    {
                                        BoxCollider[] monsterBoxCollider = CrazyBattle.m_CrazyBattle.m_HitMonster.GetComponentsInChildren<BoxCollider>();

                                        for (int i = 0; i < monsterBoxCollider.Length; ++i)
                                        {
                                            if (monsterBoxCollider[i].name == "Bip01 Head")
                                            {
                                                PlayerController.Instance.playerCamera.UpdateCamera_LookAt(monsterBoxCollider[i].gameObject.transform.position);
                                                PlayerController.Instance.playerCamera.UpdatePlayerRotation();
                                            }

                                            else if (monsterBoxCollider[i].name == "Armature")
                                            {
                                                PlayerController.Instance.playerCamera.UpdateCamera_LookAt(monsterBoxCollider[i].gameObject.transform.position);
                                                PlayerController.Instance.playerCamera.UpdatePlayerRotation();
                                            }
                                        }

                                    }

                                    else
                                    {
                                        // The current target is dropped and the nearest live
                                        // monster is picked. Index 0 seeds m_PassWay and later
                                        // entries replace it only when closer. Destroyed entries
                                        // are removed and i is decremented so the shifted entry is
                                        // checked. Example: distances 8, destroyed, 5 give 8
                                        // first, remove the destroyed entry, then 5 < 8 makes the
                                        // third monster the target. Aiming uses it from the next
                                        // frame.
                                        CrazyBattle.m_CrazyBattle.m_MonsterList.Remove(CrazyBattle.m_CrazyBattle.m_HitMonster);

                                        for (int i = 0; i < CrazyBattle.m_CrazyBattle.m_MonsterList.Count; i++)
                                        {
                                            if (i == 0)
                                            {
                                                if (CrazyBattle.m_CrazyBattle.m_MonsterList[i])
                                                {
                                                    CrazyBattle.m_CrazyBattle.m_PassWay = (CrazyBattle.m_CrazyBattle.m_MonsterList[i].transform.position - PlayerController.Instance.gameObject.transform.position).magnitude;
                                                    CrazyBattle.m_CrazyBattle.m_HitMonster = CrazyBattle.m_CrazyBattle.m_MonsterList[i];
                                                }
                                                else
                                                {
                                                    CrazyBattle.m_CrazyBattle.m_MonsterList.RemoveAt(i);
                                                    i--;
                                                }


                                            }
                                            else
                                            {
                                                if (CrazyBattle.m_CrazyBattle.m_MonsterList[i])
                                                {
                                                    if ((CrazyBattle.m_CrazyBattle.m_MonsterList[i].transform.position - PlayerController.Instance.gameObject.transform.position).magnitude < CrazyBattle.m_CrazyBattle.m_PassWay)
                                                    {
                                                        CrazyBattle.m_CrazyBattle.m_PassWay = (CrazyBattle.m_CrazyBattle.m_MonsterList[i].transform.position - PlayerController.Instance.gameObject.transform.position).magnitude;
                                                        CrazyBattle.m_CrazyBattle.m_HitMonster = CrazyBattle.m_CrazyBattle.m_MonsterList[i];
                                                    }
                                                }
                                                else
                                                {
                                                    CrazyBattle.m_CrazyBattle.m_MonsterList.RemoveAt(i);
                                                    i--;
                                                }

                                            }

                                        }
                                    }
                                }
                            }

                            // The shot fires whether or not an aim target was found this frame.
                            // Sniper weapons use the big trigger, laser weapons no trigger, and
                            // all others the small one.
                            this.playerCtrl.currentWeapon.Fire_Player();
                            if (this.playerCtrl.currentWeapon.isSniperWeapon)
                            {
                                this.SetTrigger("gunFireBig");
                            }
                            else if (!this.playerCtrl.currentWeapon.isLaserWeapon)
                            {
                                this.SetTrigger("gunFireSmall");
                            }

                            if (this.playerCtrl.currentWeapon.isSniperWeapon)
                            {
                                this.ShootEnd();
                            }
                        }
                    }
                    else if (canFireState == -1)
                    {
                        this.ReloadGun_Begin();
                    }
                }
            }
            else
            {
                // The key arms when the countdown reaches zero. At 60 fps a 0.05 s delay takes
                // about three or four frames.
                if (this.m_fDelayStandKey > 0)
                {
                    this.m_fDelayStandKey -= Time.unscaledDeltaTime;
                    if (this.m_fDelayStandKey <= 0)
                    {
                        this.m_fDelayStandKey = -1.0f;
                        this.m_standKey = true;
                    }
                }
                else
                {
                    // The countdown starts only once the animator is in the stand idle or
                    // stand_rpg state, so firing waits for the stand-up clip to finish.
                    AnimatorStateInfo animatorInfo = this.animator.GetCurrentAnimatorStateInfo(0);
                    if (animatorInfo.nameHash == CharacterAnimation.stand_hash
                        || animatorInfo.nameHash == CharacterAnimation.stand_rpg_hash)
                    {
                        this.m_fDelayStandKey = DELAY_STAND_KEY_TIME;
                    }
                }
            }
        }
        else if (this.m_curState == E_CharacterState.StateSquat)
        {
            if (this.m_squatKey == false)
            {
                if (this.m_fDelaySquatKey > 0)
                {
                    this.m_fDelaySquatKey -= Time.unscaledDeltaTime;
                    if (this.m_fDelaySquatKey <= 0)
                    {
                        this.m_fDelaySquatKey = -1.0f;
                        this.m_squatKey = true;
                        // On arming, a pending reload (-1), a running one (1) or a weapon needing
                        // a reload restarts ReloadGun_Begin, unless a grenade is in progress. For
                        // state 1 this replays the reload clip without replaying its sound, for
                        // example after a gun change interrupted it.
                        if (this.m_grenade == 0)
                        {
                            if (this.nReloadState == -1 || nReloadState == 1 || this.playerCtrl.currentWeapon.CanFireState() == -1)
                            {
                                this.ReloadGun_Begin();
                            }
                        }
                    }
                }
                else
                {
                    // As with stand, the delay starts only once either squat idle is playing.
                    AnimatorStateInfo animatorInfo = this.animator.GetCurrentAnimatorStateInfo(0);
                    if (animatorInfo.nameHash == CharacterAnimation.squat_face_left_hash || animatorInfo.nameHash == CharacterAnimation.squat_face_right_hash)
                    {
                        this.m_fDelaySquatKey = DELAY_SQUAT_KEY_TIME;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 响应射击，换弹互斥
    /// </summary>
    /// <returns>是返回true</returns>
    public bool isResponseShoot
    {
        get
        {
            // False while a reload is pending or running, or while dead or in a move the system
            // started. True in squat, stand or a move the user started.
            return !(this.nReloadState == -1 || this.nReloadState == 1 ||
                (this.m_curState != E_CharacterState.StateSquat
                && this.m_curState != E_CharacterState.StateStand
                && !(this.m_curState == E_CharacterState.StateMove && !this.m_isSystemMove)));
        }
    }

    public bool isResponseReloadGun
    {
        get
        {
            // Reload is accepted only when alive and no reload is pending or running.
            return this.m_curState != E_CharacterState.StateDie && this.nReloadState == 0;
        }
    }
    /// <summary>
    /// 响应换枪
    /// </summary>
    /// <returns>是返回true</returns>
    public bool isResponseChangeGun
    {
        get
        {
            return this.m_curState != E_CharacterState.StateDie
                && Time.realtimeSinceStartup - this.m_fLastChangeGun > CharacterAnimation.CHANGE_GUN_INTERVAL;
        }
    }

    public bool isResponseMove
    {
        get
        {
            // Squat, stand or a user move accept movement; death and system moves do not.
            return (this.m_curState == E_CharacterState.StateSquat || this.m_curState == E_CharacterState.StateStand || (this.m_curState == E_CharacterState.StateMove && !this.m_isSystemMove));
        }
    }

    public bool isResponseSquat
    {
        get
        {
            // Squatting again is not accepted while already squatting.
            return (this.m_curState == E_CharacterState.StateStand || (this.m_curState == E_CharacterState.StateMove && !this.m_isSystemMove));
        }
    }

    public bool isResponseSkillGrenade
    {
        get
        {
            return ((this.m_curState == E_CharacterState.StateSquat) || (this.m_curState == E_CharacterState.StateStand) || (this.m_curState == E_CharacterState.StateMove && !this.m_isSystemMove));
        }
    }

    public bool isResponseThrowGrenade
    {
        get
        {
            // True only between Grenade_Begin and either Grenade_Throw or a Move, which both clear
            // the flag.
            return this.m_grenade == 1;
        }
    }

    public bool isResponseThrowRPG
    {
        get
        {
            return this.m_Rpg == 1;
        }
    }

    public bool isMoving
    {
        get
        {
            return this.m_curState == E_CharacterState.StateMove;
        }
    }

    public bool isStand
    {
        get
        {
            return this.m_curState == E_CharacterState.StateStand;
        }
    }
}
