/*
 * Runs a wave-based battle from serialized entries. Each entry has a wave number and monsters to
 * spawn, and entries play one after another by index. Start registers the static instance and
 * calls CheckWave. CheckWave checks every monster config, finds the highest wave number and, if
 * any entries exist, plays the first one through RefreshWave three seconds later. A timed entry
 * schedules the next entry after a delay. A kill-count entry waits until enough counted monsters
 * die, which OnKilledCrazyBattleMonster detects. Kills also pass each monster's energy to
 * UICrazyBattleSkillBar, and while that bar's auto skill runs, each kill re-picks the monster
 * nearest the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrazyBattle : MonoBehaviour
{
    /// <summary>
    /// Set to the most recently started instance in Start; UICrazyBattleSkillBar reads the monster
    /// list and target through it.
    /// </summary>
    public static CrazyBattle m_CrazyBattle;

    /// <summary>
    /// One monster to spawn: m_Monster is the prefab instantiated at m_StartPoint's position, which
    /// is then sent toward m_EndPoint.
    /// </summary>
    [System.Serializable]
    public class C_CrazyMonster
    {
        public GameObject m_Monster;
        /// <summary>
        /// RefreshMonster rejects a level of 0; an attr type of 0 means the spawned instance's own
        /// attr_type is used instead.
        /// </summary>
        public int m_MonsterLevel;
        public int m_MonsterAttrtype;

        public GameObject m_StartPoint;

        public GameObject m_EndPoint;

        /// <summary>
        /// Energy the spawned monster gives the skill bar when killed, in hundredths of a full bar:
        /// 25 adds 0.25.
        /// </summary>
        public int m_Energy;

        /// <summary>
        /// Filled in by CheckMonster from the prefab's AI component. It stays at -1 when the config
        /// fails its checks; RefreshMonster then logs an error for it and stops spawning the rest
        /// of that list.
        /// </summary>
        [System.NonSerialized]
        public int m_AIType = -1;
    }

    /// <summary>
    /// One playback entry. Entries play in list order, and consecutive entries may share a
    /// m_WaveNumber to add monsters to one announced wave.
    /// </summary>
    [System.Serializable]
    public class C_CrazyWave
    {
        /// <summary>
        /// Kill-count entry: the next entry starts once the running count of counted monsters,
        /// lowered on each counted kill, equals m_RemainingAmount. Takes precedence over m_IsTime
        /// when both are set.
        /// </summary>
        public bool m_IsNumber;
        public int m_RemainingAmount;
        /// <summary>
        /// Timed entry: the next entry starts m_TimeLeft seconds after this one spawns, whether or
        /// not its monsters are dead.
        /// </summary>
        public bool m_IsTime;
        public float m_TimeLeft;

        public int m_WaveNumber;
        /// <summary>
        /// Set by CheckWave to the number of monster configs in the entry, including ones that
        /// failed their checks.
        /// </summary>
        [System.NonSerialized]
        public int m_MonsterCount;

        public List<C_CrazyMonster> m_CrazyMonster = new List<C_CrazyMonster>();
    }
    public List<C_CrazyWave> m_CrazyWave = new List<C_CrazyWave>();

    // 当前波数
    [System.NonSerialized]
    public int m_SmallWave;
    /// <summary>
    /// Wave number shown in the banner; 0 until the first entry plays, and it only rises, since
    /// RefreshWave rejects an entry with a lower number.
    /// </summary>
    [System.NonSerialized]
    public int m_NowWave;
    // 过去的数字
    [System.NonSerialized]
    public int m_PassWave;
    // 检测怪物数字是否到达阈值
    [System.NonSerialized]
    public bool m_IsNumber;
    // 总波数数
    [System.NonSerialized]
    public int m_AllWaveS = -1;
    /// <summary>
    /// Threshold of the active kill-count entry, -1 when none is active; OnKilledCrazyBattleMonster
    /// compares it with m_NRemainingAmount after every counted kill.
    /// </summary>
    [System.NonSerialized]
    public int m_RemainingAmount = -1;
    // 当前个数
    [System.NonSerialized]
    public int m_NRemainingAmount;
    // 总个数
    [System.NonSerialized]
    public int m_AllMonsterAcount;
    [System.NonSerialized]
    public int m_MonsterCount;
    [System.NonSerialized]
    public List<C_CrazyMonster> m_CrazyMonster = new List<C_CrazyMonster>();
    /// <summary>
    /// Every instance RefreshMonster spawned, in spawn order. Killed ones are removed by the kill
    /// callback and destroyed ones are pruned by nearest-target searches. RefreshWave relies on new
    /// spawns being appended at the end.
    /// </summary>
    [System.NonSerialized]
    public List<GameObject> m_MonsterList = new List<GameObject>();
    // Monsters spawned by kill-count entries that are not yet killed.
    private List<GameObject> m_CountedMonsters = new List<GameObject>();

    /// <summary>
    /// Monster nearest the player, chosen by the auto skill's search here and in
    /// UICrazyBattleSkillBar.StartSkills; m_PassWay is its distance.
    /// </summary>
    [System.NonSerialized]
    public GameObject m_HitMonster;
    [System.NonSerialized]
    public float m_PassWay;

    void Start()
    {
        m_CrazyBattle = this;
        CheckWave();                         
    }

    void Update()
    {

    }

    /// <summary>
    /// With no entries it returns before scheduling anything, so the battle never starts and
    /// m_AllWaveS stays 0.
    /// </summary>
    public void CheckWave()
    {
        m_AllWaveS = 0;
        if (m_CrazyWave.Count == 0)
        {
            return;
        }

        for (int i = 0; i < m_CrazyWave.Count; i++)
        {
            // This takes the highest wave number. Numbers 1,1,2,3 give 3, and 1,3 give 3. A 0
            // number is never counted.
            if (m_CrazyWave[i].m_WaveNumber > m_AllWaveS)
            {
                m_AllWaveS = m_CrazyWave[i].m_WaveNumber;
            }
                

            for (int j = 0; j < m_CrazyWave[i].m_CrazyMonster.Count; j++)
            {
                // Each config is checked once here, before any spawn, so RefreshMonster can branch
                // on the stored m_AIType.
                CheckMonster(m_CrazyWave[i].m_CrazyMonster[j]);
            }

            m_CrazyWave[i].m_MonsterCount = m_CrazyWave[i].m_CrazyMonster.Count;
        }

        // The first entry plays after the fixed three-second delay in WaitForStart.
        StartCoroutine(WaitForStart());
    }

    /// <summary>
    /// Stores which of the two AI components the prefab carries, checking AICharacterAttribute
    /// first, so a prefab with both counts as that type. A null config is ignored silently. A
    /// missing prefab, a missing point or an unknown AI component logs an error and leaves m_AIType
    /// unset.
    /// </summary>
    public void CheckMonster(C_CrazyMonster m_MonsterConfig)
    {        
        if (m_MonsterConfig != null)
        {
            if (m_MonsterConfig.m_Monster != null)
            {
                if(m_MonsterConfig.m_StartPoint != null && m_MonsterConfig.m_EndPoint != null)
                {
                    AICharacterAttribute m_AI = m_MonsterConfig.m_Monster.GetComponent<AICharacterAttribute>();
                    if (m_AI != null)
                        m_MonsterConfig.m_AIType = (int)C_AICharacterAttributeType.AICharacterAttribute;
                    else
                    {
                        AICharacterAttributeSmart m_AS = m_MonsterConfig.m_Monster.GetComponent<AICharacterAttributeSmart>();
                        if (m_AS != null)
                            m_MonsterConfig.m_AIType = (int)C_AICharacterAttributeType.AICharacterAttributeSmart;
                        else
                        {
                            Debug.LogError("Monster AI Type Was ERROR! UnKnow AI Type!!");
                            return;
                        }
                    }
                }
                else
                {
                    Debug.LogError("Monster Config Start Point Or End Point Is Empty!! Please Check The Monster Config!!");
                    return;
                }

            }
            else
            {
                Debug.LogError("The Monster Config Is NULL!! What The Fuck!!");
                return;
            }
        }
    }

    /// <summary>
    /// Plays the entry at index m_SmallWave and advances the index. Both branches do the same spawn
    /// work. The first call always announces the entry's wave; later calls announce only when the
    /// wave number rises, so entries that share a number spawn quietly into the current wave. An
    /// entry with neither flag schedules no next call.
    /// </summary>
    public void RefreshWave()
    {
        // Once every entry has played, the index equals Count, so any extra timer or kill
        // callbacks end here.
        if (m_SmallWave >= m_CrazyWave.Count)
            return;

        // m_NowWave only ever holds 0 or a configured number, so this holds once CheckWave has
        // run; before that m_AllWaveS is -1 and nothing plays.
        if (m_NowWave <= m_AllWaveS)
        {
            if (m_NowWave == 0 && m_SmallWave == 0)
            {
                m_PassWave = m_NowWave;
                m_NowWave = m_CrazyWave[m_SmallWave].m_WaveNumber;

                // Remembers where this entry's instances will start in m_MonsterList: with 4
                // monsters listed and 3 spawned, GetRange(4, 3) below picks exactly the new ones.
                int m_SpawnStart = m_MonsterList.Count;
                RefreshMonster(m_CrazyWave[m_SmallWave].m_CrazyMonster);
                // The banner shows the wave number through the translated format string, and
                // rebinding the animator replays it.
                UIHelper.SetLabelText(UIMain_Crazy.C_UIMain_Crazy.m_Label, string.Format(LanguageParser.TranslateLanguageID("id#678"), m_NowWave.ToString()));
                UIHelper.SetVisible(UIMain_Crazy.C_UIMain_Crazy.m_Root, true);
                UIMain_Crazy.C_UIMain_Crazy.m_Ainmator.enabled = true;
                UIMain_Crazy.C_UIMain_Crazy.m_Ainmator.Rebind();

                if (m_CrazyWave[m_SmallWave].m_IsNumber == true)
                {
                    m_IsNumber = true;
                    m_RemainingAmount = m_CrazyWave[m_SmallWave].m_RemainingAmount;
                    m_CountedMonsters.AddRange(m_MonsterList.GetRange(m_SpawnStart, m_MonsterList.Count - m_SpawnStart));

                    // Adds the number of configs in the entry. Totals from earlier kill-count
                    // entries carry over, so the threshold is compared with a running total.
                    m_NRemainingAmount += m_CrazyWave[m_SmallWave].m_CrazyMonster.Count;
                    m_AllMonsterAcount += m_CrazyWave[m_SmallWave].m_CrazyMonster.Count;
                }
                else if (m_CrazyWave[m_SmallWave].m_IsTime == true)
                {
                    // WaitForTime calls RefreshWave again after m_TimeLeft seconds.
                    StartCoroutine(WaitForTime(m_CrazyWave[m_SmallWave].m_TimeLeft));
                }

                // m_SmallWave is below Count here, so this always holds and the index always
                // advances, reaching Count after the last entry.
                if (m_SmallWave + 1 <= m_CrazyWave.Count)
                    m_SmallWave++;
            }
            else
            {
                // With wave numbers 1,1,2 the second entry spawns without a banner, and the third
                // raises the wave to 2.
                if (m_CrazyWave[m_SmallWave].m_WaveNumber != m_NowWave)
                {
                    if (m_NowWave < m_CrazyWave[m_SmallWave].m_WaveNumber)
                    {
                        m_PassWave = m_NowWave;
                        m_NowWave = m_CrazyWave[m_SmallWave].m_WaveNumber;
                        UIHelper.SetLabelText(UIMain_Crazy.C_UIMain_Crazy.m_Label, string.Format(LanguageParser.TranslateLanguageID("id#678"), m_NowWave.ToString()));
                        UIHelper.SetVisible(UIMain_Crazy.C_UIMain_Crazy.m_Root, true);
                        UIMain_Crazy.C_UIMain_Crazy.m_Ainmator.enabled = true;
                        UIMain_Crazy.C_UIMain_Crazy.m_Ainmator.Rebind();
                    }
                    else
                    {
                        // A number lower than the current wave returns without advancing
                        // m_SmallWave, so every later call stops at this same entry.
                        Debug.LogError("Wave Config Was ERROR!!");
                        return;
                    }
                }

                int m_SpawnStart = m_MonsterList.Count;
                RefreshMonster(m_CrazyWave[m_SmallWave].m_CrazyMonster);
                if (m_CrazyWave[m_SmallWave].m_IsNumber == true)
                {
                    m_IsNumber = true;
                    m_RemainingAmount = m_CrazyWave[m_SmallWave].m_RemainingAmount;
                    m_CountedMonsters.AddRange(m_MonsterList.GetRange(m_SpawnStart, m_MonsterList.Count - m_SpawnStart));

                    m_NRemainingAmount += m_CrazyWave[m_SmallWave].m_CrazyMonster.Count;
                    m_AllMonsterAcount += m_CrazyWave[m_SmallWave].m_CrazyMonster.Count;
                }
                else if (m_CrazyWave[m_SmallWave].m_IsTime == true)
                {
                    StartCoroutine(WaitForTime(m_CrazyWave[m_SmallWave].m_TimeLeft));
                }

                if (m_SmallWave + 1 <= m_CrazyWave.Count)
                        m_SmallWave++;
            }
        }
    }

    /// <summary>
    /// Used by timed entries: waits the entry's m_TimeLeft seconds, then plays the next entry.
    /// </summary>
    IEnumerator WaitForTime(float m_WaitTime)
    {
        yield return new WaitForSeconds(m_WaitTime);
        RefreshWave();
    }

    IEnumerator WaitForStart()
    {
        yield return new WaitForSeconds(3.0f);
        RefreshWave();
    }

    /// <summary>
    /// Spawns one instance per config at its start point and adds it to m_MonsterList. It then sets
    /// the instance's attributes from the config, points its movement at the end point and attaches
    /// the energy it yields. An unknown AI type or a rejected level or attr type logs an error and
    /// returns, so configs after it are not spawned in this call.
    /// </summary>
    public void RefreshMonster(List<C_CrazyMonster> m_CrazyMonster)
    {
        for (int j = 0; j < m_CrazyMonster.Count; j++)
        {
            if (m_CrazyMonster[j].m_AIType == (int)C_AICharacterAttributeType.AICharacterAttribute)
            {
                GameObject m_Tep_T = (GameObject)Instantiate(m_CrazyMonster[j].m_Monster, m_CrazyMonster[j].m_StartPoint.transform.position, Quaternion.identity);
                m_MonsterList.Add(m_Tep_T);

                AICharacterAttribute m_Tep_S = m_Tep_T.GetComponent<AICharacterAttribute>();
                if (m_Tep_S != null)
                {
                    // Attr type and level both set: used as given. Attr type 0 with a level: the
                    // instance's own attr_type is used and must itself be nonzero. Level 0:
                    // rejected whatever the attr type.
                    if (m_CrazyMonster[j].m_MonsterAttrtype != 0 && m_CrazyMonster[j].m_MonsterLevel != 0)
                        m_Tep_S.InitAttrs(m_CrazyMonster[j].m_MonsterAttrtype, m_CrazyMonster[j].m_MonsterLevel);
                    else if (m_CrazyMonster[j].m_MonsterAttrtype == 0 && m_CrazyMonster[j].m_MonsterLevel != 0)
                    {
                        if (m_Tep_S.attr_type != 0)
                            m_Tep_S.InitAttrs(m_Tep_S.attr_type, m_CrazyMonster[j].m_MonsterLevel);
                        else
                        {
                            Debug.LogError("Monster Attri Type Config Was ERROR!! Please Check The Value!!");
                            return;
                        }
                    }
                    else
                    {
                        Debug.LogError("Monster Level Config Was ERROR!! Please Check The Value!!");
                        return;
                    }
                }

                BehaviorTransposition m_BT = m_Tep_T.GetComponent<BehaviorTransposition>();
                if (m_BT != null)
                {
                    // Each movement behaviour found gets a new one-element target array, replacing
                    // the prefab's targets, so the monster heads for the config's end point.
                    m_BT.moveTargets = new Transform[1];
                    m_BT.moveTargets[0] = m_CrazyMonster[j].m_EndPoint.transform;
                }

                BehaviorAttack m_BA = m_Tep_T.GetComponent<BehaviorAttack>();
                if (m_BA != null)
                {
                    m_BA.moveTargets = new Transform[1];
                    m_BA.moveTargets[0] = m_CrazyMonster[j].m_EndPoint.transform;
                }

                BehaviorFireRPG m_BFRPG = m_Tep_T.GetComponent<BehaviorFireRPG>();
                if (m_BFRPG != null)
                {
                    m_BFRPG.moveTargets = new Transform[1];
                    m_BFRPG.moveTargets[0] = m_CrazyMonster[j].m_EndPoint.transform;
                }

                BehaviorSnipeSecurityGuardAttack m_BSSGA = m_Tep_T.GetComponent<BehaviorSnipeSecurityGuardAttack>();
                if(m_BSSGA != null)
                {
                    m_BSSGA.moveTargets = new Transform[1];
                    m_BSSGA.moveTargets[0] = m_CrazyMonster[j].m_EndPoint.transform;
                }

                BehaviorHide m_BH = m_Tep_T.GetComponent<BehaviorHide>();
                if(m_BH != null)
                {
                    m_BH.moveTargets = new Transform[1];
                    m_BH.moveTargets[0] = m_CrazyMonster[j].m_EndPoint.transform;
                }

                // Every instance of this AI type gets the energy component, which the kill
                // callback reads.
                CrazyMonsterEnergy m_CME = m_Tep_T.AddComponent<CrazyMonsterEnergy>();
                m_CME.m_MonsterEnergy = m_CrazyMonster[j].m_Energy;
            }
            else if (m_CrazyMonster[j].m_AIType == (int)C_AICharacterAttributeType.AICharacterAttributeSmart)
            {
                GameObject m_Tep_T = (GameObject)Instantiate(m_CrazyMonster[j].m_Monster, m_CrazyMonster[j].m_StartPoint.transform.position, Quaternion.identity);
                m_MonsterList.Add(m_Tep_T);

                AICharacterAttributeSmart m_Tep_S = m_Tep_T.GetComponent<AICharacterAttributeSmart>();
                if (m_Tep_S != null)
                {
                    // Same attribute rules as above, except that the instance's attr_type is
                    // passed on even when it is 0.
                    if (m_CrazyMonster[j].m_MonsterAttrtype != 0 && m_CrazyMonster[j].m_MonsterLevel != 0)
                        m_Tep_S.InitAttrs(m_CrazyMonster[j].m_MonsterAttrtype, m_CrazyMonster[j].m_MonsterLevel);
                    else if (m_CrazyMonster[j].m_MonsterAttrtype == 0 && m_CrazyMonster[j].m_MonsterLevel != 0)
                        m_Tep_S.InitAttrs(m_Tep_S.attr_type, m_CrazyMonster[j].m_MonsterLevel);
                    else
                    {
                        Debug.LogError("Monster AttrType Or Monster Level Config Was ERROR!! Please Check The Value!!");
                        return;
                    }

                    // Smart AI takes its target by message; DontRequireReceiver avoids an error
                    // when no component handles SetTheMoveTarget.
                    m_Tep_T.SendMessage("SetTheMoveTarget", m_CrazyMonster[j].m_EndPoint.transform, SendMessageOptions.DontRequireReceiver);

                    // Added only when the smart component is found on the instance.
                    CrazyMonsterEnergy m_CME = m_Tep_T.AddComponent<CrazyMonsterEnergy>();
                    m_CME.m_MonsterEnergy = m_CrazyMonster[j].m_Energy;
                }

            }
            else
            {
                Debug.LogError("Monster AI Type Was ERROR! UnKnow AI Type!!");
                return;
            }
        }
    }

     /// <summary>
     /// Kill callback. It drops the instance from m_MonsterList and re-targets the auto skill if it
     /// is running. It then updates kill-count progress and possibly the mission state, and passes
     /// the victim's energy to the skill bar. The victim must carry CrazyMonsterEnergy.
     /// </summary>
     public void OnKilledCrazyBattleMonster(GameObject m_Obj, string Name)
    {
        for(int i = 0; i < m_MonsterList.Count; i++)
        {
            // Compared by reference. Only the first match is removed, and the break stops the loop
            // from running over the shifted elements.
            if(m_Obj == m_MonsterList[i])
            {
                m_MonsterList.Remove(m_MonsterList[i]);

                break;
            }
        }

        // Nearest-target search: index 0 seeds m_PassWay, and each later, closer monster replaces
        // m_HitMonster. A destroyed entry tests false and is removed, and i steps back so the
        // element that slid into its slot is checked. If index 0 was destroyed, i becomes -1 and
        // the next element seeds the distance at index 0.
        if (UICrazyBattleSkillBar.C_UICrazyBattleSkillBar.m_IsAutoWeaponSkill == true) 
        {
            for(int i = 0; i < m_MonsterList.Count; i++)
            {
                if (i == 0)
                {
                    if (m_MonsterList[i])
                    {
                        m_PassWay = (m_MonsterList[i].transform.position - PlayerController.Instance.gameObject.transform.position).magnitude;
                        m_HitMonster = m_MonsterList[i];   
                    }
                    else
                    {
                        m_MonsterList.RemoveAt(i);
                        i--;
                    } 
                }
                else
                {
                    if (m_MonsterList[i])
                    {
                        if ((m_MonsterList[i].transform.position - PlayerController.Instance.gameObject.transform.position).magnitude < m_PassWay)
                        {
                            m_PassWay = (m_MonsterList[i].transform.position - PlayerController.Instance.gameObject.transform.position).magnitude;
                            m_HitMonster = m_MonsterList[i];
                        }
                    }
                    else
                    {
                        m_MonsterList.RemoveAt(i);
                        i--;
                    }
                }

            }
        }

        // Kills are counted while a kill-count entry is active, and for monsters spawned by a
        // kill-count entry.
        bool m_Counted = m_CountedMonsters.Remove(m_Obj);
        if (m_IsNumber == true || m_Counted)
        {
            m_NRemainingAmount--;
            // The mission becomes nearly completed only when the last wave is showing, every entry
            // has played and the counted total is 0. This is checked only here, so it needs a
            // counted kill.
            if (m_NowWave == m_AllWaveS && m_SmallWave == m_CrazyWave.Count && m_NRemainingAmount == 0)
            {
                m_PassWave = m_NowWave;
                GameManager.Instance.curMissionState = MissionState.NearlyCompleted;
            }

            // Example: with the total at 5 and a threshold of 2, the third counted kill brings the
            // total to 2 and the next entry plays. The flag and threshold are cleared before
            // RefreshWave so that a following kill-count entry can set its own.
            if (m_IsNumber == true && m_RemainingAmount == m_NRemainingAmount)
            {
                m_RemainingAmount = -1;
                m_IsNumber = false;
                RefreshWave();
                GameObject m_Tep_D = new GameObject();
                m_Tep_D.transform.position = new Vector3(0f, 0f, 0f);
            }
        }

        CrazyMonsterEnergy m_CME = m_Obj.GetComponent<CrazyMonsterEnergy>();
        UICrazyBattleSkillBar.C_UICrazyBattleSkillBar.RefreshSkillBarState(m_CME.m_MonsterEnergy);
    }
}
