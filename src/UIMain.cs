/*
 * Drives the in-battle HUD as one component reachable through the static m_UIMain. It turns button
 * input into PlayerController battle actions and tutorial steps, and draws player state back onto
 * the screen. Setup runs in three stages: Awake builds the gun-info panel; OnInitGame adds weapon,
 * skill and game-mode panels and shows or hides the shield controls; OnStartGame binds the button
 * listeners and draws the health bar. Update then drives the low-health overlay, the shield pulse,
 * the armor-bar drain, and the headshot and combo animations as small numeric state machines.
 * Tutorial and boss-dialog sequences advance through flags, coroutines and callbacks that pause
 * and resume the game.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Registers the component under Scripts/UI in the Unity component menu. UIBase supplies the
/// virtual Awake that is overridden below.
/// </summary>
[AddComponentMenu("Scripts/UI/UIMain")]
public class UIMain : UIBase
{
    /// <summary>
    /// Set to this instance in Awake and cleared in OnDestroy, so it is null before the HUD wakes
    /// and after it is destroyed. OnClickBtn and RefreshMainPlayerBlood reach back through it
    /// instead of through this, which only matches while a single UIMain exists.
    /// </summary>
    public static UIMain m_UIMain = null;
    /// <summary>
    /// 主界面根节点
    /// </summary>
    public GameObject m_MainUIRootNode_GameObject;

    /// <summary>
    /// 是否胜利
    /// </summary>
    [NonSerialized]
    public bool m_IsVictory = false;
    /// <summary>
    /// 主界面下半部UI，控制界面显示,1章。
    /// </summary>
    public GameObject m_UIPanel;
    /// <summary>
    /// 右上角 关卡显示（战斗中）的Root
    /// </summary>
    public GameObject anchorBattleRightTop;
    /// <summary>
    /// 碰撞检测区域Root
    /// </summary>
    public Transform anchorBattleCenter;
    /// <summary>
    /// 战斗中上部 包括计时提示
    /// </summary>
    public Transform anchorBattleTop;
    /// <summary>
    /// 非战斗中 独占面板 如显示 成功 失败界面
    /// </summary>
    public Transform anchorNonbattleCenter;
    /// <summary>
    /// 雇佣兵系统节点
    /// </summary>
    public GameObject m_MercenaryTalkRoot;
    /// <summary>
    /// 显示/隐藏UI节点数组
    /// </summary>
    public GameObject[] m_showHideNode_gameobject;
    /// <summary>
    /// 之前血量比例
    /// </summary>
    [HideInInspector]
    public bool m_BefBloodPer = false;
    /// <summary>
    /// 瞄准攻击
    /// </summary>
    internal GameObject m_UITeach_Aim_Attack;
    /// <summary>
    /// 用于显示点击 区域的界面
    /// </summary>
    public UITeach_Click m_UITeach_Click;
    /// <summary>
    /// 按下离开手雷区
    /// </summary>
    private bool m_Complete_Teach_Leave_Grenade = false;
    /// <summary>
    /// 拦截点击的碰撞区域
    /// </summary>
    public GameObject m_BigCollider;
    /// <summary>
    /// 背景点击 提示
    /// </summary>
    public GameObject m_BkgClickLabel;
    /// <summary>
    /// PVP战斗界面
    /// </summary>
    private UIMain_RTBattle m_UIMain_RTBattle;
    /// <summary>
    /// 用于放置技能框的父物体
    /// </summary>
    public GameObject castSkillsParent;

    /// <summary>
    /// Backing field for castSkills; it stays null until the property first loads the skill panel.
    /// </summary>
    private UICastSkills mCastSkills;
    /// <summary>
    /// 任务信息
    /// </summary>
    private UIMain_Mission m_UIMain_Mission;
    /// <summary>
    /// 准星贴图
    /// </summary>
    public GameObject m_squatSightSprite;
    /// <summary>
    /// 预设：显示枪信息的界面
    /// </summary>
    public GameObject m_prefab_UIMain_GunInfo;

    /// <summary>
    /// Created from m_prefab_UIMain_GunInfo in Awake. InitWeapon, the grenade and RPG layout
    /// switches and the tutorial code all dereference it, so they must run after Awake.
    /// </summary>
    public UIMain_GunInfo m_UIMain_GunInfo;

    /// <summary>
    /// 开火按钮
    /// </summary>
    public GameObject fireBtn;
    /// <summary>
    /// 蹲下按钮
    /// </summary>
    public GameObject hideBtn;
    /// <summary>
    /// 换子弹按钮
    /// </summary>
    public GameObject reloadBtn;
    /// <summary>
    /// 暂停按钮
    /// </summary>
    public GameObject m_PauseBtn;
    /// <summary>
    /// 时间倒计时
    /// </summary>
    public UIBattleTimeCountDown battleTimeCountDown;
    /// <summary>
    /// 摧毁模式
    /// </summary>
    private UIMain_Destroy m_UIMain_Destroy;
    /// <summary>
    /// 最终一战界面
    /// </summary>
    private UIMain_Crazy m_UIMain_Crazy;
    /// <summary>
    /// 最终一战技能界面
    /// </summary>
    private UICrazyBattleSkillBar m_UICrazyBattleSkillBar;
    /// <summary>
    /// 护盾界面会使用到的内部方法/对象
    /// </summary>
    public UISprite shieldEnergySprite;
    /// <summary>
    /// 护盾状态切换按钮
    /// </summary>
    public UIButton shieldOnOffBtn;
    /// <summary>
    /// 护盾开启关闭时的特效
    /// </summary>
    public GameObject m_FxShieldOn;
    /// <summary>
    /// Effect shown while the shield is off and ready. SwitchShieldState shows exactly one of
    /// m_FxShieldOn and m_FxShieldOff, and ShieldCdOn hides both.
    /// </summary>
    public GameObject m_FxShieldOff;
    public UISprite shieldBtnBgSprite;
    /// <summary>
    /// Full-screen overlay textures that pulse while the shield is on. mShieldScreenTweenAlphaList
    /// holds their tweens in the same order.
    /// </summary>
    public List<UITexture> shieldScreenTextureList;
    public List<TweenAlpha> mShieldScreenTweenAlphaList;
    /// <summary>
    /// Cooldown overlay and countdown label. Update fills the sprite with the remaining fraction
    /// and writes the remaining seconds with one decimal.
    /// </summary>
    public UISprite shieldCdSprite;
    public UILabel shiledCdLabel;
    /// <summary>
    /// Seconds since the shield screen pulse last changed direction. It is set back to 0 at each
    /// flip and only advances while the shield is on and the game is not paused.
    /// </summary>
    private float fShieldTextureAlphaPassedTime = 0f;
    /// <summary>
    /// Length of one pulse half. At 60 frames per second about 72 frames pass before the elapsed
    /// time exceeds 1.2 and the textures flip.
    /// </summary>
    private float fShieldTextureAlphaInterval = 1.2f;
    /// <summary>
    /// Direction of the next pulse flip. Switching the shield off or entering cooldown resets it to
    /// FadingIn, so each new shield session starts with the same half of the pulse.
    /// </summary>
    private ShieldTexFadeState eShieldTexFadeState = ShieldTexFadeState.FadingIn;
    /// <summary>
    /// 子弹提示相关
    /// </summary>
    public List<GameObject> m_AttackedDirSpriteList;
    /// <summary>
    /// Alpha that the first attacked-direction sprite has at setup. HandlePlayerAttacked restarts
    /// the red flood texture from this value on each hit.
    /// </summary>
    private float m_AttackedDirSpriteInitAlpha;
    /// <summary>
    /// Pool built from m_AttackedDirSpriteList by InitAttackedDirUseList, with one entry per
    /// non-null sprite. Each entry's flag marks it taken until the flood fade completes.
    /// </summary>
    private List<AttackedDirSpriteInfo> m_AttackDirSpriteInfoList = new List<AttackedDirSpriteInfo>();
    /// <summary>
    /// Sprite sizes that HandlePlayerAttacked picks for a close-monster hit and for a ranged hit
    /// respectively.
    /// </summary>
    public Vector2 closeMonsterDamageSpriteSize;
    public Vector2 remoteMonsterDamageSpriteSize;
    /// <summary>
    /// 注射器按下提示相关
    /// </summary>
    public GameObject bombingTipsSprite;
    /// <summary>
    /// 血量低时 红光
    /// </summary>
    public UITexture floodTexture;
    /// <summary>
    /// 当前被攻击了 血量低时 红光
    /// </summary>
    public UITexture floodTextureBeAttacked;
    /// <summary>
    /// 根据Alpha分界而存储的渐变Duration
    /// 按照1z方向距离依次取值，后面的是没有的，随意值，只是用来标记也边界Alpha，以及方向
    /// </summary>
    public float[] alphaTweenDurations;
    /// <summary>
    /// TweenAlpha on floodTexture. It is fetched once in InitFloodVariables, then rewritten by
    /// UpdateFloodTexture on every frame that health sits in a warning band.
    /// </summary>
    private TweenAlpha mFloodTweenAlpha;
    /// <summary>
    /// 战斗，此UI是游戏界面右上方的控制类UI
    /// </summary>
    public GameObject battleUI;
    /// <summary>
    /// 血条着色
    /// </summary>
    public UISprite mainPlayerBloodSprite;
    /// <summary>
    /// Drawn just below mainPlayerBloodSprite. The shield tutorial talk callback lifts the pair to
    /// depths 56 and 57, and OnShieldTeachClick lowers them to 11 and 12.
    /// </summary>
    public UISprite mainPlayerBloodSpriteBkg;
    /// <summary>
    /// 战斗界面警告
    /// </summary>
    private UIMain_Warning m_UIMain_Warning;
    /// <summary>
    /// 换子弹进度
    /// </summary>
    public UISprite reloadForground;
    /// <summary>
    /// 换子弹剩余时间
    /// </summary>
    public UILabel reloadTimeLeft;
    /// <summary>
    /// 爆头动画
    /// </summary>
    public float headshot_ActionAlpha;

    /// <summary>
    /// Scratch references reused by HeadshotChangeState for each tween it configures. Each is set
    /// back to null right after its tween is enabled, so neither holds a component between calls.
    /// </summary>
    private TweenAlpha mTempTweenAlpha = null;
    private TweenScale mTempTweenScale = null;
    /// <summary>
    /// Clips cycled by audioheadshotIndex and audiocomboIndex. UpdatePartKilledInfo indexes them
    /// modulo their length, so each array needs at least one entry before a kill is reported.
    /// </summary>
    public AudioClip[] audioheadshot;
    public AudioClip[] audiocombo;
    public AudioClip m_Heart;
    /// <summary>
    /// Root of the headshot display. It is enabled when a sequence starts from idle and disabled
    /// when the last phase completes.
    /// </summary>
    public GameObject m_headshotRoot; //爆头图片父节点
    public GameObject m_comboRoot;

    public UISprite m_headshotBG;



    /// <summary>
    /// Headshot animation phase read by Update. 0 is idle, 1 is just triggered, 2 to 6 are timed
    /// phases that advance as headshotTime passes headshotTime1 to headshotTime5, and 7 is a
    /// restart requested by a headshot that arrived while a sequence was still playing.
    /// </summary>
    private int headshotState = 0;
    /// <summary>
    /// Running headshot total, never reset in this class. (headshotCount - 1) % 6 is the index of
    /// the last lit helmet icon, and (headshotCount - 1) / 6 picks the tier. A count of 8 lights
    /// icons 0 and 1 in the Silver set.
    /// </summary>
    private int headshotCount = 0;
    /// <summary>
    /// Seconds since the current headshot sequence began. A fresh headshot sets it to 0, and a
    /// restart sets it to headshotTime1 so the next frame passes the first threshold at once.
    /// </summary>
    private float headshotTime = 0;
    /// <summary>
    /// Phase thresholds in seconds, compared in ascending order by Update. HeadshotChangeState also
    /// derives fade lengths from their gaps, such as headshotTime5 - headshotTime4, so the code
    /// relies on each value being larger than the one before.
    /// </summary>
    public float headshotTime1 = 0;
    public float headshotTime2 = 0;
    public float headshotTime3 = 0;
    public float headshotTime4 = 0;
    public float headshotTime5 = 0;

    /// <summary>
    /// Six helmet icon slots. The loops over them only reach index (headshotCount - 1) % 6, which
    /// is at most 5.
    /// </summary>
    public UISprite[] m_headshotFG = new UISprite[6];//爆头人头头盔组件


    /// <summary>
    /// Kills in the current combo. Each reported kill increments it, and the combo clean-up phase
    /// clears it. Update draws it as two digit sprites.
    /// </summary>
    private int comboCount = 0;

    /// <summary>
    /// Headshot title and multiplier sprites. They fade in and out with the background, using the
    /// shared headshot_ActionAlpha as their shown alpha.
    /// </summary>
    public UISprite m_headshot_baotou;
    public UISprite m_headshot_x;

    /// <summary>
    /// Headshot count digits. num1 carries the only digit for counts below 10; otherwise it carries
    /// the tens digit and num2 the units digit.
    /// </summary>
    public UISprite m_headshot_num1;
    public UISprite m_headshot_num2;

    /// <summary>
    /// Parent of the combo digits. Update switches it off and on to restart its child animations
    /// when a kill lands after the exit phase has begun.
    /// </summary>
    public GameObject m_comboNum; //连击显示父节点
    public UISprite m_num1;
    public UISprite m_num2;
    /// <summary>
    /// Combo display phase: 0 idle, 1 show digits, 2 shown, 3 exit animations started. A kill
    /// during phase 3 keeps 3 but zeroes comboNumTime, which sends Update back through the show
    /// branch with a restart.
    /// </summary>
    private int comboNumState = 0;
    private float comboNumTime = 0;
    /// <summary>
    /// Seconds after the last kill at which the exit animations start. comboNumCleanTime is when
    /// the display hides and the count resets, so it has to be the larger of the two.
    /// </summary>
    public float comboNumOverTime;
    public float comboNumCleanTime;

    //已躲避的手雷数量
    private int m_AvoidGrenadesTimes = 0;
    //熊猫使用的吼声
    [HideInInspector]
    private UIMercenaryTalk m_MercenaryTalk;
    //熊猫使用的吼声
    [HideInInspector]
    private GameObject m_MercenaryTalkObj;
    #region 内部变量

    /// <summary>
    /// -1 means not yet seeded. The first kill picks a random start, and every played clip advances
    /// the index by one, wrapping at the array length.
    /// </summary>
    int audioheadshotIndex = -1;
    int audiocomboIndex = -1;

    Coroutine coroutineReload = null;
    #endregion
    /// <summary>
    /// 教学左右点击区域
    /// </summary>
    public UIButton[] pathPointBtns = new UIButton[2];

    /// <summary>
    /// 控制体面板
    /// </summary>
    public GameObject m_ControlRoot;
    /// <summary>
    /// 按钮背景
    /// </summary>
    public GameObject m_ControlTexture;
    /// <summary>
    /// 继续游戏按钮
    /// </summary>
    public UILabel m_ContinueLabel;
    /// <summary>
    /// 教程继续计时
    /// </summary>
    [HideInInspector]
    public bool m_RealTime;
    /// <summary>
    /// 教程继续计时
    /// </summary>
    [HideInInspector]
    public float m_EndTime;
    /// <summary>
    /// 防爆装甲
    /// </summary>
    public GameObject m_NumberRoot;
    /// <summary>
    /// Armor bar. StartTimeLeading lowers its value by 0.004 per step and sets it back to 1 when
    /// the armor display ends.
    /// </summary>
    public UISlider m_UISlider;
    /// <summary>
    /// BOSS对话主题
    /// </summary>
    public GameObject m_BossTalk;
    /// <summary>
    /// BOSS名称
    /// </summary>
    public UILabel m_BossName;
    /// <summary>
    /// BOSS对话内容
    /// </summary>
    public UILabel m_BossTalkMessage;
    /// <summary>
    /// 对话点击和开战按钮
    /// </summary>
    public GameObject m_BossTalkClick;
    /// <summary>
    /// Advance button for the boss dialog. Its collider stays disabled while a line is still typing
    /// and is enabled by OnWriterFinished.
    /// </summary>
    public GameObject m_BossTalkBtn;
    public UITexture m_BossTexture;
    /// <summary>
    /// Voice clips for the six boss lines in order. Indices 0 to 2 belong to the opening talk and 3
    /// to 5 to the closing talk; each is skipped when null.
    /// </summary>
    public List<AudioClip> m_BossTalkAudio;
    /// <summary>
    /// 记录对话步骤
    /// </summary>
    [HideInInspector]
    public bool m_BossTalk01;
    /// <summary>
    /// Dialog step flags. The opening talk moves from 01 to 02 to 03, and the closing talk from
    /// End01 to End02 to End03. OnClickBossTalk reads them to choose the next line and clears a
    /// whole set when its third line is dismissed.
    /// </summary>
    [HideInInspector]
    public bool m_BossTalk02;
    [HideInInspector]
    public bool m_BossTalk03;
    [HideInInspector]
    public bool m_BossEndTalk01;
    [HideInInspector]
    public bool m_BossEndTalk02;
    [HideInInspector]
    public bool m_BossEndTalk03;
    /// <summary>
    /// 结束对话开启AI
    /// </summary>
    [HideInInspector]
    public bool m_IsAICon;
    /// <summary>
    /// 防爆装甲
    /// </summary>
    [HideInInspector]
    public bool m_IsDefensiveArmor;
    /// <summary>
    /// 防爆装甲
    /// </summary>
    [HideInInspector]
    public float m_FuckingTime;
    /// <summary>
    /// Seconds spent with the armor bar at zero. Once it reaches 0.3, StartTimeLeading hides and
    /// resets the armor display.
    /// </summary>
    [HideInInspector]
    public float m_FuckingEndTime;
    /// <summary>
    /// LateUpdate declares a local with this name, so its countdown does not write this field.
    /// </summary>
    [HideInInspector]
    public float m_Time;
    private bool firstclick = true;
    private bool firstFire = true;
    /// <summary>
    /// Limits the newbie hide-button mercenary line to one showing. It is cleared after the line is
    /// shown, whether an existing talk is reused or a new one is loaded.
    /// </summary>
    private bool firstHide = true;
    /// <summary>
    /// Read before the newbie pause hint is scheduled. Nothing in this class changes it, so that
    /// check passes every time the first kill is reported.
    /// </summary>
    private bool firstPauseGame = true;

    /// <summary>
    /// Armor digit sprites. Index 1 shows the first character of m_Number and index 0 the second,
    /// so the list needs at least two entries.
    /// </summary>
    public List<UISprite> m_Numbers = new List<UISprite>();
    /// <summary>
    /// Armor count to show, with -1 meaning none; ShowDefensiveArmor does nothing while it is -1.
    /// StartTimeLeading sets it back to -1 when the bar empties.
    /// </summary>
    [HideInInspector]
    public int m_Number = -1;

    /// <summary>
    /// Loads the skill panel on first access and, outside DestroyBattle mode, attaches it under
    /// castSkillsParent. If the load returns null, the property returns null and tries again on the
    /// next access. In DestroyBattle mode the panel is loaded but left where the loader put it.
    /// </summary>
    public UICastSkills castSkills
    {
        get
        {
            if (mCastSkills == null)
            {
                mCastSkills = ResourcesLoad.LoadUI_ClassName<UICastSkills>();
                if (mCastSkills != null)
                {
                    if (GameMode.CurGameMode != eGameMode.DestroyBattle)
                    {
                        ResourcesLoad.AddToParent(castSkillsParent, mCastSkills.gameObject);
                    }
                }
            }
            return mCastSkills;
        }
    }

    #region Shield

    /// <summary>
    /// Runs the same UIHelper fade on every shield overlay texture. TurnOffShiledScreenTextures
    /// passes the values in reverse order. Once the shield is on, UpdateShieldTexturesAlpha keeps
    /// re-fading the textures.
    /// </summary>
    private void TurnOnShiledScreenTextures()
    {
        
        for (int i = 0; i < shieldScreenTextureList.Count; i++)
        {
			UIHelper.SetWidgetTweenAlpha(shieldScreenTextureList[i].gameObject, 0.5f, 0f, 0.7f, null);
        }

    }

    private void TurnOffShiledScreenTextures()
    {
        
        for (int i = 0; i < shieldScreenTextureList.Count; i++)
        {
			UIHelper.SetWidgetTweenAlpha(shieldScreenTextureList[i].gameObject, 0f, 0.7f, 0f, null);
        }
    }
    /// <summary>
    /// Called every Update. While the shield is on and the game runs, it accumulates frame time.
    /// Each time that time passes fShieldTextureAlphaInterval, it restarts the fade on all overlay
    /// textures, alternating two value pairs so the overlay pulses back and forth.
    /// </summary>
    private void UpdateShieldTexturesAlpha()
    {
        if(GameManager.isPause)
        {
            return;
        }
        // Unity's bool conversion on the controller also treats a destroyed component as absent,
        // so no pulse runs without a live shield controller.
        if (!PlayerController.Instance.shieldController || !PlayerController.Instance.shieldController.bShieldOn)
        {
            return;
        }
        fShieldTextureAlphaPassedTime += Time.deltaTime;
        if (fShieldTextureAlphaPassedTime > fShieldTextureAlphaInterval)
        {
            if (eShieldTexFadeState == ShieldTexFadeState.FadingIn)
            {
                for (int i = 0; i < shieldScreenTextureList.Count; i++)
                {
                    UIHelper.SetWidgetTweenAlpha(shieldScreenTextureList[i].gameObject, 1f, 0.7f, 0.3f, null);
                }
                eShieldTexFadeState = ShieldTexFadeState.FadingOut;
            }
            else if (eShieldTexFadeState == ShieldTexFadeState.FadingOut)
            {
                for (int i = 0; i < shieldScreenTextureList.Count; i++)
                {
                    UIHelper.SetWidgetTweenAlpha(shieldScreenTextureList[i].gameObject, 1f, 0.3f, 0.7f, null);
                }
                eShieldTexFadeState = ShieldTexFadeState.FadingIn;
            }
            // Reset to zero after a flip rather than reduced by the interval, so any time beyond
            // 1.2 s in the flipping frame is dropped.
            fShieldTextureAlphaPassedTime = 0f;
        }
    }

    /// <summary>
    /// Shield button handler. During the shield tutorial it marks the tutorial done, removes the
    /// highlight, hides the blocking collider, restores the button depths raised by
    /// OnShieldTeachClick, and resumes the game paused by the tutorial talk.
    /// </summary>
    private void OnClickShieldOnOffBtn(GameObject go)
    {
        if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2103_Shield))
        {
            PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_2103_Shield);
            if(m_UITeach_Click != null)
            {
                m_UITeach_Click.DestroyClick();
                m_UITeach_Click = null;
                UIHelper.SetVisible(m_BigCollider, false);
                shieldBtnBgSprite.depth = 1;
                shieldOnOffBtn.GetComponent<UITexture>().depth = 2;
                GameManager.ResumeGame();
            }
        }
        // SwitchShieldState takes the current state and toggles it locally. The PVP sync is given
        // the negated state instead, which is the state being requested.
        if (GameMode.IsPVP == false)
            SwitchShieldState(PlayerController.Instance.shieldController.bShieldOn);
        else
            RTData.Instance.Sync(RT_SYNC.RT_SYNC_Shield, !PlayerController.Instance.shieldController.bShieldOn);
    }

    /// <summary>
    /// Takes the shield state before the toggle. From off, it hides the cooldown label, fades the
    /// overlay in, shows the Shield_On icon and the off effect. From on, it does the reverse, hides
    /// the armor shield and resets the pulse direction. Both branches end by telling
    /// PlayerController to switch to the opposite state.
    /// </summary>
    private void SwitchShieldState(bool bShieldOn)
    {
        if (!bShieldOn)
        {
            shiledCdLabel.gameObject.SetActive(false);
            TurnOnShiledScreenTextures();
            UIHelper.SetSprite(shieldBtnBgSprite, "Shield_On", null, false);
            UIHelper.SetVisible(m_FxShieldOn, false);
            UIHelper.SetVisible(m_FxShieldOff, true);
        }
        else
        {
            shiledCdLabel.gameObject.SetActive(false);
            TurnOffShiledScreenTextures();
            UIHelper.SetSprite(shieldBtnBgSprite, "Shield_Off", null, false);
            UIHelper.SetVisible(m_FxShieldOn, true);
            UIHelper.SetVisible(m_FxShieldOff, false);
            PlayerController.Instance.HideArmorShield();
            eShieldTexFadeState = ShieldTexFadeState.FadingIn;
        }
        PlayerController.Instance.SwitchShieldStatus(!bShieldOn);
    }

    /// <summary>
    /// Redraws the energy bar from shield HP. The ratio is clamped only from above, so HP over the
    /// maximum shows a full bar. Because this is float division, a zero fFullHp throws nothing: a
    /// positive current HP becomes Infinity, which also clamps to 1.
    /// </summary>
    private void OnRefreshShiedHpBar()
    {
        float shieldHpPercent = PlayerController.Instance.shieldController.fCurHp / PlayerController.Instance.shieldController.fFullHp;
        if (shieldHpPercent > 1f)
        {
            shieldHpPercent = 1f;
        }
        RefreshShieldEnergySpriteList(shieldHpPercent, true);
    }
    /// <summary>
    /// Only sets the energy bar fill; the ceiling argument does not affect the result.
    /// </summary>
    private void RefreshShieldEnergySpriteList(float shieldHpPercent, bool ceiling)
    {
        shieldEnergySprite.fillAmount = shieldHpPercent;
    }

    /// <summary>
    /// Cooldown start. It disables the button, shows the cooldown sprite and label, and clears the
    /// overlay and both effects. Update then refreshes the fill and countdown text while the
    /// controller reports bInCdState.
    /// </summary>
    private void ShieldCdOn()
    {
        shieldOnOffBtn.isEnabled = false;
        shieldCdSprite.gameObject.SetActive(true);
        TurnOffShiledScreenTextures();
        UIHelper.SetSprite(shieldBtnBgSprite, "Shield_Off", null, false);
        UIHelper.SetVisible(m_FxShieldOff, false);
        UIHelper.SetVisible(m_FxShieldOn, false);
        shiledCdLabel.gameObject.SetActive(true);
        PlayerController.Instance.HideArmorShield();
        eShieldTexFadeState = ShieldTexFadeState.FadingIn;
    }

    /// <summary>
    /// Cooldown end. It re-enables the button, shows the on effect and a full energy bar, and hides
    /// the cooldown sprite and label.
    /// </summary>
    private void ShieldCdOff()
    {
        shieldOnOffBtn.isEnabled = true;
        UIHelper.SetVisible(m_FxShieldOn, true);
        shieldCdSprite.gameObject.SetActive(false);
        shiledCdLabel.gameObject.SetActive(false);
        shieldEnergySprite.fillAmount = 1f;
    }
    /// <summary>
    /// 防爆装甲
    /// </summary>
    public void ShowDefensiveArmor()
    {
        // Shows the armor count as digit sprites named B_0 plus one character. For 12, '1' goes to
        // m_Numbers[1] and '2' to m_Numbers[0]. For a single digit such as 7, only m_Numbers[1]
        // becomes B_07 and m_Numbers[0] keeps what it showed before. Characters past the second
        // are not shown. Setting m_IsDefensiveArmor arms StartTimeLeading.
        if(m_Number != -1)
        {
            char[] num = m_Number.ToString().ToCharArray();
            if(num.Length > 1)
            {
                UIHelper.SetSprite(m_Numbers[0],"B_0"+num[1].ToString());
            }
            UIHelper.SetSprite(m_Numbers[1],"B_0"+num[0].ToString());
            UIHelper.SetVisible(m_NumberRoot,true);

            m_IsDefensiveArmor = true;
        }
        else
            return;
    }
    /// <summary>
    /// 防爆装甲
    /// </summary>
    public void StartTimeLeading()
    {
        // Runs every frame from Update while armor is shown. Frames alternate between two steps:
        // adding deltaTime to m_FuckingTime, then, once it is at least 0.001, lowering the slider
        // by 0.004 and zeroing the timer. A full bar therefore takes 250 steps, about 500 frames
        // or roughly 8 seconds at 60 frames per second.
        if(m_IsDefensiveArmor)
        {
            if(m_FuckingTime >= 0.001f)
            {
                if(m_UISlider.value > 0)
                {
                    m_UISlider.value -= 0.004f;
                    m_FuckingTime = 0;
                }
                else
                {
                    // Once the bar reaches zero, m_FuckingTime is no longer cleared, so every
                    // frame lands here and adds to m_FuckingEndTime until 0.3 seconds have passed.
                    if(m_FuckingEndTime >= 0.3)
                    {
                        m_UISlider.value = 0;
                        m_IsDefensiveArmor = false;
                        UIHelper.SetVisible(m_NumberRoot,false);
                        // The bar is refilled and m_Number set to -1 after hiding, which leaves
                        // the display ready for the next ShowDefensiveArmor call.
                        m_UISlider.value = 1;
                        m_Number = -1;
                    }
                    else
                        m_FuckingEndTime += Time.deltaTime;
                }
            }
            else
                m_FuckingTime += Time.deltaTime;
        }
    }
    #endregion


    #region Unity 函数

    /// <summary>
    /// Runs before OnInitGame and registers the singleton. In a normal battle with no tutorial
    /// running, it asks the tutorial system for the next tutorial tagged UIMain_NormalBattle.
    /// </summary>
    protected override void Awake()
    {
        m_UIMain = this;
        if (PlayerInfo_Tutorial.NoTutorialTypeActiving() && (GameMode.CurGameMode == eGameMode.NormalBattle))
            PlayerInfo_Tutorial.NextAvailableTutorial("UIMain_NormalBattle");
        // The gun-info panel is parented with worldPositionStays false, so it keeps its
        // prefab-local layout under the right-top anchor. Init passes this HUD to it.
        m_UIMain_GunInfo = ((GameObject)UIManager.Instantiate(m_prefab_UIMain_GunInfo)).GetComponent<UIMain_GunInfo>();
        m_UIMain_GunInfo.transform.SetParent(anchorBattleRightTop.transform, false);
        m_UIMain_GunInfo.Init(this);
        InitFloodVariables();
    }

    /// <summary>
    /// Clears the newbie continue countdown. When the notice check passes, it loads the notice
    /// banner 60 units below the top anchor.
    /// </summary>
    void Start()
    {
        m_RealTime = false;
        m_EndTime = 0;
        //公告显示逻辑
        if (PlayerInfo_Notice.CheckNoticeOverTime())
        {
            GameObject notice = ResourcesLoad.LoadUI(ResourcesLoad.rootPath + "UIMain/UIMain_Notice");
            notice.transform.SetParent(anchorBattleTop, false);
            notice.transform.localPosition = new Vector3(0, -60, 0);
        }
    }
    /// <summary>
    /// 需要在游县的Awake后进行
    /// </summary>
    public void OnInitGame()
    {
        // Must run after Awake because InitWeapon uses m_UIMain_GunInfo. The order is:
        // attacked-direction pool, skill panel reset, mercenary anchor, dodge buttons, weapon
        // HUDs, then the panel set for the current mode.
        InitAttackedDirUseList();
        if (castSkills != null)
        {
            castSkills.gameObject.SetActive(true);
            // Resets the skill panel to its parent's origin with unit scale and no rotation,
            // whatever the prefab stored.
            castSkills.transform.localPosition = Vector3.zero;
            castSkills.transform.localScale = Vector3.one;
            castSkills.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        //助战兵位置
        if(!UIRoot.is_16_9)
        {
            // Moves the mercenary talk anchor to (100, 150) on screens that are not 16:9.
            m_MercenaryTalkRoot.transform.localPosition = new Vector3(100, 150, 0);
        }

        UpdatePathPointBtnVisible();
        InitWeapon();
        // The mode checks form one else-if chain, so the PVP branch runs only when the mode is
        // none of NormalBattle, DestroyBattle or CrazyBattle.
        if (GameMode.CurGameMode == eGameMode.NormalBattle)
        {
            //战斗界面的警告
            m_UIMain_Warning = ResourcesLoad.LoadUI<UIMain_Warning>("UIMain/UIMain_Warning");
            m_UIMain_Warning.transform.SetParent(anchorBattleCenter, false);
            //界面
            m_UIMain_Mission = ResourcesLoad.LoadUI<UIMain_Mission>("UIMain/UIMain_Mission");
            m_UIMain_Mission.gameObject.transform.SetParent(anchorBattleRightTop.transform, false);
           
        }
        else if (GameMode.CurGameMode == eGameMode.DestroyBattle)
        {
            m_UIMain_Destroy = ResourcesLoad.LoadUI<UIMain_Destroy>("UIMain/UImain_Destroy");
                m_UIMain_Destroy.transform.SetParent(anchorBattleTop, false);
        }
        else if (GameMode.CurGameMode == eGameMode.CrazyBattle)
        {
            m_UIMain_Crazy = ResourcesLoad.LoadUI<UIMain_Crazy>("UIMain/UIMain_Monster_coming");
            m_UIMain_Crazy.transform.SetParent(anchorBattleTop, false);
            // The monster-coming panel is created with its root switched off.
            m_UIMain_Crazy.m_Root.SetActive(false);

            m_UICrazyBattleSkillBar = ResourcesLoad.LoadUI<UICrazyBattleSkillBar>("UIMain/UIMain_CrazyBattleSkillBar");
            m_UICrazyBattleSkillBar.transform.SetParent(anchorBattleTop, false);
        }
        else if(GameMode.IsPVP == true)
        {
            // In PVP the battle controls stay hidden behind the loading UI until OnStartLevel
            // shows them and leaves the sync state.
            UIHelper.SetVisible(battleUI, false);
            PlayerController.Instance.EnterSyncEnterGameMode();
            //UI切换
            GameObject ui = UIManager.ShowUI("UIPVP_loading");
            UIHelper.AttachParent(m_MainUIRootNode_GameObject, ui);
            m_UIMain_RTBattle = ResourcesLoad.LoadUI<UIMain_RTBattle>("UIMain/UIMain_RTBattle");
            m_UIMain_RTBattle.transform.SetParent(anchorBattleTop, false);
        }
        InitShieldVariables();
        
        // A mission time limit starts the battle countdown at once. Without one,
        // battleTimeCountDown is left for UpdateRescueTime or OnStartLevel to start.
        if (MissionSystem.Instance.time_limit_config != null)
        {
            AddCountDown(MissionSystem.Instance.time_limit_config);
        }

        // The shield controls appear once the shield tutorial is finished or running. In PVP the
        // hero must also have a positive shield maximum.
        if (PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_2103_Shield) == true || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2103_Shield) == true)
        {
            if ( GameMode.IsPVP == false || RTGame.hero_role_info.shield_hp_max > 0)
            {
                UIHelper.SetVisible(shieldEnergySprite.gameObject, true);
                shieldOnOffBtn.gameObject.SetActive(true);
            }            
        }

        //一些初始化完成后发送的 基础教学
        //点击蹲下看到此消息。
        List<StepInfo> stepList = new List<StepInfo>();
        //基础操作教学开始
        stepList.Add(new StepInfo(E_Teach.basicOperation));
        // Always queues the basicOperation teach step; TeachController decides what it does.
        TeachController.ExecutionNextStep(stepList, this.gameObject);

        // The pause button stays hidden unless level ID 1105 is recorded as passed and no teach
        // step is current.
        if (PlayerInfo.IsLevelPassed(1105) == false || TeachController.CurTeach != E_Teach.Invalid)
        {
            UIHelper.SetVisible(m_PauseBtn, false);//新手教学界面隐藏退出按钮
        }
        else
        {
            UIHelper.SetVisible(m_PauseBtn, true);
        }
    }

    /// <summary>
    /// UI产生后调用
    /// </summary>
    public void OnStartGame()
    {
        // Second setup stage, after the HUD objects exist. It binds every button handler and draws
        // the health bar once, so the bar is correct before the first hit.
        RegisterCtrlEvent();
        RefreshBloodStripe();
    }

    void OnDisable()
    {
        //玩家松开攻击
        if (PlayerController.Instance != null)
        {
            // Sends the shoot-end action so that a held fire press does not keep the player firing
            // once the HUD is switched off.
            PlayerController.Instance.OnUserBattleAction(EUserBattleAction.Shoot_End);
        }
    }

    void OnDestroy()
    {
        m_UIMain = null;
    }
    /// <summary>
    /// Counts the newbie continue countdown with Time.realtimeSinceStartup, which Time.timeScale
    /// does not affect. WaitTime sets m_EndTime three seconds ahead. With 2.4 s left the label
    /// reads 3, and with 0.7 s left it reads 1. At zero it shows the translated continue text and
    /// enables the label's tween and collider.
    /// </summary>
    void LateUpdate()
    {
        //只有继续游戏的计时
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Newbie))
        {
            if (m_RealTime)
            {
                //计时
                float m_Time = m_EndTime - Time.realtimeSinceStartup;
                //计时器判定
                if (m_Time <= 0)
                {
                    UIHelper.SetLabelText(m_ContinueLabel, LanguageParser.TranslateLanguageID("id#200"));
                    m_ContinueLabel.GetComponent<TweenAlpha>().enabled = true;
                    m_ContinueLabel.GetComponent<BoxCollider>().enabled = true;

                    // Stops the countdown so the continue text is set once rather than on every
                    // frame.
                    m_RealTime = false;
                    m_EndTime = 0;
                }
                else if (m_Time <= 1)
                {
                    UIHelper.SetLabelText(m_ContinueLabel, "1");
                }
                else if (m_Time <= 2)
                {
                    UIHelper.SetLabelText(m_ContinueLabel, "2");
                }
                else if (m_Time <= 3)
                {
                    UIHelper.SetLabelText(m_ContinueLabel, "3");
                }
            }
        }
    }

    /// <summary>
    /// Per-frame order: flood overlay, shield pulse, armor drain, headshot phases, combo phases,
    /// then the shield recovery and cooldown bars. If the recovery and cooldown flags were both
    /// set, the cooldown block runs last and its value ends up on the energy bar.
    /// </summary>
    void Update()
    {
        UpdateFloodTexture();
        UpdateShieldTexturesAlpha();
        StartTimeLeading();
        //显示爆头效果
        if (headshotState != 0)
        {
            // Time advances before the phase checks, and the else-if chain allows at most one
            // phase change per frame.
            headshotTime += Time.deltaTime;
            if (headshotState == 1)
            {
                HeadshotChangeState(m_headshotBG, headshotState, "bg", 0);
                // Lights icons 0 through (headshotCount - 1) % 6. A count of 7 wraps to index 0,
                // so only the first icon shows, now in the Silver set.
                for (int i = 0; i <= (headshotCount - 1) % 6; i++)
                {
                    HeadshotChangeState(m_headshotFG[i], headshotState, "jc", i + 1);
                }
                headshotState = 2;
            }
            else
            {
                // State 7 joins state 2 here. Its headshotTime was preset to headshotTime1, so
                // this fires on the next frame and jumps straight to the settled look.
                if (headshotTime > headshotTime1 && (headshotState == 2 || headshotState == 7))
                {
                    // Shakes the background. This needs a child named bg with a UIVibration
                    // component under m_headshotRoot.
                    m_headshotRoot.transform.Find("bg").GetComponent<UIVibration>().Vibration_start();

                    HeadshotChangeState(m_headshotBG, 2, "bg", 0);
                    for (int i = 0; i <= (headshotCount - 1) % 6; i++)
                    {
                        HeadshotChangeState(m_headshotFG[i], 2, "jc", i + 1);
                    }
                    if (headshotState == 7)
                    {
                        // On a restart, icons above the new count are hidden. Going from 6 to 7
                        // headshots keeps icon 0 and hides icons 1 to 5.
                        for (int i = 5; i > (headshotCount - 1) % 6; i--)
                        {
                            HeadshotChangeState(m_headshotFG[i], 7, "jc", i + 1);
                        }
                    }
                    headshotState = 3;
                }
                else if (headshotTime > headshotTime2 && headshotState == 3)
                {
                    HeadshotChangeState(m_headshotBG, headshotState, "bg", 0);
                    for (int i = 0; i <= (headshotCount - 1) % 6; i++)
                    {
                        HeadshotChangeState(m_headshotFG[i], headshotState, "jc", i + 1);
                    }
                    headshotState = 4;
                }
                else if (headshotTime > headshotTime3 && headshotState == 4)
                {
                    HeadshotChangeState(m_headshotBG, headshotState, "bg", 0);
                    for (int i = 0; i <= (headshotCount - 1) % 6; i++)
                    {
                        HeadshotChangeState(m_headshotFG[i], headshotState, "jc", i + 1);
                    }
                    headshotState = 5;
                }
                else if (headshotTime > headshotTime4 && headshotState == 5)
                {
                    HeadshotChangeState(m_headshotBG, headshotState, "bg", 0);
                    for (int i = 0; i <= (headshotCount - 1) % 6; i++)
                    {
                        HeadshotChangeState(m_headshotFG[i], headshotState, "jc", i + 1);
                    }
                    headshotState = 6;
                }
                else if(headshotTime > headshotTime5 && headshotState == 6)
                {
                    HeadshotChangeState(m_headshotBG, headshotState, "bg", 0);
                    for (int i = 0; i <= (headshotCount - 1) % 6; i++)
                    {
                        // The final phase only hides sprites, so the icon index passed here is not
                        // used.
                        HeadshotChangeState(m_headshotFG[i], headshotState, "jc", 0);
                    }
                    headshotState = 0;
                    // Returns to idle; the next headshot starts again at state 1 and re-enables
                    // the root.
                    m_headshotRoot.SetActive(false);
                }
            }
        }

        //显示暴头效果 --- end

        //显示连击效果
        if (comboNumState != 0)
        {
            // As with headshots, time advances first and at most one branch runs per frame.
            comboNumTime += Time.deltaTime;

            if (comboNumTime < comboNumOverTime && (comboNumState == 1 || comboNumState == 3))
            {
                if (comboNumState == 3)
                {
                    // Switching the node off and on again restarts its digit animations when a
                    // kill arrives during the exit phase.
                    m_comboNum.SetActive(false);
                    m_comboNum.SetActive(true);
                }
                else
                {
                    m_comboNum.SetActive(true);
                }
                // comboNode is switched off before the digits change and back on afterwards, which
                // restarts its animation with the new number.
                m_comboNum.transform.Find("comboNode").gameObject.SetActive(false);
                // Splits the count into digits. 23 shows shuzi2 and shuzi3. 7 hides the tens
                // sprite and shows shuzi7. A count of 100 or more gives a tens value of 10 and the
                // sprite name shuzi10.
                int first = comboCount / 10;
                int second = comboCount % 10;
                m_num1.spriteName = "shuzi" + first;
                if (first == 0)
                {
                    m_num1.gameObject.SetActive(false);
                }
                else
                {
                    m_num1.gameObject.SetActive(true);
                }
                m_num2.spriteName = "shuzi" + second;
                m_num2.gameObject.SetActive(true);

                m_comboNum.transform.Find("comboNode").gameObject.SetActive(true);
                comboNumState = 2;


            }
            else if (comboNumTime >= comboNumOverTime && comboNumTime < comboNumCleanTime && comboNumState == 2)
            {
                UIComboEvent UICE = m_comboNum.transform.Find("firstNode").GetComponent<UIComboEvent>();
                UICE.AnimationEventPlay();
                UICE = m_comboNum.transform.Find("comboNode").GetComponent<UIComboEvent>();
                UICE.AnimationEventPlay();
                comboNumState = 3;
            }
            else if (comboNumTime >= comboNumCleanTime && comboNumState == 3)
            {
                comboNumState = 0;
                m_comboNum.SetActive(false);
                comboCount = 0;
            }
        }
        //显示连击效果 --- end
        // 防爆装
        // 甲充能断
        if (PlayerController.Instance.shieldController && PlayerController.Instance.shieldController.bInRecoverState && !GameManager.isPause)
        {
            // While the shield recovers, the energy bar follows shield HP, with the same upper
            // clamp as OnRefreshShiedHpBar.
            float shieldHpPercent = PlayerController.Instance.shieldController.fCurHp / PlayerController.Instance.shieldController.fFullHp;
            if (shieldHpPercent > 1f)
            {
                shieldHpPercent = 1f;
            }
            RefreshShieldEnergySpriteList(shieldHpPercent, false);
        }
        // 防
        // 爆装
        // 甲cd断
        if (PlayerController.Instance.shieldController && PlayerController.Instance.shieldController.bInCdState && !GameManager.isPause)
        {
            // Cooldown progress. With fFullCdTime 10 and fPassedCdTime 4, the energy bar shows
            // 0.4, the cooldown overlay 0.6, and the label 6.0 seconds.
            float shieldCdPercent = PlayerController.Instance.shieldController.fPassedCdTime
	                                        /PlayerController.Instance.shieldController.fFullCdTime;
            if(shieldCdPercent > 1f)
            {
                shieldCdPercent = 1f;
            }
            RefreshShieldEnergySpriteList(shieldCdPercent, false);
            shieldCdSprite.fillAmount = 1f - shieldCdPercent;
            float text_time = PlayerController.Instance.shieldController.fFullCdTime - PlayerController.Instance.shieldController.fPassedCdTime;
            shiledCdLabel.text = string.Format("{0:0.0}", text_time);
        }
    }

    #endregion
    #region MY TOOL

    #region 爆头用变量


    #endregion
    /// <summary>
    /// Applies one headshot phase to one sprite. A spritetype of bg means the background, which
    /// also drives the shared title, multiplier and digit sprites; any other value means helmet
    /// icon number headindex. Sprite names are built as Headshot_ plus the tier plus either BK or
    /// the icon number.
    /// </summary>
    private void HeadshotChangeState(UISprite sprite, int state, string spritetype, int headindex)
    {
        switch (state)
        {
            case 1:
                string temp = "Headshot_";
                // Picks the tier from completed groups of six. Counts 1 to 6 use Copper, 7 to 12
                // Silver, and 13 and above Gold, since the default case repeats Gold.
                switch ((headshotCount - 1) / 6)
                {
                    case 0: temp += "Copper_"; break;
                    case 1: temp += "Silver_"; break;
                    case 2: temp += "Gold_"; break;
                    default: temp += "Gold_"; break;
                }
                if (spritetype == "bg")
                {
                    temp += "BK";

                    // The background shrinks from 1.5 to 0.75 over headshotTime1 while the title
                    // and multiplier fade in to headshot_ActionAlpha.
                    mTempTweenScale = sprite.gameObject.GetComponent<TweenScale>();
                    mTempTweenScale.from.x = 1.5f;
                    mTempTweenScale.from.y = 1.5f;
                    mTempTweenScale.from.z = 1;
                    mTempTweenScale.to.x = 0.75f;
                    mTempTweenScale.to.y = 0.75f;
                    mTempTweenScale.to.z = 1;
                    mTempTweenScale.duration = headshotTime1;
                    mTempTweenScale.Reset();
                    mTempTweenScale.enabled = true;
                    mTempTweenScale = null;


                    mTempTweenAlpha = m_headshot_baotou.gameObject.GetComponent<TweenAlpha>();
                    mTempTweenAlpha.from = 0;
                    mTempTweenAlpha.to = headshot_ActionAlpha;
                    mTempTweenAlpha.duration = headshotTime1;
                    mTempTweenAlpha.Reset();
                    mTempTweenAlpha.enabled = true;
                    mTempTweenAlpha = null;


                    mTempTweenAlpha = m_headshot_x.gameObject.GetComponent<TweenAlpha>();
                    mTempTweenAlpha.from = 0;
                    mTempTweenAlpha.to = headshot_ActionAlpha;
                    mTempTweenAlpha.duration = headshotTime1;
                    mTempTweenAlpha.Reset();
                    mTempTweenAlpha.enabled = true;
                    mTempTweenAlpha = null;

                }
                else
                {
                    temp += headindex;
                }

                // In phase 1 every sprite, background or icon, fades from 0 to 1 over
                // headshotTime1.
                mTempTweenAlpha = sprite.gameObject.GetComponent<TweenAlpha>();
                mTempTweenAlpha.from = 0;
                mTempTweenAlpha.to = 1;
                mTempTweenAlpha.duration = headshotTime1;
                mTempTweenAlpha.Reset();
                mTempTweenAlpha.enabled = true;
                mTempTweenAlpha = null;

                sprite.spriteName = temp;
                sprite.gameObject.SetActive(true);
                break;
            case 2:
                temp = "Headshot_";
                switch ((headshotCount - 1) / 6)
                {
                    case 0: temp += "Copper_"; break;
                    case 1: temp += "Silver_"; break;
                    case 2: temp += "Gold_"; break;
                    default: temp += "Gold_"; break;
                }
                if (spritetype == "bg")
                {

                    // Phase 2 stops the intro tweens and sets their end values directly, so a
                    // restart from state 7 looks the same as a completed intro.
                    mTempTweenScale = sprite.gameObject.GetComponent<TweenScale>();
                    mTempTweenScale.Reset();
                    mTempTweenScale.enabled = false;
                    mTempTweenScale = null;

                    Vector3 tempscale = sprite.transform.localScale;
                    tempscale.x = 0.75f;
                    tempscale.y = 0.75f;
                    tempscale.z = 1;
                    sprite.transform.localScale = tempscale;

                    // The background name is only refreshed at counts 1, 7, 13 and so on, the
                    // first headshot of each group of six, where the tier can change.
                    if (headshotCount % 6 == 1)
                    {
                        temp += "BK"; sprite.spriteName = temp;
                        sprite.gameObject.SetActive(true);
                    }

                    mTempTweenAlpha = m_headshot_baotou.gameObject.GetComponent<TweenAlpha>();
                    mTempTweenAlpha.Reset();
                    mTempTweenAlpha.enabled = false;
                    mTempTweenAlpha = null;
                    m_headshot_baotou.alpha = headshot_ActionAlpha;


                    mTempTweenAlpha = m_headshot_x.gameObject.GetComponent<TweenAlpha>();
                    mTempTweenAlpha.Reset();
                    mTempTweenAlpha.enabled = false;
                    mTempTweenAlpha = null;
                    m_headshot_x.alpha = headshot_ActionAlpha;


                    // The digits pop in over 0.12 seconds, fading to headshot_ActionAlpha while
                    // shrinking from 3.5 to 1.
                    mTempTweenAlpha = m_headshot_num1.gameObject.GetComponent<TweenAlpha>();
                    mTempTweenAlpha.from = 0;
                    mTempTweenAlpha.to = headshot_ActionAlpha;
                    mTempTweenAlpha.duration = 0.12f;
                    mTempTweenAlpha.Reset();
                    mTempTweenAlpha.enabled = true;
                    mTempTweenAlpha = null;

                    mTempTweenAlpha = m_headshot_num2.gameObject.GetComponent<TweenAlpha>();
                    mTempTweenAlpha.from = 0;
                    mTempTweenAlpha.to = headshot_ActionAlpha;
                    mTempTweenAlpha.duration = 0.12f;
                    mTempTweenAlpha.Reset();
                    mTempTweenAlpha.enabled = true;
                    mTempTweenAlpha = null;

                    mTempTweenScale = m_headshot_num1.gameObject.GetComponent<TweenScale>();
                    mTempTweenScale.from.x = 3.5f;
                    mTempTweenScale.from.y = 3.5f;
                    mTempTweenScale.from.z = 1;
                    mTempTweenScale.to.x = 1;
                    mTempTweenScale.to.y = 1;
                    mTempTweenScale.to.z = 1;
                    mTempTweenScale.duration = 0.12f;
                    mTempTweenScale.Reset();
                    mTempTweenScale.enabled = true;
                    mTempTweenScale = null;

                    mTempTweenScale = m_headshot_num2.gameObject.GetComponent<TweenScale>();
                    mTempTweenScale.from.x = 3.5f;
                    mTempTweenScale.from.y = 3.5f;
                    mTempTweenScale.from.z = 1;
                    mTempTweenScale.to.x = 1;
                    mTempTweenScale.to.y = 1;
                    mTempTweenScale.to.z = 1;
                    mTempTweenScale.duration = 0.12f;
                    mTempTweenScale.Reset();
                    mTempTweenScale.enabled = true;
                    mTempTweenScale = null;

                    // Digit sprites are named after the digit itself. A count of 5 shows 5 on num1
                    // and hides num2, and 12 shows 1 and 2. From 100 upward the tens value becomes
                    // 10.
                    int first = headshotCount / 10;
                    int second = headshotCount % 10;

                    if (first == 0)
                    {
                        m_headshot_num2.gameObject.SetActive(false);
                        m_headshot_num1.spriteName = second.ToString();
                        m_headshot_num1.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_headshot_num1.spriteName = first.ToString();
                        m_headshot_num1.gameObject.SetActive(true);
                        m_headshot_num2.spriteName = second.ToString();
                        m_headshot_num2.gameObject.SetActive(true);
                    }
                }
                else
                {
                    temp += headindex;
                    sprite.spriteName = temp;
                    sprite.gameObject.SetActive(true);
                }
                // The sprite's own intro fade is stopped and its alpha forced to 1.
                mTempTweenAlpha = sprite.gameObject.GetComponent<TweenAlpha>();
                mTempTweenAlpha.Reset();
                mTempTweenAlpha.enabled = false;
                mTempTweenAlpha = null;
                sprite.alpha = 1;
                break;
            case 3:
                mTempTweenAlpha = sprite.gameObject.GetComponent<TweenAlpha>();
                mTempTweenAlpha.from = 1;
                mTempTweenAlpha.to = headshot_ActionAlpha;
                // Phase 3 dims from 1 to headshot_ActionAlpha over the gap between headshotTime2
                // and headshotTime3.
                mTempTweenAlpha.duration = headshotTime3 - headshotTime2;
                mTempTweenAlpha.Reset();
                mTempTweenAlpha.enabled = true;
                mTempTweenAlpha = null;
                break;
            case 4:
                mTempTweenAlpha = sprite.gameObject.GetComponent<TweenAlpha>();
                mTempTweenAlpha.Reset();
                mTempTweenAlpha.enabled = false;
                mTempTweenAlpha = null;
                sprite.alpha = headshot_ActionAlpha;
                sprite.gameObject.SetActive(true);
                break;
            case 5:
                mTempTweenAlpha = sprite.gameObject.GetComponent<TweenAlpha>();
                // Phase 5 fades this sprite, the title, the multiplier and both digits to 0 over
                // headshotTime5 - headshotTime4. The shared tweens are set on every call in this
                // phase, icon calls included, and each call restarts them with the same values.
                sprite.alpha = headshot_ActionAlpha;
                mTempTweenAlpha.from = headshot_ActionAlpha;
                mTempTweenAlpha.to = 0;
                mTempTweenAlpha.duration = headshotTime5 - headshotTime4;
                mTempTweenAlpha.Reset();
                mTempTweenAlpha.enabled = true;
                mTempTweenAlpha = null;


                mTempTweenAlpha = m_headshot_baotou.gameObject.GetComponent<TweenAlpha>();
                mTempTweenAlpha.from = headshot_ActionAlpha;
                mTempTweenAlpha.to = 0;
                mTempTweenAlpha.duration = headshotTime5 - headshotTime4;
                mTempTweenAlpha.Reset();
                mTempTweenAlpha.enabled = true;
                mTempTweenAlpha = null;


                mTempTweenAlpha = m_headshot_x.gameObject.GetComponent<TweenAlpha>();
                mTempTweenAlpha.from = headshot_ActionAlpha;
                mTempTweenAlpha.to = 0;
                mTempTweenAlpha.duration = headshotTime5 - headshotTime4;
                mTempTweenAlpha.Reset();
                mTempTweenAlpha.enabled = true;
                mTempTweenAlpha = null;


                mTempTweenAlpha = m_headshot_num1.gameObject.GetComponent<TweenAlpha>();
                mTempTweenAlpha.from = headshot_ActionAlpha;
                mTempTweenAlpha.to = 0;
                mTempTweenAlpha.duration = headshotTime5 - headshotTime4;
                mTempTweenAlpha.Reset();
                mTempTweenAlpha.enabled = true;
                mTempTweenAlpha = null;


                mTempTweenAlpha = m_headshot_num2.gameObject.GetComponent<TweenAlpha>();
                mTempTweenAlpha.from = headshot_ActionAlpha;
                mTempTweenAlpha.to = 0;
                mTempTweenAlpha.duration = headshotTime5 - headshotTime4;
                mTempTweenAlpha.Reset();
                mTempTweenAlpha.enabled = true;
                mTempTweenAlpha = null;
                break;
            case 6:
                // Phase 6 hides the sprite and both digits; Update hides the root itself.
                sprite.gameObject.SetActive(false);
                m_headshot_num1.gameObject.SetActive(false);
                m_headshot_num2.gameObject.SetActive(false);
                break;
            case 7:
                // Used on restart to hide only the icons above the new count.
                sprite.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 蹲下按钮的按键执行
    /// </summary>
    /// <param name="btn"></param>
    private void OnClickHidenBtn(GameObject btn)
    {
        // Squat handler. Only a successful squat clears the newbie highlight, shows the fire
        // button, resumes the game and plays the move sound. The teach step is queued whether or
        // not the squat succeeded.
        if (PlayerController.Instance.OnUserBattleAction(EUserBattleAction.Squat))
        {
            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Newbie))
            {
                // Hides the highlight only when it is attached to the hide button, so a highlight
                // on another control is left alone.
                if (m_UITeach_Click.transform.parent == hideBtn.gameObject.transform)
                {
                    m_UITeach_Click.HideClick();
                }
                UIHelper.SetVisible(fireBtn, true);
                GameManager.ResumeGame();
            }
            SoundManager.PlaySFX(SoundManager.Load("move04"));
        }
        //进行下一个教学
        List<StepInfo> stepList = new List<StepInfo>();
        stepList.Add(new StepInfo(E_Teach.basicOperation, "隐藏下蹲教学"));
        TeachController.ExecutionNextStep(stepList, this.gameObject);
    }

    /// <summary>
    /// 暂停按钮的按下按键
    /// </summary>
    /// <param name="btn"></param>
    private void OnClickPauseBtn(GameObject btn)
    {
        // In the newbie tutorial, the pause button's child sprite is raised to depth 16 and its
        // collider removed before the pause UI opens. Its child texture loses its collider and the
        // texture component itself.
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Newbie))
        {
            UISprite playerSprite = m_PauseBtn.GetComponentInChildren<UISprite>();
            playerSprite.depth = 16;
            if (playerSprite.gameObject.GetComponent<BoxCollider>() != null)
            {
                GameObject.Destroy(playerSprite.gameObject.GetComponent<BoxCollider>());
            }

            UITexture playerText = m_PauseBtn.GetComponentInChildren<UITexture>();
            if (playerText != null)
            {
                GameObject.Destroy(playerText.gameObject.GetComponent<BoxCollider>());
                GameObject.Destroy(playerText);
            }
        }

        if (m_UITeach_Click != null)
        {
            UIHelper.SetVisible<UITeach_Click>(m_UITeach_Click, false);
        }

        // The pause UI opens in every mode, but the game is only paused in NormalBattle.
        UIManager.ShowUI("UIPauseGame", false, false);
        if (GameMode.CurGameMode == eGameMode.NormalBattle)
        {
            GameManager.PauseGame();
        }
    }

    /// <summary>
    /// 换弹按钮的按键执行
    /// </summary>
    /// <param name="btn"></param>
    private void OnClickReloadGunBtn(GameObject btn)
    {
        // Reload handler. As with squat, the tutorial resume only follows a successful action,
        // while the teach step is always queued.
        if (PlayerController.Instance.OnUserBattleAction(EUserBattleAction.ReloadGun))
        {
            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Newbie))
            {
                m_UITeach_Click.ReloadClick();
                UIHelper.SetVisible(fireBtn, true);
                GameManager.ResumeGame();
            }

        }

        //进行下一个教学
        List<StepInfo> stepList = new List<StepInfo>();
        stepList.Add(new StepInfo(E_Teach.basicOperation, "换弹恢复游戏"));
        TeachController.ExecutionNextStep(stepList, this.gameObject);
    }

    /// <summary>
    /// 射击按钮按下回调
    /// </summary>
    /// <param name="button"></param>
    /// <param name="bState"></param> true 按下 false 松开
    private void OnClickBtn(GameObject button, bool bState)
    {
        // One handler serves the fire button in all its roles, chosen by its GameObject name.
        // OnGrenadeStatusChange and InitRPGUIMainVisble rewrite that name to FireBtn, grenade or
        // RPG. bState is true on press and false on release.
        string name = button.name;
        if (name == "FireBtn")
        {
            // Press maps to Shoot and release to Shoot_End, so holding the button keeps firing.
            PlayerController.Instance.OnUserBattleAction(bState ? EUserBattleAction.Shoot : EUserBattleAction.Shoot_End);
            // While the weapon-change tutorial is active, any press or release of the fire button
            // finishes it.
            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1104_ChangeWeapon))
            {
                m_UIMain.m_UITeach_Click.DestroyClick();
                PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_1104_ChangeWeapon);
            }

            // The fire teach steps advance only on press; the grenade and RPG branches also queue
            // theirs on release.
            if (bState == true)
            {
                List<StepInfo> stepList = new List<StepInfo>();
                stepList.Add(new StepInfo(E_Teach.basicOperation, "开火恢复游戏"));
                stepList.Add(new StepInfo(E_Teach.useSniperRifle));
                TeachController.ExecutionNextStep(stepList, this.gameObject);
            }
        }
        else if (name == "grenade")
        {
            if (bState == true)
            {
                if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_UseGrenade))
                {
                    PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_2102_UseGrenade);
                    UIHelper.SetVisible<UITeach_Click>(m_UITeach_Click, false);
                    m_UITeach_Click.DestroyClick();
                    m_UITeach_Click = null;
                }
                // The throw result is not used, so a failed throw leaves the HUD unchanged.
                if (!PlayerController.Instance.OnUserBattleAction(EUserBattleAction.Throw_Grenade))
                {
                    
                }
            }

            //进行下一个教学
            List<StepInfo> stepList = new List<StepInfo>();
            stepList.Add(new StepInfo(E_Teach.useGrenades));
            TeachController.ExecutionNextStep(stepList, this.gameObject);

        }
        else if (name == "RPG")
        {
            //绘制瞬时火箭筒技能
            if (bState == true)
            {
                if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_UseRPG))
                {
                    PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_1105_UseRPG);
                    if (m_UITeach_Click != null)
                    {
                        m_UITeach_Click.DestroyClick();
                        m_UITeach_Click = null;
                    }
                }
                if (!PlayerController.Instance.OnUserBattleAction(EUserBattleAction.Throw_Rpg))
                {

                }
            }

            //进行下一个教学
            List<StepInfo> stepList = new List<StepInfo>();
            stepList.Add(new StepInfo(E_Teach.useRPG));
            TeachController.ExecutionNextStep(stepList, this.gameObject);
        }
    }

    /// <summary>
    /// 左闪避按下回调
    /// </summary>
    private void OnClickPathPointBtn1(GameObject go)
    {
        // Left dodge. The dodge buttons are re-evaluated only after a successful move, since the
        // new position may lack a point on one side. The avoidGrenades teach step is queued either
        // way.
        if (PlayerController.Instance.OnUserBattleAction(EUserBattleAction.Move_Left))
        {
            UpdatePathPointBtnVisible();
        }


        #region 进行下一个教学
        //结束躲避手雷教学教学
        List<StepInfo> first = new List<StepInfo>();
        first.Add(new StepInfo(E_Teach.avoidGrenades));
        TeachController.ExecutionNextStep(first, this.gameObject);
        #endregion


    }

    /// <summary>
    /// 右闪避按下回调
    /// </summary>
    private void OnClickPathPointBtn2(GameObject go)
    {
        // Right dodge, with the same rules as the left one.
        if (PlayerController.Instance.OnUserBattleAction(EUserBattleAction.Move_Right))
        {
            UpdatePathPointBtnVisible();
        }

        

        #region 进行下一个教学
        //结束躲避手雷教学教学
        List<StepInfo> first = new List<StepInfo>();
        first.Add(new StepInfo(E_Teach.avoidGrenades));
        TeachController.ExecutionNextStep(first, this.gameObject);
        #endregion

    }

    /// <summary>
    /// 显示蹲着的准星
    /// </summary>
    public void ShowSquatAimCenter()
    {
        m_squatSightSprite.SetActive(true);
    }
    /// <summary>
    /// 隐藏蹲着的准星
    /// </summary>
    public void HideSquatAimCenter()
    {
        m_squatSightSprite.SetActive(false);
    }

    /// <summary>
    /// 显示装弹剩余时间
    /// </summary>
    /// <param name="reload_time"></param>
    public void ShowReload_Start(float reload_time)
    {
        // Reload display start. It hides the crosshair, empties the progress fill and shows the
        // full reload time with one decimal.
        m_squatSightSprite.SetActive(false);
        reloadForground.gameObject.SetActive(true);
        reloadForground.fillAmount = 0f;
        reloadTimeLeft.text = string.Format("{0:0.0}", reload_time);
    }
    public void ShowReload_LeftTime(float reload_time, float passed_time)
    {
        // Progress is elapsed over total time. With 2.5 s total and 1 s passed, the fill is 0.4
        // and the label reads 1.5.
        reloadForground.fillAmount = passed_time / reload_time;
        reloadTimeLeft.text = string.Format("{0:0.0}", reload_time - passed_time);
    }
    public void ShowReload_End()
    {
        m_squatSightSprite.SetActive(true);
        reloadForground.gameObject.SetActive(false);
    }

    #region 枪 相关函数
    /// <summary>
    /// 刷新到当前枪界面信息
    /// </summary>
    public void ShowGunClipInfo(WeaponBattle weapon)
    {
        m_UIMain_GunInfo.ShowGunClipInfo(weapon);
    }

    /// <summary>
    /// 切换武器
    /// </summary>
    public void OnChangeGun()
    {
        // After a weapon change, refreshes the CrazyBattle skill icon as ready when its energy is
        // 1 or more and as not ready otherwise. Nothing happens when that skill bar does not
        // exist.
        if (UICrazyBattleSkillBar.C_UICrazyBattleSkillBar != null)
        {
            if (UICrazyBattleSkillBar.C_UICrazyBattleSkillBar.Energy >= 1.0f)
            {
                UICrazyBattleSkillBar.C_UICrazyBattleSkillBar.RefreshSkillICON(true);
            }
            else
            {
                UICrazyBattleSkillBar.C_UICrazyBattleSkillBar.RefreshSkillICON(false);
            }
        }
    }


    #endregion

    private void InitShieldVariables()
    {
        // Collects each overlay texture's TweenAlpha in the same order as shieldScreenTextureList.
        // The capacity of 4 is only a starting size.
        mShieldScreenTweenAlphaList = new List<TweenAlpha>(4);
        for (int i = 0; i < shieldScreenTextureList.Count; i++)
        {
            mShieldScreenTweenAlphaList.Add(shieldScreenTextureList[i].gameObject.GetComponent<TweenAlpha>());
        }
    }
    public void InitRPG(RPGBattle m_RPGBattle)
    {
        // Builds the RPG weapon HUD under the center anchor, but only when both the weapon and its
        // prefab are set.
        if (m_RPGBattle != null && m_RPGBattle.prefab_UIMain_RPG != null)
        {
            m_RPGBattle.m_UIMain_Rpg_Base = ((GameObject)UIManager.Instantiate(m_RPGBattle.prefab_UIMain_RPG)).GetComponent<UIMain_Rpg_Base>();
            m_RPGBattle.m_UIMain_Rpg_Base.enabled = true;
            m_RPGBattle.m_UIMain_Rpg_Base.transform.SetParent(anchorBattleCenter, false);
            m_RPGBattle.m_UIMain_Rpg_Base.Init(m_RPGBattle, this);
            m_RPGBattle.m_UIMain_Rpg_Base.OnShown();
        }
    }
    public void InitRPGUIMainVisble(bool m_IsTrue)
    {
        // true switches the HUD into RPG aiming: crosshair, hide, skill, reload and gun-info
        // controls are hidden, and the fire button is renamed RPG so OnClickBtn takes the RPG
        // branch. false restores them and the FireBtn name and sprite.
        UIHelper.SetVisible(m_squatSightSprite, !m_IsTrue);
        UIHelper.SetVisible(hideBtn, !m_IsTrue);
        UIHelper.SetVisible(castSkillsParent, !m_IsTrue);
        UIHelper.SetVisible(reloadBtn, !m_IsTrue);
        UIHelper.SetVisible(m_UIMain_GunInfo.gameObject, !m_IsTrue);
        if (!m_IsTrue)
        {
            //还原
            fireBtn.transform.GetChild(0).gameObject.GetComponent<UISprite>().spriteName = "fire_btn";
            fireBtn.name = "FireBtn";
            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_UseRPG) && m_UITeach_Click != null)
            {
                m_UITeach_Click.HideClick();
            }
        }
        else
        {
            //变换
            fireBtn.transform.GetChild(0).gameObject.GetComponent<UISprite>().spriteName = "Rpg";
            fireBtn.name = "RPG";
            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_UseRPG))
            {
                // During the RPG tutorial, the highlight is loaded if needed and pointed at the
                // fire button.
                if (m_UITeach_Click == null)
                {
                    m_UITeach_Click = ResourcesLoad.LoadUI<UITeach_Click>("UITeach/UITeach_Click");
                }
                m_UITeach_Click.ShowClick(fireBtn.transform, E_Teach_Click.RpgLaunch);
            }
        }
    }
    /// <summary>
    /// After m_Time seconds, shows a mercenary talk with the RPG or grenade tutorial line, or an
    /// empty line when neither tutorial is active. The talk is held in a local, so the
    /// m_MercenaryTalk field is not changed.
    /// </summary>
    private IEnumerator WaitForCp(float m_Time)
    {
        //制定
        yield return new WaitForSeconds(m_Time);
        string talk_message = string.Empty;
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_UseRPG))
        {
            talk_message = LanguageParser.TranslateLanguageID("guild028");
        }
        else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_UseGrenade))
        {
            talk_message = LanguageParser.TranslateLanguageID("guild021");
        }
        UIMercenaryTalk m_MercenaryTalk = ResourcesLoad.LoadUI_RemovePanel<UIMercenaryTalk>();
        ResourcesLoad.AddToParent<UIMercenaryTalk>(m_MercenaryTalkRoot, m_MercenaryTalk);
        UIHelper.SetLabelText(m_MercenaryTalk.m_MercenaryLable, talk_message);
        Animator m_Anim = m_MercenaryTalk.GetComponent<Animator>();
        m_Anim.enabled = true;
    }

    /// <summary>
    /// Creates a HUD object for each weapon that has a UI prefab, under the center anchor, and
    /// activates only the one for the current weapon. The gun-info panel then shows that weapon's
    /// texture.
    /// </summary>
    private void InitWeapon()
    {
        List<WeaponBattle> weapons = PlayerController.Instance.weapons;
        foreach (WeaponBattle weaponBattle in weapons)
        {
            if (weaponBattle.prefab_UIMain_Gun != null)
            {
                weaponBattle.m_UIMain_Gun_Base = ((GameObject)UIManager.Instantiate(weaponBattle.prefab_UIMain_Gun)).GetComponent<UIMain_Gun_Base>();
                weaponBattle.m_UIMain_Gun_Base.enabled = true;
                weaponBattle.m_UIMain_Gun_Base.transform.SetParent(anchorBattleCenter, false);
                weaponBattle.m_UIMain_Gun_Base.Init(weaponBattle, this);
                if (weaponBattle == PlayerController.Instance.currentWeapon)
                {
                    weaponBattle.m_UIMain_Gun_Base.OnActive(true);
                }
            }
        }
        m_UIMain_GunInfo.ShowGunTextureInfo(PlayerController.Instance.currentWeapon);
    }
    //仿装备的武器生成
    public void OnEquipFakedWeapon(WeaponBattle weapon)
    {
        // Same setup as InitWeapon for a single weapon, but the weapon is not activated and its
        // prefab is not checked for null.
        weapon.m_UIMain_Gun_Base = ((GameObject)UIManager.Instantiate(weapon.prefab_UIMain_Gun)).GetComponent<UIMain_Gun_Base>();
        weapon.m_UIMain_Gun_Base.enabled = true;
        weapon.m_UIMain_Gun_Base.transform.SetParent(anchorBattleCenter, false);
        weapon.m_UIMain_Gun_Base.Init(weapon, this);
    }

    private void RegisterCtrlEvent()
    {
        // The UIEventListener assignments replace any earlier delegate, so calling this again does
        // not stack handlers on those buttons.
        UIEventListener.Get(m_PauseBtn).onClick = OnClickPauseBtn;
        // The fire button uses onPress, so OnClickBtn receives both the press and the release.
        UIEventListener.Get(fireBtn).onPress = OnClickBtn;
        UIEventListener.Get(hideBtn).onClick = OnClickHidenBtn;
        UIEventListener.Get(reloadBtn).onClick = OnClickReloadGunBtn;
        UIHelper.AddBtnClickEventListener(pathPointBtns[0], OnClickPathPointBtn1);
        UIHelper.AddBtnClickEventListener(pathPointBtns[1], OnClickPathPointBtn2);
        UIHelper.AddBtnClickEventListener(shieldOnOffBtn, OnClickShieldOnOffBtn);
        // Default click sounds are off for the action and dodge buttons; the squat handler plays
        // its own sound.
        fireBtn.GetComponent<UIButton>().enableDefaultAudio = false;
        hideBtn.GetComponent<UIButton>().enableDefaultAudio = false;
        reloadBtn.GetComponent<UIButton>().enableDefaultAudio = false;
        pathPointBtns[0].enableDefaultAudio = false;
        pathPointBtns[1].enableDefaultAudio = false;
    }

    /// <summary>
    /// 增加技能icon
    /// </summary>
    /// <param name="skillComponent"></param>
    private void AddSkillIcon(SkillComponent skillComponent)
    {
        // Adds a skill icon when the skill panel loaded. Skill ID 4 also triggers
        // skillManager.Grenade and ID 8 skillManager.RPG, and during the matching tutorial a
        // mercenary hint follows after 2 seconds.
        bool bShow = true;
        if (bShow && castSkills != null)
        {
            castSkills.CreateSkillIcon(skillComponent);
        }

        if (skillComponent.skillData.skillID == 4)
        {
            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_UseGrenade))
            {
                StartCoroutine(WaitForCp(2f));
            }
            PlayerController.Instance.skillManager.Grenade();
        }
        else if (skillComponent.skillData.skillID == 8)
        {
            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_UseRPG))
            {
                StartCoroutine(WaitForCp(2f));
            }
            PlayerController.Instance.skillManager.RPG();
        }
    }

    private void InitAttackedDirUseList()
    {
        // Builds one pool entry per non-null direction sprite and hides each sprite. The flood
        // texture is hidden on each pass.
        for (int i = 0, length = m_AttackedDirSpriteList.Count; i < length; i++)
        {
            if (m_AttackedDirSpriteList[i])
            {
                //串入 使用情况类
                AttackedDirSpriteInfo spriteInfo = new AttackedDirSpriteInfo();
                spriteInfo.attackedSprite = m_AttackedDirSpriteList[i];
                spriteInfo.bIsUsed = false;
                spriteInfo.attackedSprite.SetActive(false);
                floodTexture.gameObject.SetActive(false);
                m_AttackDirSpriteInfoList.Add(spriteInfo);
            }
        }
        // Reads index 0 after the loop, so the list must have at least one element. That sprite's
        // alpha becomes the start alpha for every hit flash.
        if (m_AttackedDirSpriteList[0])
        {
            m_AttackedDirSpriteList[0].SetActive(false);
            m_AttackedDirSpriteInitAlpha = UIHelper.GetSpriteAlpha(m_AttackedDirSpriteList[0]);

        }
    }

    private void OnCrossEnemy(int aim_enemy_state)
    {
        // Crosshair state from the aim system. State 1, while the aim-attack hint exists, ends
        // that hint and leaves only the fire button visible. Any non-zero state is passed on as
        // aimState true.
        if (aim_enemy_state == 1 && m_UITeach_Aim_Attack != null)
        {//攻击下一步
            GameObject.Destroy(m_UITeach_Aim_Attack);
            m_UITeach_Aim_Attack = null;
            UIHelper.SetVisible(m_UIMain_GunInfo.gameObject, false);
            UIHelper.SetVisible(hideBtn, false);
            UIHelper.SetVisible(reloadBtn, false);
            UIHelper.SetVisible(fireBtn, true);
        }
        TeachController.SetTeachParam("aimState", aim_enemy_state != 0);
    }

    /// <summary>
    /// Ranged hit: refreshes the health bar, then shows a direction sprite toward pos.
    /// </summary>
    private void OnPlayerAttacked(Vector3 pos)
    {
        RefreshMainPlayerBlood();
        HandlePlayerAttacked(pos, false);
    }

    /// <summary>
    /// Bomb hit: refreshes the health bar only, with no direction sprite.
    /// </summary>
    private void OnPlayerBombed()
    {
        RefreshMainPlayerBlood();
    }

    private void OnBombingDone()
    {
        if (null != bombingTipsSprite)
        {
            bombingTipsSprite.SetActive(false);
        }
    }

    /// <summary>
    /// 设置bombing按键的原始文案
    /// </summary>
    private void SetBombingTipsSprite(string spriteName)
    {
        // Shows the bombing tip sprite and, half a second later, starts or advances the
        // avoidGrenades teaching. Does nothing when the sprite is not assigned.
        if (null != bombingTipsSprite)
        {
            UIHelper.SetSprite(bombingTipsSprite, spriteName);
            bombingTipsSprite.SetActive(true);
            StartCoroutine(moveWaitTime(0.5f, spriteName));
        }
    }

    /// <summary>
    /// 移动后删除忽略手雷界面
    /// </summary>
    /// <param name="m_Time"></param>
    /// <returns></returns>
    private IEnumerator moveWaitTime(float m_Time, string m_SpriteName)
    {
        yield return new WaitForSeconds(m_Time);
        //进行下一个教学
        List<E_Teach> first = new List<E_Teach>();
        first.Add(E_Teach.avoidGrenades);
        // When StartTeaching returns false, the same step is sent to ExecutionNextStep instead.
        if (TeachController.StartTeaching(first, this.gameObject, "开始") == false)
        {
            List<StepInfo> teacSteps = new List<StepInfo>();
            teacSteps.Add(new StepInfo(E_Teach.avoidGrenades));
            TeachController.ExecutionNextStep(teacSteps, this.gameObject);
        }
    }
    /// <summary>
    /// 点击后删除忽略手雷界面
    /// </summary>
    /// <param name="m_Time"></param>
    /// <returns></returns>
    private IEnumerator AvoidGrenadesWaitTime(float m_Time)
    {
        // Removes the tutorial highlight after m_Time seconds, if it still exists.
        yield return new WaitForSeconds(m_Time);
        if (m_UITeach_Click != null)
        {
            m_UITeach_Click.DestroyClick();
            m_UITeach_Click = null;
        }
    }

    private void OnPlayerCloseAttacked()
    {
        RefreshMainPlayerBlood();
        HandlePlayerAttacked(Vector3.zero, true);
    }

    /// <summary>
    /// Places a direction sprite around the screen center, pointing toward the attacker, and
    /// flashes the flood texture. Ranged hits use the attacker position. Close hits use a fixed
    /// 45-degree tilt and no offset.
    /// </summary>
    private void HandlePlayerAttacked(Vector3 pos, bool bCloseMonster)
    {
        if (null == PlayerController.Instance)
        {
            return;
        }
        Transform playerTransform = PlayerController.Instance.gameObject.transform.parent;
        if (null == playerTransform)
        {
            return;
        }
        // FindFitAttackedSpriteIdx returns 0 when every slot is taken, so the first sprite moves
        // to the newest hit.
        int idx = FindFitAttackedSpriteIdx();
        if(idx == -1)
        {
            return;
        }
        if(m_AttackDirSpriteInfoList[idx] == null)
        {
            return;
        }
        // The slot is claimed before positioning, so another hit during the same fade picks a
        // different sprite.
        m_AttackDirSpriteInfoList[idx].bIsUsed = true;
        GameObject attackedSprite = m_AttackDirSpriteInfoList[idx].attackedSprite;
        float angle2Z = 0f;
        // Radius of the offset, in the sprite's local units, from the center.
        float fDistance = 100f;
        Vector3 offsetPos = Vector3.zero;
        Vector2 spriteSize = new Vector2();
        if (false == bCloseMonster)
        {
            spriteSize = remoteMonsterDamageSpriteSize;
            Vector3 myPos = playerTransform.position;
	        Vector3 forwardVec = Camera.main.transform.forward.normalized;
	        Vector3 posVec = (pos - myPos).normalized;
	        // Vector3.Angle gives 0 to 180 degrees with no side. The y component of the cross
	        // product supplies the sign: it is positive for an attacker to the right of the
	        // camera's forward direction, which makes the angle negative.
	        angle2Z = Vector3.Angle(forwardVec, posVec);
	        Vector3 cross = Vector3.Cross(forwardVec, posVec);
            if(cross.y > 0)
            {
                angle2Z = -angle2Z;
            }
          
            // Maps the signed angle onto a circle of radius 100, with the right side at positive x
            // and the front at positive y. 30 degrees to the right gives (50, 86.6), 30 to the
            // left gives (-50, 86.6), and 120 to the left gives (-86.6, -50). Exactly plus or
            // minus 90 matches no branch and leaves the offset at zero.
            if(Mathf.Approximately(angle2Z, 0f))
            {//自己面对的方向
                offsetPos.x = 0f;
                offsetPos.y = fDistance;
            }
            else if(angle2Z > 0f && angle2Z < 90f)
            {
                offsetPos.x = -Mathf.Sin(angle2Z * Mathf.Deg2Rad) * fDistance;
                offsetPos.y = Mathf.Cos(angle2Z * Mathf.Deg2Rad) * fDistance;
            }
            else if(angle2Z > 90f && angle2Z < 180f)
            {
                offsetPos.x = -Mathf.Cos((angle2Z-90f) * Mathf.Deg2Rad) * fDistance;
                offsetPos.y = -Mathf.Sin((angle2Z-90f) * Mathf.Deg2Rad) * fDistance;
            }
            else if(Mathf.Approximately(angle2Z, 180f))
            {
                offsetPos.x = 0f;
                offsetPos.y = -fDistance;
            }
            else if(angle2Z > -90f && angle2Z < 0f)
            {
                offsetPos.x = Mathf.Sin(-angle2Z * Mathf.Deg2Rad) * fDistance;
                offsetPos.y = Mathf.Cos(-angle2Z * Mathf.Deg2Rad) * fDistance;
            }
            else if(angle2Z < -90f)
            {
                offsetPos.x = Mathf.Cos((-angle2Z-90f) * Mathf.Deg2Rad) * fDistance;
                offsetPos.y = -Mathf.Sin((-angle2Z-90f) * Mathf.Deg2Rad) * fDistance;

            }
	        
	        
            
        }
        else
        {
            spriteSize = closeMonsterDamageSpriteSize;
            angle2Z = 45f;
        }
        floodTexture.gameObject.SetActive(true);
        UIHelper.SetTextureAlpha(floodTexture, m_AttackedDirSpriteInitAlpha);
        // The sprite is rotated about z by the same angle, so it faces the way it is offset.
        attackedSprite.transform.localEulerAngles = new Vector3(0f, 0f, angle2Z);
        attackedSprite.transform.localPosition = offsetPos;
        // When the flood fade finishes, the callback frees every slot at once, not only the one
        // used here.
        UIHelper.SetWidgetTweenAlpha(floodTexture.gameObject, 0.3f, m_AttackedDirSpriteInitAlpha * 1f
		                                                 , 0.0f, delegate() { foreach (AttackedDirSpriteInfo info in m_AttackDirSpriteInfoList) { if (info != null) info.bIsUsed = false; } });
    }

    /// <summary>
    /// Returns the first slot not in use, or 0 when all are in use.
    /// </summary>
    private int FindFitAttackedSpriteIdx()
    {
        for(int i = 0, length = m_AttackDirSpriteInfoList.Count; i < length; ++i)
        {
            AttackedDirSpriteInfo aInfo = m_AttackDirSpriteInfoList[i];
            if(aInfo != null && aInfo.bIsUsed == false)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Pairs a direction sprite with its in-use flag.
    /// </summary>
    private class AttackedDirSpriteInfo
    {
        public GameObject attackedSprite;
        public bool bIsUsed;

        public AttackedDirSpriteInfo()
        {

        }
    }

    /// <summary>
    /// Direction of the next shield overlay flip.
    /// </summary>
    private enum ShieldTexFadeState
    {
        FadingIn = 0,
        FadingOut,
    }

    private void AddCountDown(TimeShowConfig config)
    {
        battleTimeCountDown.Show(config);   
    }

    private void OnCountDownOver()
    {
        List<StepInfo> stepList = new List<StepInfo>();
        // Queues the time-out teach step, hides the battle controls, and adds the time-over panel,
        // which becomes visible at the end of the frame.
        stepList.Add(new StepInfo(E_Teach.basicOperation, "时间到失败", true));
        TeachController.ExecutionNextStep(stepList, this.gameObject);
        UIHelper.SetVisible(battleUI, false);
        GameObject obj = ResourcesLoad.LoadUI(ResourcesLoad.rootPath + "UIMain/UIMain_TimeOver");
        obj.transform.SetParent(anchorNonbattleCenter, false);
        GameManager.DoAtFrameEnd(delegate()
        {
            UIHelper.SetVisible(obj, true);
        });
        HideFloodTexture();  // 游戏结束的时候隐藏掉底图
    }

    /// <summary>
    /// 初始化进场脉冲变量
    /// </summary>
    private void InitFloodVariables()
    {
        // Caches and stops the flood tween so it only starts once health first drops into the 50%
        // band. The attacked flood is set to 0.2 alpha and hidden.
        if (null != floodTexture)
        {
            mFloodTweenAlpha = floodTexture.gameObject.GetComponent<TweenAlpha>();
            mFloodTweenAlpha.enabled = false;
        }
        UIHelper.SetTextureAlpha(floodTexture, 0f);
        if (null != floodTextureBeAttacked)
        {
            UIHelper.SetTextureAlpha(floodTextureBeAttacked, 0.2f);
            floodTextureBeAttacked.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 根据玩家血量更新底图
    /// </summary>
    private void UpdateFloodTexture()
    {
        // Picks the flood pulse from the health ratio every frame. With 1000 max health, 400
        // pulses 0.5 to 0.25, 250 pulses 0.75 to 0.5, and 150 switches texture and pulses 1 to
        // 0.75. 0 or less hides the flood. Above 50% nothing changes, so the last settings stay.
        if (null == floodTexture)
        {
            return;
        }
        CharacterAttribute playerAttr = PlayerController.Instance.characterAttribute;
        float tagAlpha = 0f;
        if (playerAttr.healPoint <= playerAttr.maxHealPoint * 0.5f && playerAttr.healPoint > playerAttr.maxHealPoint * 0.3f)
        {
            // Only this band turns the tween on; the lower bands change its values and style.
            if (mFloodTweenAlpha.enabled == false)
            {
                mFloodTweenAlpha.enabled = true;
            }
            tagAlpha = 0.5f;
            mFloodTweenAlpha.from = tagAlpha; 
            mFloodTweenAlpha.to = 0.25f;
            // Durations come from alphaTweenDurations by band, falling back to 1 second when the
            // array is too short.
            mFloodTweenAlpha.duration = alphaTweenDurations.Length > 0 ? alphaTweenDurations[0] : 1;
        }
        else if (playerAttr.healPoint <= playerAttr.maxHealPoint * 0.3f && playerAttr.healPoint > playerAttr.maxHealPoint * 0.2f)
        {
            tagAlpha = 0.75f;
            mFloodTweenAlpha.from = tagAlpha;
            mFloodTweenAlpha.to = 0.5f;
            mFloodTweenAlpha.duration = alphaTweenDurations.Length > 1 ? alphaTweenDurations[1] : 1;
            mFloodTweenAlpha.style = UITweener.Style.PingPong;
        }
        else if (playerAttr.healPoint <= playerAttr.maxHealPoint * 0.2f && playerAttr.healPoint > 0f)
        {
            tagAlpha = 1;
            floodTexture.assetTextureBundleName = "Atlases/Texture/flood1";
            mFloodTweenAlpha.from = tagAlpha;
            mFloodTweenAlpha.to = 0.75f;
            mFloodTweenAlpha.duration = alphaTweenDurations.Length > 2 ? alphaTweenDurations[2] : 1;
            mFloodTweenAlpha.style = UITweener.Style.PingPong;
        }
        else if (playerAttr.healPoint <= 0f && null != floodTexture)
        {
            floodTexture.gameObject.SetActive(false);
        }
    }

    private void HideFloodTexture()
    {
        if (null != floodTexture)
        {
            floodTexture.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes the PVP kill and death display if the PVP panel was created.
    /// </summary>
    private void UpdatePVPKillNumber()
    {
        if (m_UIMain_RTBattle != null)
        {
            m_UIMain_RTBattle.UpdateKillDead();
        }
    }

    private void UpdatePartKilledInfo(HitPart part)
    {
        // Newbie tutorial stages keyed on total kills. After the first kill, the gun info, reload
        // and hide buttons are hidden and the pause hint is scheduled. After the second, the hide
        // button returns with its highlight and a mercenary line. Any other count only hides the
        // highlight.
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Newbie))
        {
            int numKill = GameManager.Instance.GetKilledSoldierCount();
            if (numKill == 1)
            {
                PlayerController.Instance.OnUserBattleAction(EUserBattleAction.Shoot_End);
                m_UIMain_GunInfo.gameObject.SetActive(numKill == 1 ? false : true);
                reloadBtn.SetActive(false);
                hideBtn.SetActive(numKill == 2 ? true : false);
                if (numKill == 1 && firstPauseGame)
                {
                    m_UITeach_Click.HideClick();
                    StartCoroutine(WaitTime_Sec(0.7f));
                }
            }
            else if (numKill == 2)
            {
                PlayerController.Instance.OnUserBattleAction(EUserBattleAction.Shoot_End);
                m_UIMain_GunInfo.gameObject.SetActive(numKill == 2 ? false : true);
                reloadBtn.SetActive(false);
                hideBtn.SetActive(numKill == 2 ? true : false);
                if (numKill == 2)
                {
                    m_UITeach_Click.ShowClick(hideBtn.transform, E_Teach_Click.Hiden);
                    // The mercenary line is shown once. An existing talk under the root is rebound
                    // and replayed; otherwise a new one is loaded.
                    if (firstHide)
                    {
                        if (m_MercenaryTalkRoot.transform.childCount != 0)
                        {
                            UIMercenaryTalk m_MercenaryTalk1 = m_MercenaryTalkRoot.GetComponentInChildren<UIMercenaryTalk>();
                            if (m_MercenaryTalk1 != null)
                            {
                                UIHelper.SetLabelText(m_MercenaryTalk1.m_MercenaryLable, LanguageParser.TranslateLanguageID("Novice_Teach_03"));
                                Animator m_Anim1 = m_MercenaryTalk1.GetComponent<Animator>();
                                m_Anim1.Rebind();
                                m_Anim1.enabled = true;
                                firstHide = false;
                            }
                        }
                        else
                        {
                            UIMercenaryTalk m_MercenaryTalk = ResourcesLoad.LoadUI_RemovePanel<UIMercenaryTalk>();
                            ResourcesLoad.AddToParent<UIMercenaryTalk>(m_MercenaryTalkRoot, m_MercenaryTalk);
                            UIHelper.SetLabelText(m_MercenaryTalk.m_MercenaryLable, LanguageParser.TranslateLanguageID("Novice_Teach_03"));
                            Animator m_Anim = m_MercenaryTalk.GetComponent<Animator>();
                            m_Anim.enabled = true;
                            firstHide = false;
                        }
                    }
                }
            }
            else
            {
                m_UITeach_Click.HideClick();
            }
        }

        //击杀统计
        bool invalidKill = false;

        // A kill less than 0.01 s after the previous one, while the combo display is active, still
        // counts toward the combo but plays no sound.
        if (comboNumState != 0 && comboNumTime < 0.01)
        {
            invalidKill = true;
        }

        // Phase 3 is kept so Update restarts the display; any other phase goes to 1.
        if (comboNumState == 0 || comboNumState == 1 || comboNumState == 2)
        {
            comboNumState = 1;
        }
        comboNumTime = 0;
        comboCount += 1;

        if (audioheadshotIndex == -1)
        {
            // UnityEngine.Random.Range with ints excludes its upper bound, so the start index is
            // below Length - 1. The first clip played is the one after it.
            audioheadshotIndex = UnityEngine.Random.Range(0, audioheadshot.Length - 1);
        }

        if (audiocomboIndex == -1)
        {
            audiocomboIndex = UnityEngine.Random.Range(0, audiocombo.Length - 1);
        }

        if (part == HitPart.Head)
        {
            // A headshot while idle starts the sequence at phase 1 from time 0. A headshot during
            // a sequence requests phase 7 with the time preset to headshotTime1.
            if (headshotState == 0)
            {
                headshotState = 1;
                m_headshotRoot.SetActive(true);
                headshotCount += 1;
                headshotTime = 0;
            }
            else
            {
                headshotState = 7;
                headshotCount += 1;
                headshotTime = headshotTime1;
            }

            if (!invalidKill)
            {
                // The index advances before the clip plays. With three clips and a start index of
                // 1, the clips play in the order 2, 0, 1, 2.
                audioheadshotIndex = (audioheadshotIndex + 1) % audioheadshot.Length;

                NGUITools.PlaySound(audioheadshot[audioheadshotIndex]);
            }
        }
        else
        {
            if (!invalidKill)
            {
                audiocomboIndex = (audiocomboIndex + 1) % audiocombo.Length;
                NGUITools.PlaySound(audiocombo[audiocomboIndex]);
            }
        }
    }

    //手雷状态改变
    private void OnGrenadeStatusChange(bool is_grenade)
    {
        UIHelper.SetVisible(m_squatSightSprite, true);
        // true puts the HUD into grenade mode: the action controls are hidden but the crosshair
        // stays, and the fire button is renamed grenade so OnClickBtn throws instead of shooting.
        UIHelper.SetVisible(hideBtn, !is_grenade);
        UIHelper.SetVisible(castSkillsParent, !is_grenade);
        UIHelper.SetVisible(reloadBtn, !is_grenade);
        UIHelper.SetVisible<UIButton>(shieldOnOffBtn, !is_grenade);
        UIHelper.SetVisible(m_UIMain_GunInfo.gameObject, !is_grenade);
        if (!is_grenade)
        {
            //还原
            fireBtn.transform.GetChild(0).gameObject.GetComponent<UISprite>().spriteName = "fire_btn";
            fireBtn.name = "FireBtn";
            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_UseGrenade) && m_UITeach_Click != null)
            {
                m_UITeach_Click.HideClick();
            }
        }
        else
        {
            //变换
            fireBtn.transform.GetChild(0).gameObject.GetComponent<UISprite>().spriteName = "Grenades";
            fireBtn.name = "grenade";
            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_UseGrenade))
            {
                if (m_UITeach_Click == null)
                {
                    m_UITeach_Click = ResourcesLoad.LoadUI<UITeach_Click>("UITeach/UITeach_Click");
                }
                m_UITeach_Click.ShowClick(fireBtn.transform, E_Teach_Click.Grenade);
            }
        }
    }

    private void RefreshMainPlayerBlood()
    {
        if (mainPlayerBloodSprite == null)
        {
            return;
        }

        PlayerController pc = PlayerController.Instance;

        float percent = 0f;
        if (pc.IsAlive)
        {
            // Health ratio for the bar. 250 of 1000 gives 0.25, which also starts the heartbeat. A
            // dead player gets 0, and the heartbeat stops.
            percent = (float)pc.characterAttribute.healPoint / pc.characterAttribute.maxHealPoint;

            AudioSource audio = m_UIMain.GetComponent<AudioSource>();
            if (m_BefBloodPer == false)
            {
                if (percent <= 0.3f)
                {
                    m_BefBloodPer = true;
                    audio.Play();
                }
            }
            else if (percent > 0.3f)
            {
                audio.Stop();
                m_BefBloodPer = false;
            }
            // In NormalBattle, once Tutorial_1105_BuyMedical is finished and while
            // Tutorial_2101_UseMedical is not, health at or below 60% asks the skill manager for
            // help with the current ratio.
            if (GameMode.CurGameMode == eGameMode.NormalBattle && PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_1105_BuyMedical) == true
                 && PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_2101_UseMedical) == false)
            {
                if (percent <= 0.6f)
                {
                    PlayerController.Instance.skillManager.NeedHelp(percent);
                }
            }
        }
        else
        {
            AudioSource audio = m_UIMain.GetComponent<AudioSource>();
            audio.Stop();
        }

        mainPlayerBloodSprite.fillAmount = percent;
    }

    /// <summary>
    /// 更新pathpoint显示
    /// </summary>
    public void UpdatePathPointBtnVisible()
    {
        // Each dodge button is shown only when the path finder reports a non-zero point on its
        // side.
        UIHelper.SetVisible<UIButton>(pathPointBtns[0], PlayerController.Instance.pathFinder.GetLeftPathPoint() != 0);
        UIHelper.SetVisible<UIButton>(pathPointBtns[1], PlayerController.Instance.pathFinder.GetRightPathPoint() != 0);
    }

    /// <summary>
    /// Newbie pause hint. After waitTime seconds the player squats, and 0.3 seconds later the game
    /// pauses and a talk appears. Closing the talk points the highlight at the pause button, adds
    /// an empty child under its sprite, and resumes the game.
    /// </summary>
    private IEnumerator WaitTime_Sec(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        UITeach_Talk.CALLBACK_OUTER callback = delegate()
        {
            m_UITeach_Click.ShowClick(m_PauseBtn.transform, E_Teach_Click.PauseGame);
            GameObject emptyChild = new GameObject();
            UISprite target = m_PauseBtn.GetComponentInChildren<UISprite>();
            emptyChild.transform.parent = target.transform;
            GameManager.ResumeGame();
            return true;
        };
        PlayerController.Instance.characterAnimation.Squat(true);
        if (m_UITeach_Click != null)
        {
            m_UITeach_Click.HideClick();
        }
        yield return new WaitForSeconds(0.3f);
        GameManager.PauseGame();
        UITeach_Talk m_UITeach_Talk1 = ResourcesLoad.LoadUI<UITeach_Talk>("UITeach/UITeach_Talk");
        m_UITeach_Talk1.ShowTalk(E_Teach_Talk.Smooh, callback);
        m_UITeach_Talk1.transform.SetParent(anchorNonbattleCenter, false);
    }

    //在外部直接调用刷新紫色血条 支持多次调用
    public void RefreshBloodStripe()
    {
        // Safe to call repeatedly; each call recomputes the bar from current health.
        RefreshMainPlayerBlood();
    }

    #region 防止BOSS时屏幕左上角武器UI栏消失后，屏幕中心警告图标的出现。

    //显示UIMain_Warning
    private void ShowBossWarning(float DestroyTime)
    {
        // Forwards to the warning panel, which exists only in NormalBattle and until EndWarning
        // destroys it.
        if (m_UIMain_Warning != null)
        {
            m_UIMain_Warning.ShowBoosWarning(DestroyTime);
        }
    }
    //显示UIMain_Warning
    private void ShowMonsterWarning(string monster_sprite_name)
    {
        // Also hides the skill panel until EndWarning shows it again.
        if (m_UIMain_Warning != null)
        {
            m_UIMain_Warning.ShowMonsterWarning(monster_sprite_name);
        }
        UIHelper.SetVisible(castSkillsParent, false);
    }
    //隐藏UIMain_Warning
    private void EndWarning()
    {
        // Ends and destroys the warning panel, so later warnings in this battle do nothing. The
        // skill panel is shown again in every case.
        if (m_UIMain_Warning != null)
        {
            m_UIMain_Warning.EndWarning();
            GameObject.Destroy(m_UIMain_Warning.gameObject);
            m_UIMain_Warning = null;
        }
        UIHelper.SetVisible(castSkillsParent, true);
    }
    #endregion

    //换弹停止
    private void StopReload()
    {
    }

    /// <summary>
    /// Second step of the shield tutorial, bound to the blocking collider. It moves the health bars
    /// back down, lifts the shield button to depths 56 and 57, points the highlight at it, and
    /// replaces the previous mercenary talk with the next line.
    /// </summary>
    private void OnShieldTeachClick(GameObject go)
    {
        mainPlayerBloodSprite.depth = 12;
        mainPlayerBloodSpriteBkg.depth = 11;
        shieldEnergySprite.depth = 15;
        m_UITeach_Click.ShowClick(shieldBtnBgSprite.gameObject.transform, E_Teach_Click.Shield_2);
        shieldBtnBgSprite.depth = 56;
        shieldOnOffBtn.GetComponent<UITexture>().depth = 57;

        if (m_MercenaryTalkObj != null)
        {
            GameObject.Destroy(m_MercenaryTalkObj);
            m_MercenaryTalkObj = null;
        }
        m_MercenaryTalk = ResourcesLoad.LoadUI_RemovePanel<UIMercenaryTalk>();
        ResourcesLoad.AddToParent<UIMercenaryTalk>(m_MercenaryTalkRoot, m_MercenaryTalk);
        m_MercenaryTalkObj = m_MercenaryTalk.gameObject;
        UIHelper.SetLabelText(m_MercenaryTalk.m_MercenaryLable, LanguageParser.TranslateLanguageID("guild060"));
        Animator m_Anim = m_MercenaryTalk.GetComponent<Animator>();
        m_Anim.enabled = true;
    }

    /// <summary>
    /// Starts the active tutorial after delay_time seconds, or after one frame when the delay is 0
    /// or less. Newbie binds the continue label and starts its countdown. Weapon change finishes at
    /// once when both equipped weapons have a non-zero subtype, and highlights the gun panel when
    /// only the main one does. Shield opens its talk over the blocking collider.
    /// </summary>
    private IEnumerator delay_show_tutorial(float delay_time)
    {
        if(delay_time <= 0)
        {
            yield return null;
        }
        else
        {
            yield return new WaitForSeconds(delay_time);
        }

        if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Newbie))
        {
            UIEventListener.Get(m_ContinueLabel.gameObject).onClick = OnClickContinueBtn;
            StartCoroutine(WaitTime(3));
        }
        else if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1104_ChangeWeapon))
        {
            WeaponData main_weapon = null;
            WeaponData sec_weapon = null;
            PlayerInfo.GetWeaponData(PlayerInfo.EquipedMainWeapon, out main_weapon);
            PlayerInfo.GetWeaponData(PlayerInfo.EquipedSecondaryWeapon, out sec_weapon);
            if (main_weapon.subtype != 0)//第一把枪没有穿
            {
                if (sec_weapon.subtype != 0)
                {
                    PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_1104_ChangeWeapon);
                    yield break;
                }

                if (m_UITeach_Click == null)
                {
                    m_UITeach_Click = ResourcesLoad.LoadUI<UITeach_Click>("UITeach/UITeach_Click");
                }
                m_UITeach_Click.ShowClick(m_UIMain_GunInfo.gameObject.transform, E_Teach_Click.ChangeGun);

                UIMercenaryTalk m_MercenaryTalk = ResourcesLoad.LoadUI_RemovePanel<UIMercenaryTalk>();
                ResourcesLoad.AddToParent<UIMercenaryTalk>(m_MercenaryTalkRoot, m_MercenaryTalk);
                UIHelper.SetLabelText(m_MercenaryTalk.m_MercenaryLable, LanguageParser.TranslateLanguageID("guild066"));
                Animator m_Anim = m_MercenaryTalk.GetComponent<Animator>();
                m_Anim.enabled = true;
            }
        }
        else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2103_Shield))
        {
            // When the shield talk closes, the click prompt and collider handler are enabled, the
            // health and energy bars are raised above the collider, and the game pauses at frame
            // end.
            UITeach_Talk.CALLBACK_OUTER finishCb = delegate()
            {
                UIHelper.SetVisible(m_BkgClickLabel, true);
                UIEventListener.Get(m_BigCollider).onClick = OnShieldTeachClick;
                mainPlayerBloodSprite.depth = 57;
                mainPlayerBloodSpriteBkg.depth = 56;
                shieldEnergySprite.depth = 58;

                if (m_UITeach_Click == null)
                {
                    m_UITeach_Click = ResourcesLoad.LoadUI<UITeach_Click>("UITeach/UITeach_Click");
                }
                m_UITeach_Click.ShowClick(shieldEnergySprite.gameObject.transform, E_Teach_Click.Shield_1);

                m_MercenaryTalk = ResourcesLoad.LoadUI_RemovePanel<UIMercenaryTalk>();
                m_MercenaryTalkObj = m_MercenaryTalk.gameObject;
                ResourcesLoad.AddToParent<UIMercenaryTalk>(m_MercenaryTalkRoot, m_MercenaryTalk);
                UIHelper.SetLabelText(m_MercenaryTalk.m_MercenaryLable, LanguageParser.TranslateLanguageID("guild059"));
                Animator m_Anim = m_MercenaryTalk.GetComponent<Animator>();
                m_Anim.enabled = true;
                GameManager.PaseGame_AtFrameEnd();
                return true;
            };
            UITeach_Talk m_UITeach_Talk1 = ResourcesLoad.LoadUI<UITeach_Talk>("UITeach/UITeach_Talk");
            m_UITeach_Talk1.ShowTalk(E_Teach_Talk.Shield, finishCb);
            UIHelper.SetVisible(m_BigCollider, true);

            m_UITeach_Talk1.transform.SetParent(anchorNonbattleCenter, false);
        }
    }

    /// <summary>
    /// Newbie continue press. It stops the countdown, hides the control panel, and opens the
    /// aim-attack talk. Closing that talk resumes the game and adds the aim hint and a mercenary
    /// line.
    /// </summary>
    private void OnClickContinueBtn(GameObject go)
    {
        m_RealTime = false;

        UIHelper.SetVisible(m_ControlRoot, false);
        UITeach_Talk.CALLBACK_OUTER finishCb = delegate()
        {
            GameManager.ResumeGame();

            m_UITeach_Aim_Attack = ResourcesLoad.LoadUI(ResourcesLoad.rootPath + "UITeach/UITeach_Aim_Attack");
            m_UITeach_Aim_Attack.transform.SetParent(anchorNonbattleCenter, false);

            UIMercenaryTalk m_MercenaryTalk = ResourcesLoad.LoadUI_RemovePanel<UIMercenaryTalk>();
            ResourcesLoad.AddToParent<UIMercenaryTalk>(m_MercenaryTalkRoot, m_MercenaryTalk);
            UIHelper.SetLabelText(m_MercenaryTalk.m_MercenaryLable, LanguageParser.TranslateLanguageID("Novice_Teach_01"));
            Animator m_Anim = m_MercenaryTalk.GetComponent<Animator>();
            m_Anim.enabled = true;
            if (!UIRoot.is_16_9)
            {
                m_UITeach_Aim_Attack.transform.localPosition = new Vector3(-315f, -115f, 0);
            }
            return true;
        };
        UITeach_Talk talk = ResourcesLoad.LoadUI<UITeach_Talk>("UITeach/UITeach_Talk");
        talk.ShowTalk(E_Teach_Talk.Aim_AttackBegin, finishCb);
        talk.transform.SetParent(anchorNonbattleCenter, false);
    }

    /// <summary>
    /// Returns after one frame without waiting waitTime. It shows the control panel, disables the
    /// continue label's click and tween, sets m_EndTime three real seconds ahead and pauses the
    /// game; LateUpdate then counts down.
    /// </summary>
    private IEnumerator WaitTime(float waitTime)
    {
        if (!UIRoot.is_16_9)
        {
            m_ControlTexture.transform.localScale = new Vector3(1, 1, 1);
        }
        UIHelper.SetVisible(m_ControlRoot, true);
        UIHelper.SetVisible<UILabel>(m_ContinueLabel, true);
        m_ContinueLabel.GetComponent<BoxCollider>().enabled = false;
        m_ContinueLabel.GetComponent<TweenAlpha>().enabled = false;
        m_EndTime = (float)Time.realtimeSinceStartup + 3f;
        m_RealTime = true;
        GameManager.PauseGame();
        yield return null;
    }
    /// <summary>
    /// Picks how the tutorial starts. Newbie hides the gun info and action buttons and starts on
    /// the next frame, weapon change waits 2 seconds, and shield waits 1.5. Does nothing when no
    /// tutorial is active.
    /// </summary>
    private void InitTutorialUI()
    {
        if (PlayerInfo_Tutorial.NoTutorialTypeActiving())
        {
            return;
        }

        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Newbie))
        {
            UIHelper.SetVisible(m_UIMain_GunInfo.gameObject, false);
            UIHelper.SetVisible(hideBtn, false);
            UIHelper.SetVisible(fireBtn, false);
            UIHelper.SetVisible(reloadBtn, false);
            StartCoroutine(delay_show_tutorial(-1));
        }
        else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1104_ChangeWeapon))
        {
            StartCoroutine(delay_show_tutorial(2));
        }
        else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2103_Shield))
        {
            StartCoroutine(delay_show_tutorial(1.5f));
        }
    }
    #region 游戏结束调用

    /// <summary>
    /// 护送任务 复活倒计时
    /// </summary>
    public void UpdateRescueTime(float fLeftTime)
    {
        // Escort revive countdown. The first call creates the countdown from fLeftTime with
        // is_control_game_over false, and every call then overwrites the remaining time.
        if (!battleTimeCountDown.isInit)
        {
            TimeShowConfig config = new TimeShowConfig();
            config.total_time = fLeftTime;
            config.is_control_game_over = false;
            config.is_fb_mission_care_time = false;
            AddCountDown(config);
        }
        battleTimeCountDown.remainTime = fLeftTime;
    }

    public void HideBattleUI()
    {
        UIHelper.SetVisible(battleUI, false);
    }

    /// <summary>
    /// 胜利
    /// </summary>
    public void OnVictory()
    {
        // Hides the battle controls and stops the shooting animation in every mode. The victory
        // panel and m_IsVictory apply only to a normal battle outside the newbie tutorial.
        HideBattleUI();
		PlayerController.Instance.characterAnimation.ShootEnd();	//角色显示 停止射击状态

        if ((GameMode.CurGameMode.Equals(eGameMode.NormalBattle)) && !PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Newbie))
        {
            m_IsVictory = true;
            GameObject obj = ResourcesLoad.LoadUI(ResourcesLoad.rootPath + "UIMain/UIMain_Victory");
            obj.transform.SetParent(anchorNonbattleCenter, false);
            GameManager.DoAtFrameEnd(delegate()
            {
                UIHelper.SetVisible(obj, true);
            });
        }
    }

    /// <summary>
    /// Adds the PVP win or defeat panel to the non-battle center anchor.
    /// </summary>
    public void showPVPResultEffect(bool is_win)
    {
        if (is_win)
        {
            GameObject g = ResourcesLoad.LoadUI(ResourcesLoad.rootPath + "UIMain/UIMain_PVP_Win");
            g.transform.SetParent(anchorNonbattleCenter, false);
        }
        else
        {
            GameObject g = ResourcesLoad.LoadUI(ResourcesLoad.rootPath + "UIMain/UIMain_PVP_Defeat");
            g.transform.SetParent(anchorNonbattleCenter, false);
        }
    }


    /// <summary>
    /// 玩家死亡
    /// </summary>
    public void OnDie()
    {
        // Hides the controls and the flood overlay, then shows the death panel only if the player
        // controller reports dead.
        HideBattleUI();
        HideFloodTexture();  // 游戏结束的时候隐藏掉底图
		if(PlayerController.Instance.IsDead)
		{
        	ShowDead();
		}
    }

    /// <summary>
    /// The death panel appears only in NormalBattle and becomes visible at the end of the frame.
    /// </summary>
    public void ShowDead()
    {
        if (GameMode.CurGameMode.Equals(eGameMode.NormalBattle))
        {
            GameObject obj = ResourcesLoad.LoadUI(ResourcesLoad.rootPath + "UIMain/UIMain_YouDead");
            obj.transform.SetParent(anchorNonbattleCenter, false);
            GameManager.DoAtFrameEnd(delegate()
            {
                UIHelper.SetVisible(obj, true);
            });
        }
    }

    /// <summary>
    /// 复活
    /// </summary>
    public void OnRevive()
    {
        // Restores the battle controls and the squat crosshair after a revive.
        UIHelper.SetVisible(battleUI, true);
        ShowSquatAimCenter();
    }



    /// <summary>
    /// Hides the controls. In the newbie tutorial, the closing talk appears 1.5 seconds later and
    /// the tutorial is marked finished.
    /// </summary>
    public void OnPassLevel()
    {
        HideBattleUI();
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Newbie))
            StartCoroutine(OnFirstPassLevel(1.5f));
    }
    private IEnumerator OnFirstPassLevel(float m_Time)
    {
        yield return new WaitForSeconds(m_Time);
        UITeach_Talk m_UITeach_Talk1 = ResourcesLoad.LoadUI<UITeach_Talk>("UITeach/UITeach_Talk");
        m_UITeach_Talk1.ShowTalk(E_Teach_Talk.Aim_AttackEnd, null);
        m_UITeach_Talk1.transform.SetParent(anchorNonbattleCenter, false);
        PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_Newbie);
    }

    public void OnStartLevel()
    {
        // PVP start: shows the controls, leaves the sync state, reports ready, and starts a
        // 300-second countdown with is_control_game_over false.
        if (GameMode.IsPVP)
        {
            UIHelper.SetVisible(battleUI, true);
            PlayerController.Instance.LeaveSyncEnterGameMode();
            RTData.Instance.OnReadyGo();

            TimeShowConfig config = new TimeShowConfig();
            config.total_time = 300f;
            config.is_control_game_over = false;
            config.is_fb_mission_care_time = false;
            AddCountDown(config);
        }
    }
    #endregion
    #region New UI
    /// <summary>
    /// 显示/隐藏 战斗界面或主界面的多余UI节点
    /// 展示时，显示武器箱，隐藏技能UI和救护箱
    /// </summary>
    /// <param name="isBattle"></param>
    public void ShowTeamWarBattleUI(bool isBattle)
    {
        // Sets every listed node active or inactive together.
        for (int i = 0; i < m_showHideNode_gameobject.Length; i++)
        {
            m_showHideNode_gameobject[i].SetActive(isBattle);
        }
    }
    #endregion
    public void ShowReloadButton()
    {
        UIHelper.SetVisible(reloadBtn, true);
        UIHelper.SetVisible(m_UIMain_GunInfo.gameObject, true);
        // Shows reload and gun info but keeps the gun panel's change-weapon button hidden.
        UIHelper.SetVisible(m_UIMain_GunInfo.m_ChangeGunBtn, false);
    }
    /// <summary>
    /// boss对话
    /// </summary>
    public void ShowBossTalk()
    {
        // Opening boss line. It pauses the game, darkens the portrait, disables the advance button
        // until the typewriter finishes, and types NPC_Talk01 at 15 characters per second. A
        // TypewriterEffect is added for each line.
        m_BossTexture.color = Color.black;
        GameManager.PauseGame();
        BoxCollider m_BossTalkBtnCollider = m_BossTalkBtn.GetComponent<BoxCollider>();
        m_BossTalkBtnCollider.enabled = false;
        UIHelper.SetVisible(m_BossTalk, true);
        m_BossName.text = LanguageParser.TranslateLanguageID("99990204");
        m_BossTalkMessage.text = LanguageParser.TranslateLanguageID("NPC_Talk01");
        if (m_BossTalkAudio[0] != null)
            SoundManager.PlaySFX(transform.gameObject, m_BossTalkAudio[0]);

        TypewriterEffect typewriterEffect = null;
        m_BossTalkMessage.gameObject.AddComponent<TypewriterEffect>();
        typewriterEffect = m_BossTalkMessage.GetComponent<TypewriterEffect>();
        typewriterEffect.OnWriterFinished = new TypewriterEffect.CallBack(OnWriterFinished);
        typewriterEffect.charsPerSecond = 15;
        typewriterEffect.enabled = true;
        // Sets step 01. A click now only resumes the game, and ShowBossTalk02 shows the next line.
        m_BossTalk01 = true;
    }
    /// <summary>
    /// boss对话02
    /// </summary>
    public void ShowBossTalk02()
    {
        // Second line: the portrait returns to white, the current voice stops, and NPC_Talk02 is
        // typed. The step moves to 02, so the next click types NPC_Talk03.
        GameManager.PauseGame();
        m_BossTexture.color = Color.white;
        BoxCollider m_BossTalkBtnCollider = m_BossTalkBtn.GetComponent<BoxCollider>();
        m_BossTalkBtnCollider.enabled = false;
        UIHelper.SetVisible(m_BossTalkClick, false);
        m_BossTalkMessage.text = LanguageParser.TranslateLanguageID("NPC_Talk02");
        SoundManager.StopSFXObject(transform.gameObject);
        if (m_BossTalkAudio[1] != null)
            SoundManager.PlaySFX(transform.gameObject, m_BossTalkAudio[1]);

        TypewriterEffect typewriterEffect = null;
        m_BossTalkMessage.gameObject.AddComponent<TypewriterEffect>();
        typewriterEffect = m_BossTalkMessage.GetComponent<TypewriterEffect>();
        typewriterEffect.OnWriterFinished = new TypewriterEffect.CallBack(OnWriterFinished);
        typewriterEffect.charsPerSecond = 15;
        typewriterEffect.enabled = true;
        m_BossTalk01 = false;
        m_BossTalk02 = true;
    }
    /// <summary>
    /// boss结束对话
    /// </summary>
    public void ShowBossEndTalk()
    {
        // Closing-talk opener: shows the panel and types NPC_Talk04 with voice clip 3, setting
        // step End01.
        GameManager.PauseGame();
        BoxCollider m_BossTalkBtnCollider = m_BossTalkBtn.GetComponent<BoxCollider>();
        m_BossTalkBtnCollider.enabled = false;
        UIHelper.SetVisible(m_BossTalk, true);
        m_BossName.text = LanguageParser.TranslateLanguageID("99990204");
        m_BossTalkMessage.text = LanguageParser.TranslateLanguageID("NPC_Talk04");
        if (m_BossTalkAudio[3] != null)
            SoundManager.PlaySFX(transform.gameObject, m_BossTalkAudio[3]);

        TypewriterEffect typewriterEffect = null;
        m_BossTalkMessage.gameObject.AddComponent<TypewriterEffect>();
        typewriterEffect = m_BossTalkMessage.GetComponent<TypewriterEffect>();
        typewriterEffect.OnWriterFinished = new TypewriterEffect.CallBack(OnWriterFinished);
        typewriterEffect.charsPerSecond = 15;
        typewriterEffect.enabled = true;
        m_BossEndTalk01 = true;
    }
    /// <summary>
    /// Typewriter finished: shows the click prompt, enables the advance button and binds
    /// OnClickBossTalk.
    /// </summary>
    private void OnWriterFinished(GameObject obj)
    {
        UIHelper.SetVisible(m_BossTalkClick, true);
        BoxCollider m_BossTalkBtnCollider = m_BossTalkBtn.GetComponent<BoxCollider>();
        m_BossTalkBtnCollider.enabled = true;
        UIEventListener.Get(m_BossTalkBtn).onClick = OnClickBossTalk;
    }
    public void OnClickBossTalk(GameObject go)
    {
        // Third-line steps close the dialog by clearing their flag set, resuming the game and
        // hiding the panel; after the closing talk m_IsAICon is also set. With the flags cleared,
        // the chain below does nothing on this click.
        if (m_BossTalk03 || m_BossEndTalk03)
        {
            if (m_BossEndTalk03)
            {
                m_BossEndTalk01 = false;
                m_BossEndTalk02 = false;
                m_BossEndTalk03 = false;
                m_IsAICon = true;
            }
            else
            {
                m_BossTalk01 = false;
                m_BossTalk02 = false;
                m_BossTalk03 = false;
            }
            GameManager.ResumeGame();
            UIHelper.SetVisible(m_BossTalk, false);
        }
        // After the first line a click only resumes the game; the panel stays open.
        if (m_BossTalk01)
        {
            GameManager.ResumeGame();
        }
        else if (m_BossTalk02)
        {
            // From step 02, End01 or End02, a click types the next line with its clip and moves
            // the step forward.
            BoxCollider m_BossTalkBtnCollider = m_BossTalkBtn.GetComponent<BoxCollider>();
            m_BossTalkBtnCollider.enabled = false;
            UIHelper.SetVisible(m_BossTalkClick, false);
            m_BossTalkMessage.text = LanguageParser.TranslateLanguageID("NPC_Talk03");
            SoundManager.StopSFXObject(transform.gameObject);
            if (m_BossTalkAudio[2] != null)
                SoundManager.PlaySFX(transform.gameObject, m_BossTalkAudio[2]);

            TypewriterEffect typewriterEffect = null;
            m_BossTalkMessage.gameObject.AddComponent<TypewriterEffect>();
            typewriterEffect = m_BossTalkMessage.GetComponent<TypewriterEffect>();
            typewriterEffect.OnWriterFinished = new TypewriterEffect.CallBack(OnWriterFinished);
            typewriterEffect.charsPerSecond = 15;
            typewriterEffect.enabled = true;
            m_BossTalk02 = false;
            m_BossTalk03 = true;
        }
        else if (m_BossEndTalk01)
        {
            BoxCollider m_BossTalkBtnCollider = m_BossTalkBtn.GetComponent<BoxCollider>();
            m_BossTalkBtnCollider.enabled = false;
            UIHelper.SetVisible(m_BossTalkClick, false);
            m_BossTalkMessage.text = LanguageParser.TranslateLanguageID("NPC_Talk05");
            SoundManager.StopSFXObject(transform.gameObject);
            if (m_BossTalkAudio[4] != null)
                SoundManager.PlaySFX(transform.gameObject, m_BossTalkAudio[4]);

            TypewriterEffect typewriterEffect = null;
            m_BossTalkMessage.gameObject.AddComponent<TypewriterEffect>();
            typewriterEffect = m_BossTalkMessage.GetComponent<TypewriterEffect>();
            typewriterEffect.OnWriterFinished = new TypewriterEffect.CallBack(OnWriterFinished);
            typewriterEffect.charsPerSecond = 15;
            typewriterEffect.enabled = true;
            m_BossEndTalk01 = false;
            m_BossEndTalk02 = true;
        }
        else if (m_BossEndTalk02)
        {
            BoxCollider m_BossTalkBtnCollider = m_BossTalkBtn.GetComponent<BoxCollider>();
            m_BossTalkBtnCollider.enabled = false;
            UIHelper.SetVisible(m_BossTalkClick, false);
            m_BossTalkMessage.text = LanguageParser.TranslateLanguageID("NPC_Talk06");
            SoundManager.StopSFXObject(transform.gameObject);
            if (m_BossTalkAudio[5] != null)
                SoundManager.PlaySFX(transform.gameObject, m_BossTalkAudio[5]);

            TypewriterEffect typewriterEffect = null;
            m_BossTalkMessage.gameObject.AddComponent<TypewriterEffect>();
            typewriterEffect = m_BossTalkMessage.GetComponent<TypewriterEffect>();
            typewriterEffect.OnWriterFinished = new TypewriterEffect.CallBack(OnWriterFinished);
            typewriterEffect.charsPerSecond = 15;
            typewriterEffect.enabled = true;
            m_BossEndTalk02 = false;
            m_BossEndTalk03 = true;
        }
    }
    #endregion
}
