/*
 * PVP matchmaking screen. Start puts the local player in own slot 0 and, after a random 5–8
 * seconds, sends MsgRTBattleStart to the local server. Show reveals the slots for the team size
 * and slides both lists in, while Update counts waiting seconds into a label. OnMatchOver_PVP
 * fills the other slots from RTData, stops the counter, hides cancel and, after 2 seconds, loads
 * the battle level. The static m_UIPVPMatch points at the live screen and is cleared on cancel, on
 * stop or on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LS;

public class UIPVP_Match : UIBase
{
    [HideInInspector]
    public static UIPVP_Match m_UIPVPMatch;
    public GameObject m_OwnListRoot;
    public GameObject m_EnemyListRoot;
    public UILabel m_MWaitingTime;
    public UILabel m_WaitingTime;
    public GameObject m_CancelBtn;

    // PVPMatch
    public List<PVPTeam> m_OwnList = new List<PVPTeam>();
    public List<PVPTeam> m_EnemyList = new List<PVPTeam>();
    private List<PVPTeam> random_own_team = new List<PVPTeam>();
    /// <summary>
    /// Show adds each enemy slot it reveals here.
    /// </summary>
    private List<PVPTeam> random_enemy_team = new List<PVPTeam>();

    // 随机对战数
    [HideInInspector]
    private float m_Time = 0;
    /// <summary>
    /// Seconds accumulated since the waiting label was last updated.
    /// </summary>
    [HideInInspector]
    private float m_SecTime = 0;
    /// <summary>
    /// The number shown by the waiting label; it starts at 0 and rises by 1 per update.
    /// </summary>
    [HideInInspector]
    private int m_TimeWaiting = 0;
    [HideInInspector]
    private int m_Point = 0;
    /// <summary>
    /// Set only in PVP1 mode, from 5 to 10, and shown in the m_MWaitingTime label.
    /// </summary>
    [HideInInspector]
    private int m_RandomSec = 0;

    [HideInInspector]
    private bool m_IsShowFinished = false;

    private int team_member_count;
    private eGameMode game_mode;

    protected override void Awake()
    {
        RegisterEvent();
    }

    void Start()
    {
        m_UIPVPMatch = this;

        UIHelper.SetVisible<UILabel>(m_WaitingTime, false);

        C_RTBattle_Data data = PlayerInfo.GetRTBattleData();
        UIHelper.SetLabelText(m_OwnList[0].m_Name, PlayerInfo.nickname);
        // The level text id is "092000" plus the level as two digits, so level 7 gives "09200007".
        UIHelper.SetLabelText(m_OwnList[0].m_PVPLevel, LanguageParser.TranslateLanguageID(string.Format("092000{0:D2}", data.level)));

        StartCoroutine(delayMatchOver());
    }

    IEnumerator delayMatchOver()
    {
        // Random.Range with floats returns any value from 5 to 8 seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(5.0f, 8.0f));

        MsgRTBattleStart msg = new MsgRTBattleStart();
        LocalServer.Inst.Request(msg);
    }

    public void Show(int team_member_count, eGameMode game_mode)
    {
        this.team_member_count = team_member_count;
        this.game_mode = game_mode;
        // Both lists need at least team_member_count entries; slots beyond that keep their prefab
        // visibility.
        for (int i = 0; i < team_member_count; i++)
        {
            UIHelper.SetVisible(m_OwnList[i].m_MemberRoot, true);
            UIHelper.SetVisible(m_EnemyList[i].m_MemberRoot, true);

            random_enemy_team.Add(m_EnemyList[i]);
        }

        int temVal = 0;

        // Each call adds new TweenPosition components. The own list rises from y -700 and the
        // enemy list drops from y 700, both to y -155 over 0.3 seconds.
        TweenPosition ownListRootTP = m_OwnListRoot.AddComponent<TweenPosition>();
        ownListRootTP.from = new Vector3(-10.0f, -700.0f, 0);
        ownListRootTP.to = new Vector3(-10.0f, -155, 0);
        ownListRootTP.duration = 0.3f;
        ownListRootTP.enabled = true;
        ownListRootTP.Reset();

        TweenPosition enemyListRootTP = m_EnemyListRoot.AddComponent<TweenPosition>();
        enemyListRootTP.from = new Vector3(-10.0f, 700.0f, 0);
        enemyListRootTP.to = new Vector3(-10.0f, -155, 0);
        enemyListRootTP.duration = 0.3f;
        enemyListRootTP.enabled = true;
        enemyListRootTP.Reset();

        // random player show
        temVal = 0;
        if (game_mode == eGameMode.PVP1)
        {
            for (int i = 0; i < temVal; i++)
                random_own_team.Add(m_OwnList[i + 1]);

            System.Random myRandom = new System.Random();
            // The upper bound of Next is exclusive, so the result is 5 to 10.
            m_RandomSec = myRandom.Next(5, 11);
            string str = string.Format(LanguageParser.TranslateLanguageID("id#518"), m_RandomSec.ToString());
            UIHelper.SetLabelText(m_MWaitingTime, str);
        }
    }

    void OnDestroy()
    {
        m_UIPVPMatch = null;
    }

    void Update()
    {
        // The counter resets to 0 after each update, so any time past 1 second is dropped. The
        // label first shows 0 about a second after start, then 1, 2 and so on.
        if (m_SecTime >= 1.0f)
        {
            string str = string.Format(LanguageParser.TranslateLanguageID("id#519"), m_TimeWaiting.ToString());
            if (!m_WaitingTime.gameObject.activeSelf)
            {
                UIHelper.SetVisible<UILabel>(m_WaitingTime, true);
            }
            UIHelper.SetLabelText(m_WaitingTime, str);
            m_TimeWaiting++;
            m_SecTime = 0.0f;
        }
        else
            m_SecTime += Time.deltaTime;
    }

    void FixedUpdate()
    {
        // m_Time grows by the fixed step until it passes 0.05 seconds, then stays.
        if (m_Time > 0.05f)
            return;
        else
            m_Time += Time.deltaTime;
    }

    protected override void RegisterEvent()
    {
        UIEventListener.Get(m_CancelBtn).onClick = OnClickCancelBtn;
    }

    public void OnClickCancelBtn(GameObject go)
    {
        // Deactivated first so the screen vanishes this frame, since Destroy completes only at the
        // end of the frame.
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
        m_UIPVPMatch = null;
    }


    public void OnStopMatchSuccess()
    {
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
        m_UIPVPMatch = null;
    }

    public void OnMatchOver_PVP(string battle_level_name)
    {
        // Disabling stops Update and freezes the waiting label. The WaitTime coroutine started
        // below still runs, because the GameObject stays active.
        this.enabled = false;
        List<RTBattleRole> roles = RTData.Instance.GetData();
        int camp = RTData.Instance.camp;
        // Own slot 0 already holds the local player from Start, so allies start at 1. The local
        // player's own role is skipped by matching the nickname.
        int own_index = 1;
        int enemy_index = 0;
        if (roles != null)
        {
            // Reads at most 8 roles. With camp A and roles [me A, ally A, foe B, foe B], the ally
            // fills own slot 1 and the foes fill enemy slots 0 and 1.
            for (int i = 0; i < 8; i++)
            {
                if (i < roles.Count)
                {
                    m_IsShowFinished = true;

                    var role = roles[i];
                    if (role.camp == camp)
                    {
                        if (role.playerName == PlayerInfo.nickname)
                            continue;

                        UIHelper.SetLabelText(m_OwnList[own_index].m_Name, role.playerName);
                        UIHelper.SetLabelText(m_OwnList[own_index].m_PVPLevel, LanguageParser.TranslateLanguageID(string.Format("092000{0:D2}", role.pvpLevel)));
                        UIHelper.SetVisible<UILabel>(m_OwnList[own_index].m_Name, true);
                        UIHelper.SetVisible<UILabel>(m_OwnList[own_index].m_Ready, true);
                        UIHelper.SetVisible<UILabel>(m_OwnList[own_index].m_Searching, false);
                        own_index++;
                    }
                    else
                    {
                        UIHelper.SetLabelText(m_EnemyList[enemy_index].m_Name, role.playerName);
                        UIHelper.SetLabelText(m_EnemyList[enemy_index].m_PVPLevel, LanguageParser.TranslateLanguageID(string.Format("092000{0:D2}", role.pvpLevel)));
                        UIHelper.SetVisible<UILabel>(m_EnemyList[enemy_index].m_Name, true);
                        UIHelper.SetVisible<UILabel>(m_EnemyList[enemy_index].m_Ready, true);
                        UIHelper.SetVisible<UILabel>(m_EnemyList[enemy_index].m_Searching, false);
                        enemy_index++;
                    }
                }
                else
                    break;
            }

            // When roles is null, none of this runs: cancel stays visible and no level loads.
            UIHelper.SetVisible(m_CancelBtn, false);
            StartCoroutine(WaitTime(2.0f, battle_level_name));
        }
    }

    IEnumerator WaitTime(float m_Time, string battle_level_name)
    {
        // Waits on the parameter, which hides the m_Time field of the same name.
        yield return new WaitForSeconds(m_Time);

        //开始登录界面的切换
        if (game_mode == eGameMode.PVP1 || game_mode == eGameMode.PVP2 || game_mode == eGameMode.PVP4)
        {
            UIFunctionRoot.Instance.gameObject.SetActive(false);
            UIHelper.LoadLevel(battle_level_name, 0);
        }
    }

    /// <summary>
    /// One player slot as laid out in the inspector. Show toggles m_MemberRoot, and OnMatchOver_PVP
    /// fills the labels.
    /// </summary>
    [Serializable]
    public class PVPTeam
    {
        public GameObject m_MemberRoot;
        public UILabel m_Name;
        public UILabel m_PVPLevel;
        public UILabel m_Ready;
        public UILabel m_Searching;
    }
}
