/*
 * Holds the shooting stats and level-scaled combat stats of an AI-controlled character, on top of
 * CharacterAttribute. Awake runs InitAttrs only when both attr_type and entity_level are set. In
 * CrazyBattle it does so only for objects that also carry an AIControllerUAV. It then loads a full
 * clip. InitAttrs works out monster_level from the current difficulty area and clamps it to
 * 1..G_CONST.MAX_MONSTER_LEVEL. It writes the attributes through EntityAttrData, updates the
 * head-top sign and derives bomb_attack.
 */
using UnityEngine;

public class AICharacterAttributeSmart : CharacterAttribute
{
    public Transform[] firePoints;
    public GameObject projectilePrefab;
    [HideInInspector]
    public float shotInterval;
    public int clipSize;
    [HideInInspector]
    public int curAmmoNum;
    /// <summary>
    /// A value of -1 makes Awake skip InitAttrs.
    /// </summary>
    public int attr_type = -1;
    [HideInInspector]
    public int monster_level;
    /// <summary>
    /// When this is -1, bomb_attack copies attack. Otherwise bomb_attack is read from
    /// EntityAttrData for this type at monster_level.
    /// </summary>
    public int bomb_attr_type=-1;
    [HideInInspector]
    public int bomb_attack;

    public Transform[] m_MissilePoints;
    public Transform m_LaserPoint;

    protected override void Awake()
    {
        base.Awake();

        if (attr_type != -1 && entity_level != -1)
        {
            if (GameMode.CurGameMode != eGameMode.CrazyBattle)
            {
                InitAttrs(attr_type, entity_level);
            }
            else
            {
                if (gameObject.GetComponent<AIControllerUAV>() != null)
                    InitAttrs(attr_type, entity_level);
            }
        }
        else
        {
            if (GameMode.CurGameMode != eGameMode.PVP1 && GameMode.CurGameMode != eGameMode.PVP2 && GameMode.CurGameMode != eGameMode.PVP4)
            {
            }

        }
        // This runs on every path, so the clip starts full even when no attributes were loaded.
        curAmmoNum = clipSize;
    }
    public void InitAttrs(int _attr_type,int _entity_level)
    {
        monster_level = _entity_level;
        int _attr_rate = 100;   
        if (GameMode.CurGameMode == eGameMode.CrazyBattle)
        {
            monster_level = _entity_level;
        }
        else
        {
            // If there is no LevelInfo, area id 0 gives level 1 and any other id gives the maximum
            // level. The rate then stays at 100.
            LevelInfo levelInfo = Level.GetLevelInfo(PlayerInfo.CurrentDifficultyAreaLevelId);
            if (levelInfo != null)
            {
                // 打关卡怪物等级=上一个难度区域等级+怪物基础等级
                monster_level += levelInfo.monster_base_level;
                _attr_rate = levelInfo.attr_rate;
            }
            else
            {
                if(PlayerInfo.CurrentDifficultyAreaLevelId == 0)
                {
                    monster_level = 1;
                }
                else
                {
                    monster_level = G_CONST.MAX_MONSTER_LEVEL;
                }
            }
            
        }
        if (monster_level < 1)
        {
            monster_level = 1;
        }
        // A level at or above the cap is passed to EntityAttrData as the cap, and monster_level is
        // lowered to match. For example, cap 50 and level 57 give 50, which the sign and the bomb
        // lookup below then use.
        if (monster_level < G_CONST.MAX_MONSTER_LEVEL)
        {
            EntityAttrData.SetEntityAttrSmart(_attr_type, monster_level, _attr_rate, this);
        }  
        else
        {
            EntityAttrData.SetEntityAttrSmart(_attr_type, G_CONST.MAX_MONSTER_LEVEL, _attr_rate, this);
            monster_level = G_CONST.MAX_MONSTER_LEVEL; ;
        }

        gameObject.GetComponent<UIMonsterHeadTopSign>().setbloodLevelName(monster_level,LanguageParser.TranslateLanguageID(entitly_name));

        // This must follow SetEntityAttrSmart, because it starts from the attack value that call
        // has just set.
        bomb_attack = attack;
        if(bomb_attr_type!=-1)
        {
            EntityAttrData.GetEntityAttr(bomb_attr_type,monster_level,out bomb_attack);
        }
    }
}
