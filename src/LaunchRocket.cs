/*
 * Drives a two-phase rocket throw skill for the player. ApplySkillInfo builds a launcher under the
 * player's weapon dummy and hides it. CastSkill(1) starts aiming, and from then on Update casts a
 * ray from the screen centre each frame to refresh tossLocation and throwAngle. CastSkill(2) shows
 * the launcher, fires through RocketLauncher.Launch 0.72 s later with the aim captured at that
 * moment, and FinishLaunch ends aiming and hides the launcher again. InterruptSkill cancels aiming
 * before a launch, and the flags toss and throwPhase are the state that Update, CastSkill and
 * InterruptSkill share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaunchRocket : SkillComponent
{
    private GameObject rocketLauncherPrefab;

    private PlayerController playerController;

    private RocketLauncher rocketLauncher;

    /// <summary>
    /// Launch elevation in degrees; while aiming, Update overwrites it every frame and clamps it to
    /// the range 5 to 70.
    /// </summary>
    private float throwAngle = 30f;

    private GameObject tossMarkPrefab;
    private GameObject tossMark;
    private GameObject targetObj;

    /// <summary>
    /// True while the player is aiming; Update only recomputes the target while this is set.
    /// </summary>
    private bool toss;
    /// <summary>
    /// Set to 1 while aiming, when Update also runs DrawThrowParabola, to 2 once the throw is
    /// fired, and back to 0 by InterruptSkill.
    /// </summary>
    private int throwPhase;

    private Vector3 tossLocation;

    #region 抛物线弹道规划
    private GameObject instParabolaProbe;                                                                               //抛物线探针
    private GameObject prefabParabolaDot;                                                                               //弹道点预设
    private string prefabProbePath = "Prefabs/Skills/LaunchRocket/ParabolaProbe";                                       //抛物线探针路径
    private string prefabDotPath = "Prefabs/Skills/LaunchRocket/ParabolaDot";                                           //弹道点路径
    private List<GameObject> parabolaDotList = new List<GameObject>();                                                  //弹道点集合
    #endregion

    private void Awake()
    {
        playerController = GetComponent<PlayerController>();
    }

    private void OnDestroy()
    {
    }

    protected override void Start()
    {
        if (TeachController.IsComplete(E_Teach.useGrenades) || TeachController.CurTeach == E_Teach.useGrenades)
        {
            UIHelper.SendMsgToUI("UIMain", "AddSkillIcon", this);
        }

        base.Start();

        tossMarkPrefab = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[(int)GameResConfig.AssetFoldList.SKILLFX], "FX_Hint", "FX_Hint");
        // If the hint asset fails to load, the error is logged and Start returns before
        // tossLocation is reset.
        if (tossMarkPrefab == null)
        {
            SingletonClass<LogDebugManager>.instance.LogListShowError(GameToolsOperator.GameStringOperator.getFormatStringValue("File is None<{0}>", "FX_Hint"));
            return;
        }

        tossLocation = Vector3.zero;
    }

    public override void ApplySkillInfo(SkillLevelInfo skillInfo)
    {
        LaunchRocketInfo data = (LaunchRocketInfo)skillInfo;

        // The start index is one past the last '/', or 0 when the path has no '/', because
        // LastIndexOf then returns -1.
        string path = GameToolsOperator.GameStringOperator.getSubstringValue(data.rocketLauncherPrefabPath, data.rocketLauncherPrefabPath.LastIndexOf("/") + 1);
        rocketLauncherPrefab = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[(int)GameResConfig.AssetFoldList.SKILLFX], data.rocketLauncherPrefabPath, path);

        // The prefab is instantiated before its asset entry is unloaded on the next line; the
        // skill keeps only the instance.
        GameObject ins = (GameObject)GameObject.Instantiate(rocketLauncherPrefab);
        SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(data.rocketLauncherPrefabPath, path, null, UnloadStyleMode.ForceFalse);

        rocketLauncher = ins.GetComponent<RocketLauncher>();
        // In PVP the attack is looked up at G_CONST.MAX_HERO_PVE_LEVEL instead of the player's own
        // level.
        EntityAttrData.GetEntityAttr(92, GameMode.IsPVP ? G_CONST.MAX_HERO_PVE_LEVEL : PlayerInfo.level, out rocketLauncher.attack);
        rocketLauncher.range = data.range;
        rocketLauncher.transform.parent = playerController.weaponDummyTPS;
        rocketLauncher.transform.localPosition = Vector3.zero;
        rocketLauncher.transform.localRotation = Quaternion.identity;

        // Stays hidden under the weapon dummy until CastSkill(2) shows it.
        rocketLauncher.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (toss)
        {
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f));
            // Vector3.Angle to world up is 90 for a level view, so the base is the view's
            // elevation plus 35. A level view gives 35, 20 degrees up gives 55, 40 degrees down
            // gives -5, which the check below raises to 5, and 50 degrees up gives 85, which is
            // cut to 70.
            throwAngle = 90 - Vector3.Angle(new Vector3(0, 1, 0), ray.direction) + 35;
            if (throwAngle < 5.0f)
            {
                throwAngle = 5.0f;
            }

            if (throwAngle > 70f)
            {
                throwAngle = 70f;
            }

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // Hits 200 or more units away are treated like misses, and the target becomes the
                // point 50 units along the ray.
                if (hit.distance < 200)
                {
                    // Lifted 0.05 along the player's up axis off the hit surface; targetObj is
                    // only replaced on such near hits.
                    tossLocation = hit.point + playerController.transform.up * 0.05f;
                    targetObj = hit.transform.gameObject;
                }
                else
                {
                    tossLocation = ray.origin + ray.direction * 50;
                }
            }
            else
            {
                tossLocation = ray.origin + ray.direction * 50;
            }

            if (throwPhase == 1)
            {
                DrawThrowParabola();
            }
        }
    }

    public override bool CastSkill(int phase)
    {
        if (phase == 1)
        {
            // A remaining count of zero blocks the cast; the player controller can also refuse the
            // action.
            if (GameManager.Instance.GetSkillLeftUseCount(skillData) == 0)
            {
                return false;
            }
            else
            {
                if (!playerController.OnUserBattleAction(EUserBattleAction.Skill_Grenade))
                {
                    return false;
                }
                else
                {
                    // Enters aiming; Update then tracks the target every frame until phase 2 or
                    // InterruptSkill clears toss.
                    throwPhase = 1;

                    toss = true;
                    SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad("FX_Hint", "FX_Hint", null, UnloadStyleMode.ForceFalse);

                    //重新构建点击状态
                    UIHelper.SendMsgToUI("UIMain", "OnGrenadeStatusChange", true);

                    //Tutorial Status Check To show
                    if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_UseGrenade))
                    {
                        // Hides the tutorial click prompt; InterruptSkill shows it again if aiming
                        // is cancelled.
                        UIHelper.SetVisible(icon.m_TutorialClick.m_TutorialClickRoot, false);
                    }

                    return true;
                }
            }
        }
        else if (phase == 2)
        {
            throwPhase = 2;

            rocketLauncher.gameObject.SetActive(true);

            // The aim is copied into the coroutine now as value-type arguments. The missile spawns
            // 0.72 s later, which is before FinishLaunch hides the launcher at 1 s.
            StartCoroutine(Launch(0.72f, tossLocation, throwAngle));

            GameManager.Instance.AddSkillUsedCount(skillData.skillID);
            RefreshSkillIcon(1);

            // Cleared right after the call, so each assigned handler runs at most once.
            if (FinishCastHandle != null) { FinishCastHandle(); FinishCastHandle = null; }
            // StartCoroutine runs the body up to its first yield at once, so toss turns false and
            // aiming stops in this same frame.
            StartCoroutine(FinishLaunch(1));

            return true;
        }
        else
        {
            return false;
        }
    }

    //绘制抛物线
    void DrawThrowParabola()
    {
        // Uses the level-ground range formula R = v0² sin(2θ) / g to find the launch speed that
        // lands at tossLocation, then gets the flight time as distance / (v0 cos θ). Example: a
        // distance of 10 at θ = 45 gives v0² = 98, v0 ≈ 9.9, v0 cos θ ≈ 7.0 and a time of about
        // 1.43 s. Update clamps θ to 5 to 70 before calling this, so sin(2θ) stays positive and
        // the division is defined.
        float a = 0.0f;
        
        //抛物线终点与起点的距离
        float distance = Vector3.Distance(PlayerController.Instance.rightSocket.position, tossLocation);
        //重力加速度gravity
        float g = 9.8f;
        //v0^2
        float v2 = distance / (Mathf.Sin(2 * throwAngle * Mathf.Deg2Rad) / g);
        //常数：v0cosθ
        float cons1 = Mathf.Sqrt(v2) * Mathf.Cos(throwAngle * Mathf.Deg2Rad);
        //常数：v0sinθ
        float cons2 = Mathf.Sqrt(v2) * Mathf.Sin(throwAngle * Mathf.Deg2Rad);
        //抛物线飞行时间
        float val = distance / cons1;
        
        // Steps a in 0.05 s increments across the flight time; for 1.43 s that takes about 29
        // steps.
        while (a < val)
        {
            a += 0.05f;
        }
    }

    IEnumerator FinishLaunch(float delay)
    {
        toss = false;

        //重新构建点击状态
        UIHelper.SendMsgToUI("UIMain", "OnGrenadeStatusChange", false);

        // The launcher is hidden after 1 s; Launch has already spawned the missile at 0.72 s.
        yield return new WaitForSeconds(delay);

        if (rocketLauncher != null)
        {
            rocketLauncher.gameObject.SetActive(false);
        }

        // Another 1.5 s later, 2.5 s after the throw, the AI system receives a ShotSound event
        // from this object.
        yield return new WaitForSeconds(1.5f);

        AISystem.Instance.OnEvent(new AIEvent(AIEventID.ShotSound, gameObject));
    }

    IEnumerator Launch(float delay, Vector3 target, float throwAngle)
    {
        yield return new WaitForSeconds(delay);

        // Nothing is fired if ApplySkillInfo never built a launcher.
        if (rocketLauncher != null)
        {
            if (GameMode.IsPVP)
            {
                // In PVP the missile carries the player's unique id and RTData is told the target
                // point for the player's camp; outside PVP the id is 1.
                rocketLauncher.Launch(target, PlayerController.Instance.rightSocket.position, throwAngle, RTData.Instance.playerUniqueId);
                RTData.Instance.OnFoundGrenade(RTData.Instance.camp, target);
            }
            else
            {
                rocketLauncher.Launch(target, PlayerController.Instance.rightSocket.position, throwAngle, 1);
            }
        }
    }

    public override void InterruptSkill()
    {
        // Acts only while aiming, and once phase 2 runs toss is already false, so a fired throw is
        // not undone here.
        if (toss)
        {
            throwPhase = 0;

            toss = false;

            if (rocketLauncher != null)
            {
                rocketLauncher.gameObject.SetActive(false);
            }

            UIHelper.SendMsgToUI("UIMain", "OnGrenadeStatusChange", false);

            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_UseGrenade))
            {
                UIHelper.SetVisible(icon.m_TutorialClick.m_TutorialClickRoot, true);
            }
        }
    }

    public override void Grenade()
    {
        // During the grenade tutorial, a hidden click prompt is shown again after 1.5 s through
        // WaitTime, and a visible one is left alone.
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_UseGrenade))
        {
            if (!icon.m_TutorialClick.m_TutorialClickRoot.activeSelf)
            {
                StartCoroutine(WaitTime(1.5f));
            }
            else
            {
                return;
            }
        }
    }

    IEnumerator WaitTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        UIHelper.SetVisible(icon.m_TutorialClick.m_TutorialClickRoot, true);
    }
}
