/*
 * Sets up the stats of AI-controlled monsters. On Awake it can scale stats from a type id and a
 * level, then fills the clip. InitAttrs works out the level from the game mode and the current
 * difficulty area. It keeps that level between 1 and the maximum, writes the stats through
 * EntityAttrData, updates the head-top sign and derives a separate bomb attack.
 */
using UnityEngine;

public class AICharacterAttribute : CharacterAttribute 
{
    public int attr_type = -1;
    public Transform firePoint;
    public GameObject projectilePrefab;

    // 下面的信息是在游戏中初始化的:
    // 攻击间隔
    [HideInInspector]
    public float shotInterval;

    public int clipSize;  // 弹夹容量
    [HideInInspector]
    public int curAmmoNum; // 当前弹夹子弹量

    [HideInInspector]
    public int monster_level;

    public int bomb_attr_type = -1;

    [HideInInspector]
    public int bomb_attack;

    protected override void Awake()
    {
        base.Awake();

        // 设置怪物属性
        if (attr_type != -1 && entity_level != -1 && GameMode.CurGameMode != eGameMode.CrazyBattle)
        {
            // This is skipped in CrazyBattle or when either id is left at -1, so stats stay
            // unchanged until InitAttrs is called.
            InitAttrs(attr_type, entity_level);
        }

        curAmmoNum = clipSize;
    }

    public void InitAttrs(int _attr_type, int _entity_level)
    {
        monster_level = _entity_level;
        // 100 is passed unchanged unless the area's level info supplies its own rate.
        int attr_rate = 100;

        if (GameMode.CurGameMode == eGameMode.DestroyBattle)
        {
            monster_level = _entity_level;
        }
        else if(GameMode.CurGameMode == eGameMode.CrazyBattle)
        {
            monster_level = _entity_level;
        }
        else
        {

            LevelInfo monster_level_info = Level.GetLevelInfo(PlayerInfo.CurrentDifficultyAreaLevelId);
            if (monster_level_info != null)
            {
                // For example, entity level 3 in an area with base level 10 gives level 13.
                monster_level += monster_level_info.monster_base_level;
                attr_rate = monster_level_info.attr_rate;
            }
            else if (PlayerInfo.CurrentDifficultyAreaLevelId == 0)
            {
                //创建怪物角色
                monster_level = 1;
            }
            else
            {
                // A non-zero area id with no level info falls back to the maximum level.
                monster_level = (int)G_CONST.MAX_MONSTER_LEVEL;
            }

        }
        if (monster_level < 1)
        {
            monster_level = 1;
        }

        // At or above the cap, stats are taken at the maximum level and monster_level is clamped,
        // so the sign shows the cap.
        if (monster_level < G_CONST.MAX_MONSTER_LEVEL)
            EntityAttrData.SetEntityAttr(_attr_type, monster_level, attr_rate, this);
        else
        {
            //目前试玩版的关卡不支持更高级的怪物，设置成最高等级
            EntityAttrData.SetEntityAttr(_attr_type, (int)G_CONST.MAX_MONSTER_LEVEL,
                                                         attr_rate, this);
            monster_level = (int)G_CONST.MAX_MONSTER_LEVEL;

        }
        gameObject.GetComponent<UIMonsterHeadTopSign>().setbloodLevelName(monster_level, LanguageParser.TranslateLanguageID(entitly_name));
        // This defaults to the regular attack, and a bomb type replaces it with its own attack at
        // the same level.
        bomb_attack = attack;
        if(bomb_attr_type != -1)
        {
            EntityAttrData.GetEntityAttr(bomb_attr_type, monster_level, out bomb_attack);
        }

    }
}
