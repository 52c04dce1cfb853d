/*
 * Runs one battle scene. Awake registers the component as the static instance, Start sets up the
 * player and HUD, and each Update polls player and mission state until the battle is won or lost.
 * On an outcome, a settlement coroutine freezes the AI and, outside the newbie tutorial, sends a
 * mode-specific leave request; it shows the win or fail screens only once both a fixed delay and
 * that request's response are done. The class also owns global time control (pause, resume and two
 * slow-motion recoveries), kept in static fields alongside Time.timeScale. Side tables track kills
 * by hit part and enemy type, collider-to-enemy lookups and remaining skill uses, while GameMode
 * keeps the static current and previous mode these paths branch on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class GameManager : MonoBehaviour,NEventSystem.ffIEventListener
{
    /// <summary>
    /// Seconds between a battle outcome and the settlement screens, passed to ShowSettlementUI; it
    /// is waited with WaitForSeconds, so it runs on scaled game time.
    /// </summary>
    private const float MissionCompleteDelay = 3.5f;
    /// <summary>
    /// Per-second rate at which Update raises Time.timeScale back toward 1 after DampGameSpeed; 0
    /// means no ramp is running.
    /// </summary>
    private static float recoverRate = 0.0f;
    /// <summary>
    /// Real seconds left before Update snaps speed back to normal after DelayGameSpeed; 0 or below,
    /// including the -1 written on completion, means inactive.
    /// </summary>
    private static float delayRecover = 0.0f;
    /// <summary>
    /// While true, Update returns at once, so neither slow-motion recovery advances.
    /// </summary>
    private static bool pause = false;
    /// <summary>
    /// True whenever SetGameSpeed got a scale below 1, which includes the 0 used for pausing; every
    /// path that restores full speed clears it.
    /// </summary>
    private static bool slowMotion = false;
    private MissionState mCurMissionState;
    #region MonoBehaviour

    /// <summary>
    /// Set in Awake and cleared in OnDisable and OnDestroy; DoAtFrameEnd, DelayDo and
    /// PaseGame_AtFrameEnd dereference it without a check.
    /// </summary>
    private static GameManager instance;

    /// <summary>
    /// 任务系统
    /// </summary>
    MissionSystem missionSystem;
    /// <summary>
    /// Caches filled lazily by EnemyRootNode and AlliesNode.
    /// </summary>
    GameObject enemyRootNode;
    GameObject alliesRootNode;
    /// <summary>
    /// Gates UpdateGame; it is set in Start and cleared as soon as an outcome is found, so a
    /// settlement coroutine is started only once per outcome.
    /// </summary>
    public bool isTheGame = false;
    private enum EFailReason
    {
        None,
        TimeOver,
        Die
    }
  
    /// <summary>
    /// Read by the settlement requests to encode the outcome; it stays None for completions and for
    /// failures reported through mission states.
    /// </summary>
    private EFailReason _failReason = EFailReason.None;

    /// <summary>
    /// Handshake between the settlement delay and the request response: 0 means neither is done, 1
    /// means the delay finished first and -1 means the response came first. The finish method runs
    /// when the second of the two arrives.
    /// </summary>
    int MissionCompleteDelayStatus = 0;
   

    #endregion

    /// <summary>
    /// Cached in Start; UpdateGame and SetPlayerAnimationUpdateMode read it.
    /// </summary>
    PlayerController curPlayerCtrl = null;

    #region 统计
    /// <summary>
    /// 统计击杀军人的部位
    /// </summary>
    private Dictionary<HitPart, int> mPartKilledInfo = new Dictionary<HitPart, int>();

    /// <summary>
    /// Totals per enemy type of every kill added through AddEnemyKillCount; emptied once the
    /// settlement request has been sent.
    /// </summary>
    private Dictionary<E_EntityType, int> enemyKillCount = new Dictionary<E_EntityType, int>();

    /// <summary>
    /// Same as above, but only for kills whose lethal part was the head.
    /// </summary>
    private Dictionary<E_EntityType, int> enemyHeadKillCount = new Dictionary<E_EntityType, int>();

    /// <summary>
    /// 用于判断射中的是哪个敌人
    /// </summary>
    private Dictionary<Collider, GameObject> dictColliderToEnemy = new Dictionary<Collider, GameObject>(32);
    #endregion



    #region 技能
    /// <summary>
    /// 各技能剩余可释放次数的信息。主键：技能ID；值：剩余使用次数
    /// </summary>
    [HideInInspector]
    private Dictionary<int, int> dictSkillLeftUseTimesInfo = new Dictionary<int, int>(3);
    #endregion


    void Awake()
    {
        // A missing MissionSystem on this GameObject leaves the field null, and UpdateGame then
        // skips its normal-battle checks.
        missionSystem = gameObject.GetComponent<MissionSystem>();
        instance = this;
     
        // InitUI resets UIFunctionRoot.mTurnUI to uiInvalid, which OnDestroy later tests before
        // choosing the screen to return to.
        InitUI();
    }

    void OnDestroy()
    {

        // ResumeGame runs while instance is still set, so time scale, music volume and the player
        // animator mode are all taken out of the paused state before the scene goes.
        PlayerInfo_Skill.DelEventListener(this);
        PlayerInfo.RemoveFakedMainWeapon();
        ResumeGame();

        if (recoverRate > 0.0f)
        {
			Time.timeScale = 1.0f;
            Time.fixedDeltaTime = fixedTimeStep;
            recoverRate = 0.0f;
            slowMotion = false;
        }
       
        if (GameMode.IsPVP)
        {
            // Leaving a PVP match before RTData reports game over sends a run-away sync.
            if (!RTData.Instance.isGameOver)
            {
                RTData.Instance.Sync(RT_SYNC.RT_SYNC_RunAway);
            }

            UIFunctionRoot.mTurnUI = TurnUI.uiPersonvPerson;
        }
        else
        {
            // mTurnUI is only written while it still holds uiInvalid, so a screen chosen elsewhere
            // during the battle is kept. Once a finish method has switched the mode to Peace, the
            // else branch is the one taken.
            if (GameMode.CurGameMode == eGameMode.NormalBattle)
            {
                if (UIFunctionRoot.mTurnUI == TurnUI.uiInvalid)
                {
                    UIFunctionRoot.mTurnUI = TurnUI.uiSelect;
                }
            }
            else
            {
                if (UIFunctionRoot.mTurnUI == TurnUI.uiInvalid)
                {
                    UIFunctionRoot.mTurnUI = TurnUI.uiFunction;
                }
            }
        }

        // Cleared before RTData is destroyed; static helpers that go through instance cannot be
        // used after this.
        instance = null;

        RTData.destroyInstance();
    }


    // Use this for initialization
    void Start()
    {
        UISelect.PlayerLevels = PlayerInfo.level;
        UISelect.PlayerExp = PlayerInfo.exp;


        SoundManager.SetVolumeMusic(1);

        // Mission state and the cached player are set before isTheGame, because the first Update
        // after Start calls UpdateGame, which reads both.
        curMissionState = MissionState.Progressing;

        curPlayerCtrl = PlayerController.Instance;

        isTheGame = true;

        // Time and pause fields are static and outlive a scene, so a pause or slow motion left
        // over from earlier is cleared here.
        ResumeGame();

        RTData.createInstance(false);
        if (RTData.Instance != null)
        {
            // The RTGame component added here is handed over only if RTData creation produced an
            // instance.
            RTData.Instance.OnLevelWasLoaded(gameObject.AddComponent<RTGame>());
        }

        //初始化角色的级别和装备数据
        PlayerController.Instance.OnInitGame();       
        UIMain.m_UIMain.OnInitGame();
        // The true flag skips one frame before waiting for frame end, so OnStartGame runs a frame
        // after the OnInitGame calls above.
        DoAtFrameEnd(OnStartGame, true);

		PlayerInfo_Skill.AddEventListener(this);
    }

    void OnEnable()
    {
        UIManager.ShowUI("UIMonsterHeadTopSign", false);
    }

    void OnStartGame()
    {
        PlayerController.Instance.OnStartGame();
        UIMain.m_UIMain.OnStartGame();
    }


    // Update is called once per frame
    void Update()
    {
        // Paused frames skip outcome checks and both recovery timers entirely.
        if (pause == true)
        {
            return;
        }


        if (isTheGame)
            UpdateGame();

        if (!pause)
        {
            if (recoverRate > 0.0f)
            {
                // Time.deltaTime is itself scaled, so the ramp is slow at low scales and speeds up
                // as the scale rises. For example, at 60 fps with scale 0.2 and rate 2, the first
                // step adds about 2 × 0.2/60 ≈ 0.0067.
                Time.timeScale += recoverRate * Time.deltaTime;
                // Scaling the physics step keeps physics stepping about every 0.02 real seconds
                // while slowed; at scale 0.5 the step is 0.01.
                Time.fixedDeltaTime = fixedTimeStep * Time.timeScale;
                // An overshoot past 1 is clamped and the ramp ends.
                if (Time.timeScale >= 1.0f)
                {
                    Time.timeScale = 1.0f;
                    Time.fixedDeltaTime = fixedTimeStep;
                    recoverRate = 0.0f;
                    slowMotion = false;
                }
            }
        }

        if (!pause)
        {
            if (delayRecover > 0.0f)
            {
                // Counted in unscaled time, so the hold lasts real seconds however slow the game
                // runs; DelayGameSpeed(0.3, 0.5) keeps speed 0.3 for about half a real second.
                delayRecover -= Time.unscaledDeltaTime;
                if (delayRecover < 0.01f)
                {
                    Time.timeScale = 1.0f;
                    Time.fixedDeltaTime = fixedTimeStep;
                    // -1 marks the timer as finished so the test above stops firing.
                    delayRecover = -1.0f;
                    slowMotion = false;
                }
            }
        }
    }
#region Open hatcher config
	private const float delay_open_hatcher = 5.0f;
#endregion 
    /// <summary>
    /// Started by UpdateGame with MissionCompleteDelay. Outside the newbie tutorial, it sends the
    /// mode's leave request at once, waits the scaled delay and pauses. It then either records that
    /// the delay is done or, if the response already came, finishes right away.
    /// </summary>
    IEnumerator ShowSettlementUI(float time)
    {
 
        AISystem.Instance.FreezeAllStart(false);//锁死敌人和自己

        // Reset before any request goes out, so even a response delivered inside Request itself is
        // recorded as arriving first (-1).
        MissionCompleteDelayStatus = 0;
        UIMain.m_UIMain.OnPassLevel();
        
		if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Newbie)==false)
		{
			if (GameMode.CurGameMode.Equals(eGameMode.NormalBattle))
			{
				ReqeustNormalBattleSettlement();
			}
			else if (GameMode.CurGameMode.Equals(eGameMode.DestroyBattle))
			{
				ReqeustDestroyBattleSettlement();
			}
			else if (GameMode.CurGameMode.Equals(eGameMode.CrazyBattle))
			{
				RequestCrazyBattleSettlement();
			}
			enemyKillCount.Clear();
			enemyHeadKillCount.Clear();

			yield return new WaitForSeconds(time);
			// Because the game is paused here, a finish method reached later through a response
			// starts with time frozen until it calls ResumeGame itself.
			PauseGame();

			// Status 0 means the response is not back yet, so 1 lets the response handler finish
			// later. Otherwise the response already set -1, and finishing happens here.
			if (MissionCompleteDelayStatus == 0)
			{
				MissionCompleteDelayStatus = 1;
			}
			else
			{
				if (GameMode.CurGameMode.Equals(eGameMode.NormalBattle))
				{
					doFinishMission();
				}
				else if (GameMode.CurGameMode.Equals(eGameMode.DestroyBattle))
				{
					doFinishDestroy();
				}
			    else if (GameMode.CurGameMode == eGameMode.CrazyBattle)
				{
				    doFinishCrazy();
				}
			}
		}
		else
		{
			// During the newbie tutorial no request is sent and no finish screen follows; the
			// battle resumes after the wait.
			yield return new WaitForSeconds(time);
			ResumeGame();
		}
    }

    /// <summary>
    /// A rank of 0 is turned into a failure code: -3 for death, -2 for timeout. For example, 0
    /// stars after TimeOver sends -2, while 2 stars send 2 whatever _failReason holds, and 0 stars
    /// with reason None sends 0.
    /// </summary>
    private void ReqeustNormalBattleSettlement()
    {
        int rank = missionSystem.missionStarsLevel;

        if (rank == 0)
        {
            if (_failReason == EFailReason.Die)
            {
                rank = -3;
            }
            else if (_failReason == EFailReason.TimeOver)
            {
                rank = -2;
            }
        }

        LS.MsgLeaveStoryLevel msg = new LS.MsgLeaveStoryLevel();
        msg.difficulty_area_level_id = PlayerInfo.CurrentDifficultyAreaLevelId;
        msg.starRank = rank;
        LS.LocalServer.Inst.Request(msg);
    }
    private void ReqeustDestroyBattleSettlement()
    {
        // Outcome code: 1 death, 2 timeout, 3 any other end, including a completed run.
        int settle_type = 3;
        if (_failReason == EFailReason.Die)
        {
            settle_type = 1;
        }
        else if (_failReason == EFailReason.TimeOver)
        {
            settle_type = 2;
        }

        LS.MsgLeaveDestroy msg = new LS.MsgLeaveDestroy();
        msg.settle_type = settle_type;
        msg.templateid = PlayerInfo_Crazy._templateid;
        // Progress value for destroy battles is the monster score.
        msg.score = DestroyBattle.m_DestroyBattle.m_MonsterScore;
        LS.LocalServer.Inst.Request(msg);
    }
    private void RequestCrazyBattleSettlement()
    {
        // Same outcome encoding as the destroy request.
        int settle_type = 3;
        if (_failReason == EFailReason.Die)
        {
            settle_type = 1;
        }
        else if (_failReason == EFailReason.TimeOver)
        {
            settle_type = 2;
        }

        LS.MsgLeaveCrazy msg = new LS.MsgLeaveCrazy();
        msg.settle_type = settle_type;
        msg.templateid = PlayerInfo_Crazy._templateid;
        // Progress value for crazy battles is the number of passed waves.
        msg.wave = CrazyBattle.m_CrazyBattle.m_PassWave;
        LS.LocalServer.Inst.Request(msg);
    }






    /// <summary>
    /// Reached once both the delay and the story-level response are done. Switching to Peace lets
    /// the GameMode setter clear leftover normal-battle tutorials, and ResumeGame lifts the
    /// settlement pause so UI and audio run. A completed mission goes to the win screen, and any
    /// other state goes through ShowBattleEnd to the fail screen.
    /// </summary>
    private void doFinishMission()
    {
        GameMode.CurGameMode = eGameMode.Peace;
        ResumeGame();       

        SoundManager.SetVolumeMusic(0.1f);
        if (curMissionState == MissionState.Completed)
        {

            SoundManager.LoadToPlayAudio("Battle_Win");
            UIManager.SetUIVisible("UIMain", false);
            PlayerController.Instance.characterAnimation.ShootEnd();

            //显示UIFunctionRoot的主界面
            UIHelper.SetVisible<UIFunctionRoot>(UIFunctionRoot.Instance, true);
            UIFunctionRoot.Instance.uiTopRootNode.SetActive(false);
            UIFunctionRoot.Instance.SetAudioLitenserEnable(false);

            //查找直购商品
            if (PlayerInfo.FakedMainWeapon != -1)
            {
                GameObject _discount_weapon_page = UIHelper.ShowUIAndDestroyPre("UIDiscountWeapon");
                UIDiscountWeapon _discount_weapon = _discount_weapon_page.GetComponent<UIDiscountWeapon>();
                _discount_weapon.setReturn(delegate()
                {                    
                    UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIWin");
                });
                _discount_weapon.ShowForBuy(UIDiscountWeapon.commodity);
            }
            else
            {
                UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIWin");
            }
        }
        else
        {
            StartCoroutine(ShowBattleEnd());
        }
    }

    /// <summary>
    /// Destroy-battle finish; it does not read curMissionState and always opens UIWin_Destroy over
    /// the function root.
    /// </summary>
    private void doFinishDestroy()
    {
        GameMode.CurGameMode = eGameMode.Peace;
        ResumeGame();

        PlayerController.Instance.characterAnimation.ShootEnd();

        SoundManager.PlaySFX(SoundManager.Load("Battle_Win"));
        
        //显示UIFunctionRoot的主界面
        UIHelper.SetVisible<UIFunctionRoot>(UIFunctionRoot.Instance, true);
        UIFunctionRoot.Instance.uiTopRootNode.SetActive(false);
        UIFunctionRoot.Instance.SetAudioLitenserEnable(false);
        UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIWin_Destroy");
    }

    /// <summary>
    /// Same sequence as the destroy finish, ending at UIWin_CrazyBattle.
    /// </summary>
    private void doFinishCrazy()
    {
        GameMode.CurGameMode = eGameMode.Peace;
        ResumeGame();

        PlayerController.Instance.characterAnimation.ShootEnd();

        SoundManager.PlaySFX(SoundManager.Load("Battle_Win"));
        
        //显示UIFunctionRoot的主界面
        UIHelper.SetVisible<UIFunctionRoot>(UIFunctionRoot.Instance, true);
        UIFunctionRoot.Instance.uiTopRootNode.SetActive(false);
        UIFunctionRoot.Instance.SetAudioLitenserEnable(false);
        UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIWin_CrazyBattle");
    }



    /// <summary>
    /// Response handler for destroy and crazy requests. Status 0 means the settlement delay is
    /// still running, so -1 tells the coroutine to finish by itself; otherwise the delay has ended
    /// and the matching finish method runs now. Other modes do nothing here.
    /// </summary>
    public void OnResponseFinishMission()
    {
        if (MissionCompleteDelayStatus == 0)
        {
            MissionCompleteDelayStatus = -1;
        }
        else
        {
            if (GameMode.CurGameMode == eGameMode.DestroyBattle)
            {
                doFinishDestroy();
            }
            else if (GameMode.CurGameMode == eGameMode.CrazyBattle)
            {
                doFinishCrazy();
            }
        }
    }

    /// <summary>
    /// Story-level counterpart with the same handshake, always finishing through doFinishMission;
    /// result is not read.
    /// </summary>
    public void OnResponseLevelStoryLevel(object result)
    {
        if (MissionCompleteDelayStatus == 0)
        {
            MissionCompleteDelayStatus = -1;
        }
        else
        {
            doFinishMission();
        }
    }

    void OnDisable()
    {
        if (UIFunctionRoot.Instance != null)
        {
            // Turns back on the audio listener that the finish paths disabled.
            UIFunctionRoot.Instance.SetAudioLitenserEnable(true);
        }
        instance = null;
    }

    public static bool isPause
    {
        get
        {
            return pause;
        }
    }

    public static bool isSlowMotion
    {
        get
        {
            return slowMotion;
        }
    }

    /// <summary>
    /// Optionally skips one frame, then waits until that frame has finished rendering before
    /// invoking the callback.
    /// </summary>
    private IEnumerator do_at_frame_end(Callback callback, bool delay_one_frame)
    {
        if (delay_one_frame)
        {
            yield return null;
        }
        yield return new WaitForEndOfFrame();
        callback();
    }

    //在一帧结束时执行回调函数
    public static void DoAtFrameEnd(Callback callback, bool delay_one_frame = false)
    {
        // The coroutine lives on the current instance, so instance must be set, and the callback
        // is lost if that component is destroyed first.
        instance.StartCoroutine(instance.do_at_frame_end(callback, delay_one_frame));
    }

    //一段时间之后执行回调函数
    private IEnumerator delay_do(Callback callback, float delay_time)
    {
        // WaitForSeconds uses scaled time, so the delay stretches under slow motion and does not
        // elapse while paused.
        yield return new WaitForSeconds(delay_time);
        callback();
    }

    public static void DelayDo(Callback callback, float delay_time)
    {
        instance.StartCoroutine(instance.delay_do(callback, delay_time));
    }

    public static void PaseGame_AtFrameEnd()
    {
        Callback __next_update = () =>
        {
            PauseGame();
        };
        // Pauses at the end of the next frame rather than immediately.
        instance.StartCoroutine(instance.do_at_frame_end(__next_update, true));
    }

    public static void PauseGame()
    {
        // Only the first call saves the current scale, which may be a slow-motion value, and
        // freezes time. Repeat calls change nothing except stopping camera shake again, which
        // needs PlayerController.Instance.
        if (pause == false)
        {
            timeScaleBeforePause = Time.timeScale;
            SoundManager.SetVolumeMusic(0.1f);
            SetGameSpeed(0);
            pause = true;
            if (instance != null)
            {
                // Normal mode ties the player animator to scaled time, so its animation stops with
                // the game instead of running on unscaled time.
                instance.SetPlayerAnimationUpdateMode(AnimatorUpdateMode.Normal);
            }
        }
        PlayerController.Instance.playerCamera.StopShakeCamera();
    }

    public static void ResumeGame()
    {
        if (pause == true)
        {
            // Restores the scale PauseGame saved, then resets the saved value to 1.
            SetGameSpeed(timeScaleBeforePause);
            SoundManager.SetVolumeMusic(1);
            timeScaleBeforePause = 1;
            pause = false;
            if (instance != null)
            {
                instance.SetPlayerAnimationUpdateMode(AnimatorUpdateMode.UnscaledTime);
            }
        }

        // Any running damp or delay recovery is cancelled by snapping to full speed. For example,
        // pausing at 0.3 during a delay hold and resuming ends at 1, not 0.3; called while not
        // paused, only this reset happens.
        if (recoverRate > 0.0f)
        {
			Time.timeScale = 1.0f;
            Time.fixedDeltaTime = fixedTimeStep;
            recoverRate = 0.0f;
            slowMotion = false;
        }
        if (delayRecover > 0.0f)
        {
            Time.timeScale = 1.0f;
            Time.fixedDeltaTime = fixedTimeStep;
            delayRecover = -1.0f;
            slowMotion = false;
        }
    }

    public static void DampGameSpeed(float timeScale, float recover)
    {
        // Rates below 0.01 are raised so the ramp always ends. A running delay timer is not
        // cleared, so whichever finishes first restores speed 1.
        recoverRate = recover;
        if (recoverRate < 0.01f)
        {
            recoverRate = 0.01f;
        }
        SetGameSpeed(timeScale);
    }
    public static void DelayGameSpeed(float timeScale, float _delayRecover)
    {
        // Holds timeScale for this many real seconds, at least 0.01, after which Update snaps back
        // to 1.
        delayRecover = _delayRecover;
        if (delayRecover < 0.01f)
        {
            delayRecover = 0.01f;
        }
        SetGameSpeed(timeScale);
    }

    /// <summary>
    /// Scale saved by PauseGame for ResumeGame; it holds 1 whenever the game is not paused.
    /// </summary>
    private static float timeScaleBeforePause = 1.0f;
    /// <summary>
    /// Base physics step that SetGameSpeed multiplies and that every restore to full speed writes
    /// back.
    /// </summary>
    private static float fixedTimeStep = 0.02f;

    public void SetPlayerAnimationUpdateMode(AnimatorUpdateMode mode)
    {
        // curPlayerCtrl is set in Start, so calls made earlier have no effect.
        if (curPlayerCtrl != null)
        {
            curPlayerCtrl.characterAnimation.SetAnimatorUpdateMode(mode);
        }
    }
    public static void RecoverGameSpeed()
    {
        // While paused this does nothing; ResumeGame later restores the saved scale.
        if (!pause)
        {
            SetGameSpeed(1);
        }
    }
    public static void SetGameSpeed(float timeScale)
    {
        Time.timeScale = timeScale;

        // The 0.001 floor keeps the step positive when pausing with scale 0; scale 0.5 gives 0.01,
        // and scale 0 gives 0.001.
        Time.fixedDeltaTime = Mathf.Max(fixedTimeStep * timeScale, 0.001f);
        if (timeScale < 1.0f)
        {
            slowMotion = true;
        }
        else
        {
            slowMotion = false;
        }

    }

    /// <summary>
    /// 初始化菜单界面的抬头界面
    /// </summary>
    void InitUI()
    {
        // An existing UIMain object in the scene is registered with UIManager if present; UITip is
        // loaded and hidden at once.
        GameObject uiMain = GameObject.Find("UIMain");
        if (uiMain != null)
        {
            UIManager.AddUI(uiMain, "UIMain", true);
        }
        UIManager.LoadUI("UITip");
        UIManager.HideUI("UITip");

        LoadUIRoot();
    }

    private void LoadUIRoot()
    {
        // uiInvalid lets OnDestroy tell whether anything chose a return screen, and the function
        // root stays hidden until a finish path shows it.
        UIFunctionRoot.mTurnUI = TurnUI.uiInvalid;
        UIManager.LoadUIRoot();
        UIHelper.SetVisible<UIFunctionRoot>(UIFunctionRoot.Instance, false);
    }


    //游戏倒计时时间到
    public void OnGameCountDownOver()
    {
        // The next UpdateGame sees Failed and starts settlement, which reads TimeOver from
        // _failReason.
        _failReason = EFailReason.TimeOver;
        curMissionState = MissionState.Failed;
        UIHelper.SendMsgToUI("UIMain", "OnCountDownOver");
    }

    public GameObject EnemyRootNode
    {
        get
        {
            // The first read searches the scene by name and caches the result; while nothing is
            // found, each read repeats the search and returns null.
            if (enemyRootNode == null)
            {
                enemyRootNode = GameObject.Find("Enermies");
            }
            return enemyRootNode;
        }
        set
        {
            enemyRootNode = value;
        }
    }
    public GameObject AlliesNode
    {
        get
        {
            // Same lazy lookup and caching as EnemyRootNode.
            if (alliesRootNode == null)
            {
                alliesRootNode = GameObject.Find("Allies");
            }
            return alliesRootNode;
        }
        set
        {
            alliesRootNode = value;
        }
    }

    public MissionState curMissionState
    {
        get { return mCurMissionState; }
        set { mCurMissionState = value; }
    }

    public static GameManager Instance
    {
        get
        {
            return instance;
        }
    } 

    public int GetPartKilledNum(HitPart part)
    {
        // A part with no kills recorded returns 0.
        if (mPartKilledInfo != null && mPartKilledInfo.ContainsKey(part))
            return mPartKilledInfo[part];
        return 0;
    }

    public void AddPartKilledNum(HitPart part, int nNum)
    {
        if (mPartKilledInfo == null)
            mPartKilledInfo = new Dictionary<HitPart, int>();

        // The first addition for a part creates its entry.
        if (mPartKilledInfo.ContainsKey(part))
            mPartKilledInfo[part] += nNum;
        else
            mPartKilledInfo[part] = nNum;
    }

    public void AddEnemyKillCount(E_EntityType type, HitPart hitPart, int num) {
        int kill_count;
        // TryGetValue leaves the out value at 0 when the type is absent, so the first kill stores
        // num.
        enemyKillCount.TryGetValue(type, out kill_count);//get the old count if it exist
        enemyKillCount[type] = kill_count + num;

		// The statistics counter goes up by 1 whatever num is, keyed by the enum's integer value
		// as text.
		LS.GameStatistics.Instance.IncCounter("ENEMY_KILL", 1, ((int)type).ToString());


        if (hitPart == HitPart.Head) 
        {
            int kill_count_head;
            enemyHeadKillCount.TryGetValue(type, out kill_count_head);//get the old count if it exist
            enemyHeadKillCount[type] = kill_count_head + num;

            LS.GameStatistics.Instance.IncCounter("ENEMY_KILL_HEAD", 1, ((int)type).ToString());
        }
    }

    public void OnHeroHPPercentageChange(int hp_percentage)
    {
        // Mission condition id 1 carries the hero HP percentage.
        missionSystem.OnMissionCondTrigger(new MissionCondTrigger(1, hp_percentage));
    }

    public void OnFBPassedTimeChanged(int passed_time)
    {
        // Mission condition id 2 carries the passed time.
        missionSystem.OnMissionCondTrigger(new MissionCondTrigger(2, passed_time));
    }

    public void OnMonsterKilled(GameObject dead, HitPart lethalPart, E_EntityType dead_enemy_type, bool killer_is_player, int kill_way)
    {
        // Collider mappings are removed first so later hit queries no longer resolve to the dead
        // enemy.
        RemoveEnemyForDead(dead);
        AddPartKilledNum(lethalPart, 1);
        AddEnemyKillCount(dead_enemy_type, lethalPart, 1);
        // Condition id 3 fires only for known enemy types; LevelManager is told only if it exists,
        // and the HUD's part-kill display updates only for player kills.
        if (dead_enemy_type != E_EntityType.EntityType_Unknown)
        {
            MissionCondTrigger.C_KillEnemy __args = new MissionCondTrigger.C_KillEnemy();
            __args.killer_is_player = killer_is_player;
            __args.kill_part = lethalPart;
            __args.kill_way = kill_way;
            __args.enemy_type = dead_enemy_type;
            missionSystem.OnMissionCondTrigger(new MissionCondTrigger(3, __args));
        }

		if(LevelManager.Inst != null)
		{
            LevelManager.Inst.OnMonsterDie(dead);
		}


        if (killer_is_player)
        {
            UIHelper.SendMsgToUI("UIMain", "UpdatePartKilledInfo", lethalPart);
        }
    }

    public int GetKilledSoldierCount()
    {
        // Sums every part total; when all kills arrive through OnMonsterKilled this is the death
        // count, so Head 3 and Body 2 give 5.
        if (mPartKilledInfo == null) return 0;
        int count = 0;
        foreach (KeyValuePair<HitPart, int> item in mPartKilledInfo)
        {
            count += item.Value;
        }
        return count;
    }

    //--------- 游戏控制 ---------//
    /// <summary>
    /// 检测游戏状态
    /// </summary>
    private void UpdateGame()
    {
        // For modes other than destroy and crazy, death is checked before completion and
        // completion before failure. In PVP a death records Die but leaves isTheGame set, so the
        // check repeats each frame without settling. Completion is accepted from either the
        // mission system or this component's own state.
        if (missionSystem != null)
        {
            if (GameMode.CurGameMode != eGameMode.DestroyBattle
                && GameMode.CurGameMode != eGameMode.CrazyBattle)
            {
                if (curPlayerCtrl.IsDead)
                {
                    _failReason = EFailReason.Die;
                    if (!GameMode.IsPVP)
                    {
                        curMissionState = MissionState.Failed;
                        isTheGame = false;
                        StartCoroutine(ShowSettlementUI(MissionCompleteDelay));
                    }
                }
                else if (missionSystem.missionState == MissionState.Completed || curMissionState == MissionState.Completed)
                {
					curMissionState = MissionState.Completed;				

			        if (AISystem.Instance != null)                 //无效化AI的攻击
				        AISystem.Instance.InvalidAIDamage();

                    isTheGame = false;
                    if (!GameMode.IsPVP)
                    {
                        // The flag stops OnVictory from being called again if it was already
                        // triggered.
                        if (!UIMain.m_UIMain.m_IsVictory)
                        {
                            UIMain.m_UIMain.OnVictory();
                        }
                        StartCoroutine(ShowSettlementUI(MissionCompleteDelay));
                    }
                }
                else if (this.curMissionState == MissionState.Failed || missionSystem.missionState == MissionState.Failed)
                {
                    curMissionState = MissionState.Failed;
                    isTheGame = false;
                    if (!GameMode.IsPVP)
                    {
                        StartCoroutine(ShowSettlementUI(MissionCompleteDelay));
                    }
                }
            }
        }

        // Destroy battles settle on death or failure; no completion branch is checked here.
        if (GameMode.CurGameMode == eGameMode.DestroyBattle)
        {
            if (curPlayerCtrl.IsDead)
            {
                _failReason = EFailReason.Die;
                curMissionState = MissionState.Failed;
                isTheGame = false;
                StartCoroutine(ShowSettlementUI(MissionCompleteDelay));
            }
            else if (this.curMissionState == MissionState.Failed || missionSystem.missionState == MissionState.Failed)
            {
                curMissionState = MissionState.Failed;
                isTheGame = false;
                StartCoroutine(ShowSettlementUI(MissionCompleteDelay));
            }
        }
        else if (GameMode.CurGameMode == eGameMode.CrazyBattle)
        {
            if (curPlayerCtrl.IsDead)
            {
                _failReason = EFailReason.Die;
                curMissionState = MissionState.Failed;
                isTheGame = false;
                StartCoroutine(ShowSettlementUI(MissionCompleteDelay));
            }
            else if (this.curMissionState == MissionState.Failed || missionSystem.missionState == MissionState.Failed)
            {
                curMissionState = MissionState.Failed;
                isTheGame = false;
                StartCoroutine(ShowSettlementUI(MissionCompleteDelay));
            }
            else if (curMissionState == MissionState.NearlyCompleted)
            {
                // Crazy battles use NearlyCompleted as the win signal; it is promoted to Completed
                // here and settled like the other outcomes.
                if (!UIMain.m_UIMain.m_IsVictory)
                {
                    UIMain.m_UIMain.OnVictory();
                }        
                curMissionState = MissionState.Completed;
                isTheGame = false;
                StartCoroutine(ShowSettlementUI(MissionCompleteDelay));
            }
        }

    }

    /// <summary>
    /// 注册随机敌人的collider
    /// </summary>
    public void RegisterEnemy(Collider enemy_collider, GameObject enemy)
    {
        // Registering a collider again replaces its enemy; one enemy may own several colliders.
        dictColliderToEnemy[enemy_collider] = enemy;
    }

    /// <summary>
    /// 查询Collider所属的敌人
    /// </summary>
    public GameObject GetEnemyByCollider(Collider enemy_collider)
    {
        // An unregistered collider yields null.
        if (dictColliderToEnemy.ContainsKey(enemy_collider))
        {
            return dictColliderToEnemy[enemy_collider];
        }
        return null;
    }

    /// <summary>
    /// 移除listColliderToEnemy中已经死亡的敌人
    /// </summary>
    public void RemoveEnemyForDead(GameObject enemy)
    {
        // 防止删除时数据改变，需要先保存
        List<Collider> keys = new List<Collider>(2);// 由于一个敌人可能有2个collider

        // Keys are gathered first because removing from a Dictionary while enumerating it throws
        // InvalidOperationException.
        foreach (KeyValuePair<Collider, GameObject> kvp in dictColliderToEnemy)
        {
            if (kvp.Value == enemy)
            {
                keys.Add(kvp.Key);
            }
        }
        // 移除之前复制的关系
        foreach (Collider key in keys)
        {
            dictColliderToEnemy.Remove(key);
            // Destroy receives the Collider component, so only the collider is removed, not the
            // enemy's GameObject.
            GameObject.Destroy(key);
        }
    }

    /// <summary>
    /// 计算技能可用次数（使用一次，修改玩家剩余可用使用该技能的次数）
    /// </summary>
    public void AddSkillUsedCount(int skill_id)
    {
        // The first use seeds the count from useTimes minus one, and later uses decrement it;
        // useTimes 3 leaves 2, then 1. The request below always subtracts one.
        if (dictSkillLeftUseTimesInfo.ContainsKey(skill_id))
        {
            dictSkillLeftUseTimesInfo[skill_id]--;
        }
        else
        {
            SkillData skill_data;
            PlayerInfo_Skill.GetSkillData(skill_id, out skill_data);
            dictSkillLeftUseTimesInfo[skill_id] = skill_data.useTimes - 1;
        }

        // 设置为使用消耗技能次数的消息
        LS.MsgConsumeSkill mesg = new LS.MsgConsumeSkill();
        mesg.skillID = skill_id;
        mesg.subTimes = 1;
        LS.LocalServer.Inst.Request(mesg);
    }

    /// <summary>
    /// A skill not used yet in this battle reports its full useTimes.
    /// </summary>
    public int GetSkillLeftUseCount(SkillData skill_data) {
        if (dictSkillLeftUseTimesInfo.ContainsKey(skill_data.skillID))
        {
            return dictSkillLeftUseTimesInfo[skill_data.skillID];
        }
        return skill_data.useTimes;
    }

    private IEnumerator ShowBattleEnd()
    {
        // The game is resumed first so the 0.9 scaled seconds can elapse before it is paused again
        // for the fail screen.
        ResumeGame();

        yield return new WaitForSeconds(0.9f);
        PauseGame();
        SoundManager.PlaySFX(SoundManager.Load("Finish_Achievement"));
        UIManager.SetUIVisible("UIMain",false);
        UIHelper.SetVisible<UIFunctionRoot>(UIFunctionRoot.Instance, true);
        UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIFail");
        UIFunctionRoot.Instance.SetAudioLitenserEnable(false);
    }


    #region IEventListener 成员
    public string ListenerName()
    {
        // Identifies this listener by the runtime type's full name.
        return this.GetType().FullName;
    }

    public void OnEvent(string event_name, object event_sender, object event_args)
    {
        #region 当技能的可用次数发生变化时，修改相应的记录
        if (event_name == "EVENT_SKILL_COUNT_CHANGED")
        {
            // event_args must be a boxed int skill id; the cached count is reset to the skill's
            // current useTimes, discarding local decrements.
            int skill_id = (int)event_args;
            SkillData skill_data;
            PlayerInfo_Skill.GetSkillData(skill_id, out skill_data);
            dictSkillLeftUseTimesInfo[skill_id] = skill_data.useTimes;
        }
        #endregion
    } 
    #endregion
}


public class GameMode
{

    /// <summary>
    /// 是否正在射击子弹特效，控制枪械开火频率
    /// </summary>
    public static bool IsBulletPlayingEffect
    {
        get { return m_IsBulletPlayingEffect; }
        set { m_IsBulletPlayingEffect = value; }
    }
    private static bool m_IsBulletPlayingEffect = false;
   
    private static int m_FireLimit;    

    private static eGameMode m_CurGameMode = eGameMode.Invalid;

    public static eGameMode CurGameMode
    {
        get { return m_CurGameMode; }
        set
        {
            // Only a real change updates the previous mode, so setting the same mode twice keeps
            // LastGameMode intact.
            if (m_CurGameMode != value)
            {
                m_LastGameMode = m_CurGameMode;
                m_CurGameMode = value;

                // Leaving NormalBattle clears the active tutorial if it is any of the four listed.
                if (m_LastGameMode == eGameMode.NormalBattle)
                {
                    if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1104_ChangeWeapon))
                    {
                        PlayerInfo_Tutorial.ClearActivingTutorialType();
                    }
                    if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_UseRPG))
                    {
                        PlayerInfo_Tutorial.ClearActivingTutorialType();
                    }
                    if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_UseGrenade))
                    {
                        PlayerInfo_Tutorial.ClearActivingTutorialType();
                    }
                    if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2103_Shield))
                    {
                        PlayerInfo_Tutorial.ClearActivingTutorialType();
                    }
                }

            }
        }
    }

    public static bool IsPVP
    {
        get
        {
            // Exactly these three modes count as PVP.
            return (m_CurGameMode == eGameMode.PVP1 || m_CurGameMode == eGameMode.PVP2 || m_CurGameMode == eGameMode.PVP4);
        }
    }

    public static bool AllowMercenary
    {
        // Mercenaries are allowed in every non-PVP mode.
        get { return !IsPVP; }
    }

    private static eGameMode m_LastGameMode = eGameMode.Invalid;

    public static eGameMode LastGameMode
    {
        get { return m_LastGameMode; }
    }

	public static eMissionAreaKind currentAreaKind
	{
		get
		{
            // Returns story whatever the current mode is.
            return eMissionAreaKind.story;
		}
	}
}
