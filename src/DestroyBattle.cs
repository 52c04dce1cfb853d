/*
 * Runs a wave-based monster battle. Start picks at most one wave per configured wave group, and
 * 2.5 seconds later spawns the first wave. Each later wave starts once kills plus escapes reach
 * the running monster total. A wave waits its refresh time, then spawns its monster rows in order,
 * wiring movement targets and attaching each monster's gold and score. OnKilled and OnMissing keep
 * the running counts, and ShowDamageScore and AddScore feed the score shown by UIMain_Destroy. The
 * static m_DestroyBattle points at the live instance from Start until OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 破坏战场
/// </summary>
public class DestroyBattle : MonoBehaviour
{
    public static DestroyBattle m_DestroyBattle; //单例对象
    public List<Transform> m_BrithPoint; //出生点
    public List<Transform> m_EndPoint; //终点列表
    public List<GameObject> m_Monsters; //敌人列表
    public GameObject m_BrithRoot; //出生点根节点
    [HideInInspector]
    public string m_LevelName; //关卡名
    [HideInInspector]
    public float m_WaveInterval; //波次间隔时间
    [HideInInspector]
    public float m_RefreshWaveTime; //波次时间
    [HideInInspector]
    public int m_MonsterSum; //本关怪物总数
    [HideInInspector]
    public int m_MonsterDeadSum; //怪物死亡数
    [HideInInspector]
    public int m_MonsterMissingSum; //怪物逃跑总数
    [HideInInspector]
    public int m_MonsterScore; //怪物总得分
    [HideInInspector]
    public int m_MonsterGold; //怪物总金额
    [HideInInspector]
    public int m_HitScoreLimit; //每次攻击得分上限
    [HideInInspector]
    public List<List<int>> m_MonsterConfig = new List<List<int>>();//怪物分布表
    [HideInInspector]
    public int m_Probability = 100;//概率
    [HideInInspector]
    public DestroyBattleConfig m_DestroyBattleConfig = new DestroyBattleConfig(); //破坏战场配置文件
    [HideInInspector]
    public List<DestroyBattleWave> m_DBWConfig = new List<DestroyBattleWave>();//DestroyBattleWave配置
    [HideInInspector]
    public int m_WaveCount = -1; //波次计数

	void Start ()
    {
        //变量初始化
        m_MonsterSum = 0;
        m_MonsterDeadSum = 0;
        m_MonsterMissingSum = 0;
        m_MonsterScore = 0;
        m_MonsterGold = 0;
        m_HitScoreLimit = 0;
        m_DestroyBattle = this;
        //读取破坏战场配置文件
        ReadDestroyBattleConfig();
        //延时刷怪
        StartCoroutine(DelayStartGame());
	}
    void OnDestroy()
    {
        m_DestroyBattle = null;
    }
    IEnumerator DelayStartGame()
    {
        // This fixed pause comes before the first wave's own m_RefreshWaveTime, so the first
        // monster appears only after both delays.
        yield return new WaitForSeconds(2.5f);
        if(m_DBWConfig != null)
        {
            // -1 selects the first-wave branch of RefreshMonsters, which also moves m_WaveCount
            // from -1 to 1.
            RefreshMonsters(-1);
        }
        else
        {
            Debug.LogError("DBWConfig Is Null!");
        }
       
    }
    /// <summary>
    /// 读取DestroyBattle配置
    /// </summary>
    public void ReadDestroyBattleConfig()
    {
        // The config is looked up by PlayerInfo_Destroy.templateid and comes back through the out
        // parameter; the block below runs only if it is not null.
        DestroyBattleConfigRead.GetDestroyBattleConfig(PlayerInfo_Destroy.templateid, out m_DestroyBattleConfig);
        if (m_DestroyBattleConfig != null)
        {
            List<List<DestroyBattleWave>> DBW_Config = new List<List<DestroyBattleWave>>();
            m_HitScoreLimit = m_DestroyBattleConfig.m_HitScoreLimit;
            if (m_DestroyBattleConfig.m_DestroyBattleWaveConfig.Count > 0)
            {
                DBW_Config = m_DestroyBattleConfig.m_DestroyBattleWaveConfig;
                for(int i = 0;i < DBW_Config.Count;++i)
                {
                    // A group with several candidates is resolved by the roll below; a group with
                    // one candidate adds that wave object itself, not a copy.
                    if(DBW_Config[i].Count > 1)
                    {
                        List<DestroyBattleWave> templist = new List<DestroyBattleWave>();
                        List<int> templist2 = new List<int>();
                        for(int j = 0;j < DBW_Config[i].Count;++j)
                        {
                            DestroyBattleWave tempDestroyBattleWave = new DestroyBattleWave();
                            tempDestroyBattleWave.m_Probability = DBW_Config[i][j].m_Probability;
                            tempDestroyBattleWave.m_WaveInterval = DBW_Config[i][j].m_WaveInterval;
                            tempDestroyBattleWave.m_RefreshWaveTime = DBW_Config[i][j].m_RefreshWaveTime;
                            tempDestroyBattleWave.m_MonsterConfig = DBW_Config[i][j].m_MonsterConfig;
                            templist.Add(tempDestroyBattleWave);
                            templist2.Add(DBW_Config[i][j].m_Probability);
                        }
                        // Sorting the probabilities ascending makes them act as cumulative
                        // thresholds: the first threshold at or above the roll wins.
                        templist2.Sort();
                        int index;
                        DestroyBattleWave tempDestroyBattleWave2 = new DestroyBattleWave();
                        // Random.Range with int bounds excludes the maximum, so the roll is 1 to
                        // 100. Example: with candidates of 30 and 100, a roll of 25 picks the 30
                        // candidate and a roll of 71 picks the 100 candidate. If every threshold
                        // is below the roll, no wave is added for this group.
                        int roll = UnityEngine.Random.Range(1, 101);
                        foreach (int threshold in templist2)
                        {
                            
                            if (roll <= threshold)
                            {
                                // FindIndex returns the first candidate with that probability, so
                                // two candidates with equal values always resolve to the earlier
                                // one.
                                index = templist.FindIndex(w => w.m_Probability == threshold);
                                tempDestroyBattleWave2.m_RefreshWaveTime = templist[index].m_RefreshWaveTime;
                                tempDestroyBattleWave2.m_WaveInterval = templist[index].m_WaveInterval;
                                tempDestroyBattleWave2.m_MonsterConfig = templist[index].m_MonsterConfig;
                                m_DBWConfig.Add(tempDestroyBattleWave2);
                                break;
                            }
                        }
                    }
                    else
                    {
                        m_DBWConfig.Add(DBW_Config[i][0]);
                    }
                    
                }
            }
            else
            {
                Debug.LogError("m_DestroyBattleWaveConfig Is Null!");
            }
        }
    }
    /// <summary>
    /// 刷新下一波
    /// </summary>
    public void RefreshNewWave()
    {
        // After the first wave, m_WaveCount already holds the index of the next wave, so it is
        // passed straight through as the wave to spawn.
        if(m_WaveCount != -1)
        {
            RefreshMonsters(m_WaveCount);
        }
        else
        {
            Debug.LogError("WaveCount Is Error!");
        }
    }
    /// <summary>
    /// 生成怪物
    /// </summary>
    public void RefreshMonsters(int m_Wave)
    {
        // A negative value means the first wave: index 0 is scheduled, and m_WaveCount becomes 1
        // so that RefreshNewWave asks for index 1 next.
        if (m_Wave < 0)
        {
            StartCoroutine(WaitForWave(m_DBWConfig[0]));
            //本关怪物总数
            foreach (List<int> monsterconfig in m_DBWConfig[0].m_MonsterConfig)
            {
                // Row element [1] is that row's monster count. Totals are added when the wave is
                // scheduled, before any of its monsters appear, and they keep accumulating across
                // waves.
                m_MonsterSum += monsterconfig[1];
            }
            m_WaveCount = 1;
        }
        else if (m_WaveCount < m_DBWConfig.Count)
        {
            // RefreshNewWave passes m_WaveCount as m_Wave. Example: with three waves, counts 1 and
            // 2 spawn indexes 1 and 2, and count 3 falls through to the battle-over log.
            StartCoroutine(WaitForWave(m_DBWConfig[m_Wave]));
            foreach (List<int> monsterconfig in m_DBWConfig[m_Wave].m_MonsterConfig)
            {
                m_MonsterSum += monsterconfig[1];
            }
            m_WaveCount++;
        }
        else
        {
            UnityEditorDebugLog.PrintLog("Battle Is Over!");
        }
    }
    /// <summary>
    /// 每波怪物等待时间
    /// </summary>
    /// <param name="m_DBWave"></param>
    /// <returns></returns>
    IEnumerator WaitForWave(DestroyBattleWave m_DBWave)
    {
        // The wave's m_RefreshWaveTime elapses before any monster of the wave is spawned.
        yield return new WaitForSeconds(m_DBWave.m_RefreshWaveTime);
        StartCoroutine(RefreshMonster(m_DBWave));
    }
    /// <summary>
    /// 刷新每波怪
    /// </summary>
    /// <param name="m_DBWave"></param>
    /// <returns></returns>
    IEnumerator RefreshMonster(DestroyBattleWave m_DBWave)
    {
        // Each row is a List<int>: [0] is the prefab index into m_Monsters, [1] the count, [4] the
        // spawn point index into m_BrithPoint, [5] the end point index into m_EndPoint, [6] gold,
        // [7] score, [8] behaviour type and [9] the delay after each spawn in tenths of a second.
        // [3] and [2] go to InitAttrs in that order. Rows spawn one after another, so a row starts
        // only when the previous row has finished.
        foreach (List<int> m_MonsterC in m_DBWave.m_MonsterConfig)
        {
            int m_MonsterIndex = 0;
            while (m_MonsterIndex < m_MonsterC[1])
            {
                // The delay is in tenths of a second, so a value of 15 waits 1.5 seconds; the wait
                // also follows the last monster of a row.
                float m_WaitTime = m_MonsterC[9] / 10.0f;
                GameObject inst_entity_root = Instantiate(m_Monsters[m_MonsterC[0]], m_BrithPoint[m_MonsterC[4]].position, Quaternion.identity) as GameObject;
                // AICharacterAttribute and BehaviorTransposition are used without a null check, so
                // every prefab in m_Monsters needs both.
                AICharacterAttribute m_AICharacterAttri = inst_entity_root.GetComponent<AICharacterAttribute>();
                //怪物防御力、血量
                m_AICharacterAttri.InitAttrs(m_MonsterC[3], m_MonsterC[2]);
                //怪物移动设置
                BehaviorTransposition m_TransPosition = inst_entity_root.GetComponent<BehaviorTransposition>();
                // Every monster's BehaviorTransposition gets the row's end point as its first move
                // target. Types 1 to 4 below copy the same end point into their extra behaviours;
                // any other type value sets only this one, and behaviours missing from the prefab
                // are skipped.
                m_TransPosition.moveTargets[0] = m_EndPoint[m_MonsterC[5]];
                //行为1设置
                if(m_MonsterC[8] == 1)
                {
                    BehaviorAttack m_BehaviorAttack = inst_entity_root.GetComponent<BehaviorAttack>();
                    if (m_BehaviorAttack != null)
                    {
                        m_BehaviorAttack.moveTargets[0] = m_EndPoint[m_MonsterC[5]];
                    }
                }
                //行为2设置
                else if(m_MonsterC[8] == 2)
                {
                    BehaviorAttack m_BehaviorAttack = inst_entity_root.GetComponent<BehaviorAttack>();
                    BehaviorHide m_BehaviorHide = inst_entity_root.GetComponent<BehaviorHide>();
                    if (m_BehaviorAttack != null)
                    {
                        m_BehaviorAttack.moveTargets[0] = m_EndPoint[m_MonsterC[5]];
                    }
                    if (m_BehaviorHide != null)
                    {
                        m_BehaviorHide.moveTargets[0] = m_EndPoint[m_MonsterC[5]];
                    }
                }
                //行为3
                else if(m_MonsterC[8] == 3)
                {
                    BehaviorSnipeSecurityGuardAttack m_BehaviorSnipeSecurityGuardAttack = inst_entity_root.GetComponent<BehaviorSnipeSecurityGuardAttack>();
                    BehaviorHide m_BehaviorHide = inst_entity_root.GetComponent<BehaviorHide>();
                    if (m_BehaviorSnipeSecurityGuardAttack != null) 
                    { 
                        m_BehaviorSnipeSecurityGuardAttack.moveTargets[0] = m_EndPoint[m_MonsterC[5]];
                    }
                    if (m_BehaviorHide != null)
                    {
                        m_BehaviorHide.moveTargets[0] = m_EndPoint[m_MonsterC[5]];
                    }
                }
                //行为4
                else if (m_MonsterC[8] == 4)
                {
                    BehaviorFireRPG m_BehaviorFireRPG = inst_entity_root.GetComponent<BehaviorFireRPG>();
                    BehaviorHide m_BehaviorHide = inst_entity_root.GetComponent<BehaviorHide>();
                    if (m_BehaviorFireRPG != null)
                    {
                        m_BehaviorFireRPG.moveTargets[0] = m_EndPoint[m_MonsterC[5]];
                    }
                    if (m_BehaviorHide != null)
                    {
                        m_BehaviorHide.moveTargets[0] = m_EndPoint[m_MonsterC[5]];
                    }
                }
                //贴上怪物的脚本
                DestroyBattleMonsterConfig m_DestroyBMC = inst_entity_root.AddComponent<DestroyBattleMonsterConfig>();
                // OnKilled reads these two values back from this component when the monster dies.
                m_DestroyBMC.m_MonsterGold = m_MonsterC[6];
                m_DestroyBMC.m_MonsterScore = m_MonsterC[7];
                yield return new WaitForSeconds(m_WaitTime);
                m_MonsterIndex++;
            }
        }
    }
    /// <summary>
    /// 命中显示伤害积分
    /// </summary>
    /// <param name="m_Obj"></param>
    /// <param name="m_Damage"></param>
    public void ShowDamageScore(GameObject m_Obj, float m_Damage)
    {
        // Each hit scores its damage capped at m_HitScoreLimit and truncated to int: with a limit
        // of 50, 73.6 scores 50 and 12.9 scores 12. The limit is 0 when no config was found.
        if (m_Damage > m_HitScoreLimit)
        {
            m_Damage = m_HitScoreLimit;
        }
        StartCoroutine(AddScore((int)m_Damage));
    }
    /// <summary>
    /// 击杀怪物
    /// </summary>
    /// <param name="m_Obj"></param>
    public void OnKilled(GameObject m_Obj)
    {
        // Either component may be missing: the floating score text needs both, while gold and
        // score need only DestroyBattleMonsterConfig.
        DestroyBattleMonsterConfig m_DMC = m_Obj.GetComponent<DestroyBattleMonsterConfig>();
        UIMonsterHeadTopSign m_ObjSign = m_Obj.GetComponent<UIMonsterHeadTopSign>();
        //显示得分
        if (m_ObjSign != null && m_DMC != null)
        {
            string name = "UI/Elements/UIHeadTopJumpWords/UIHeadTopJumpWords_CashScore";
            // The asset name passed to the loader is taken from the path starting just after its
            // last slash.
            string strGO = GameToolsOperator.GameStringOperator.getSubstringValue(name, name.LastIndexOf("/") + 1);
            GameObject go = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[3], name, strGO);
            GameObject instantiateAsset = Instantiate(go) as GameObject;
            if (instantiateAsset != null)
            {
                instantiateAsset.GetComponent<UIHeadTopJumpWords>().SetJumpWords("+" + m_DMC.m_MonsterScore.ToString());
                m_ObjSign.ShowJumpGameObject(instantiateAsset);
            }
        }
        //击杀金钱
        if (m_DMC != null)
        {
            m_MonsterGold += m_DMC.m_MonsterGold;
            StartCoroutine(AddScore(m_DMC.m_MonsterScore));
        }
        // Every kill counts toward the wave total, even when the monster had no
        // DestroyBattleMonsterConfig.
        m_MonsterDeadSum++;
        // Totals are cumulative over all waves. Example: a first wave of 5 and a second wave of 3
        // give a total of 8, and the third wave starts when kills plus escapes reach exactly 8.
        // The equality test fires once, at the moment the counts reach the total.
        if (m_MonsterDeadSum == m_MonsterSum || m_MonsterDeadSum + m_MonsterMissingSum == m_MonsterSum)
        {
            RefreshNewWave();
        }
        
    }
    /// <summary>
    /// 渐变型增长得分
    /// </summary>
    /// <param name="m_Score"></param>
    /// <returns></returns>
    IEnumerator AddScore(int m_Score)
    {
        // The score is added in ten steps 0.1 seconds apart, so the displayed total counts up.
        for (int i = 0; i < 10;++i)
        {
            string m_TempNum = m_Score.ToString();
            string m_TempScore = m_TempNum.Substring(m_TempNum.Length - 1);
            // Integer division drops the last digit, which the final step adds back. Example: a
            // score of 57 adds 5 ten times for 50, then 7 at step nine, giving 57. A score of 8
            // adds 0 nine times, then 8.
            m_MonsterScore += m_Score / 10;
            
            if(i == 9 && int.Parse(m_TempScore) > 0)
            {
                m_MonsterScore += int.Parse(m_TempScore);
            }
            // The display is updated only while UIMain_Destroy has a live instance; the score is
            // counted either way.
            if (UIMain_Destroy.m_UIMainDestroy != null)
            {
                UIMain_Destroy.m_UIMainDestroy.ShowAllScore(m_MonsterScore);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    /// <summary>
    /// 怪物逃跑
    /// </summary>
    public void OnMissing()
    {
        // Escapes count toward the same cumulative total as kills, so a wave whose monsters all
        // escape still starts the next wave.
        m_MonsterMissingSum++;
        if (m_MonsterMissingSum == m_MonsterSum || m_MonsterDeadSum + m_MonsterMissingSum == m_MonsterSum)
        {
            RefreshNewWave();
        }

    }

    void Update()
    {

	}
}
