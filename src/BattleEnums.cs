/// <summary>
/// Where a shot landed. Body is 0, the default of a serialized hit part. Mission configs store the
/// number (killPart), where All matches any part.
/// </summary>
public enum HitPart
{
    Body = 0,
    Head = 1,
    All = 2,
}

/// <summary>
/// Kind of a battle entity. Entity.GetEntityType() returns the number: the player 1, a versus dummy
/// 2; monster kinds come after BigNPC. Task and mission configs store the number; EntityType_All (-1)
/// there matches any kind, and Unknown kills (e.g. called-in monsters) are not counted.
/// </summary>
public enum E_EntityType
{
    EntityType_All = -1,
    EntityType_Unknown = 0,
    Player = 1,
    BigNPC = 2,
    EntityType_Sniper = 3,
    EntityType_Grenadeer = 4,
    EntityType_Gunner = 5,
    EntityType_MachineGunner = 6,
    EntityType_Healer = 7,
    EntityType_Missileer = 8,
    EntityType_Zombie = 9,
    EntityType_Turret = 10,
    EntityType_Player = 11,
    EntityType_Tank = 12,
    EntityType_Machine = 13,
    EntityType_Boss = 14,
}

/// <summary>
/// What makes an AI controller leave its current behaviour for the one its trigger list names.
/// </summary>
public enum BehaviorTriggerType
{
    Other = 0,
    Done,
    Cancel,
    BeAttack,
    BeAttackBadly,
    BeComboAttack,
    BeConcealedBodyAttack,
    EncounterEnemies,
    NotFoundEnemies,
    AllEnemiesDied,
    AttackTargetAppears,
    AttackTargetDisappear,
    FoundAlliesDied,
    NotFoundAlliesDied,
}

/// <summary>
/// Events that AISystem and the damage receivers send to the AI controllers and their behaviours.
/// </summary>
public enum AIEventID
{
    ReceiveDamage = 0,
    ReceiveComboDamage,
    ReceiveSingleStrongDamage,
    UnitBeHitToTheGround,
    UnitMove,
    UnitAppears,
    UnitDisappear,
    UnitOutOfSightRange,
    UnitStealth,
    UnitDie,
    UnitDead,
    Dead,
    TargetDead,
    TargetDisappeared,
    EnemyDied,
    AlliesDied,
    DeleteEnemy,
    DestoryMyself,
    CallCompanion,
    ShouldAdvacne,
    Interupt,
    ShotSound,
    DamageSound,
    RicochetSound,
}

/// <summary>
/// Body kind of an AI unit (serialized on AIBase). Units of the same kind pass events to each
/// other; drones (UAV) are handled apart.
/// </summary>
public enum AIType
{
    HUMAN = 0,
    UAV,
}

/// <summary>
/// State of the running level. NearlyCompleted: the main goal is reached and the level ends once the
/// finishing blow has played.
/// </summary>
public enum MissionState
{
    Progressing = 0,
    NearlyCompleted,
    Completed,
    Failed,
}

/// <summary>
/// The player's battle inputs, checked by PlayerController.OnUserBattleAction. Shoot is the fire
/// button going down, the same as Shoot_Begin.
/// </summary>
public enum EUserBattleAction
{
    Shoot_Begin = 0,
    Shoot = Shoot_Begin,
    Shoot_End,
    Move_Left,
    Move_Right,
    Squat,
    ReloadGun,
    ChangeGun,
    Skill_Grenade,
    Throw_Grenade,
    Skill_Rpg,
    Throw_Rpg,
    Skill_Heal,
    Skill_Invisible,
    Skill_SpeedDown,
    MaxArmor,
    MaxStrong,
    DefensiveArmor,
    UAV,
}

/// <summary>
/// Why the player's body is hidden; each reason is its own bit, so the body shows again only when
/// every reason is lifted.
/// </summary>
public enum HidePlayerReason
{
    SniperAim = 1,
    FocusTargetGoStage = 2,
}

/// <summary>
/// Bits of PlayerController.nDisableUserInput.
/// </summary>
public enum DisableUserInput
{
    Story = 1,
    SyncEnterGame = 2,
    LevelAnimation = 4,
}

/// <summary>
/// The player camera's update modes; Count sizes the table that holds one of each.
/// </summary>
public enum E_CameraUpdateMode
{
    Normal = 0,
    SetupReferForward,
    Focus,
    Animation,
    Count,
}

/// <summary>
/// Events a path point reacts to. A monster's death (KillEnemy) is the kill a path point waits
/// for (KillEnermies).
/// </summary>
public enum PathPointEventType
{
    KillEnermies = 0,
    KillEnemy = KillEnermies,
}

/// <summary>
/// What the local player tells the versus battle (RTData.Sync).
/// </summary>
public enum RT_SYNC
{
    RT_SYNC_RunAway = 0,
    RT_SYNC_Shield,
    RT_SYNC_SwitchWeapon,
    RT_SYNC_LoadingTheGun,
    RT_SYNC_RoleStandUp,
}

/// <summary>
/// Index into RPGBattle.audioClips.
/// </summary>
public enum RPGAudioIndex
{
    RPG_AUDIO_DEPLOY = 0,
    RPG_AUDIO_FIRE = 1,
}

/// <summary>
/// Which attribute component a crazy-battle monster carries (CrazyBattle m_AIType).
/// </summary>
public enum C_AICharacterAttributeType
{
    AICharacterAttribute = 0,
    AICharacterAttributeSmart = 1,
}

/// <summary>
/// Kill way / bomb source of a monster's own blast. Non-player kill ways are negative (-1, -5 ...).
/// </summary>
public enum BombType
{
    Bomb_Spider = -2,
}

/// <summary>
/// Bomb sources that Explosion filters its targets by (Explosion.bomb_source, -1 when none).
/// </summary>
public enum eWeaponType
{
    Mech = 1,
    Airplane = 2,
}

/// <summary>
/// Weapon sub type reported for a kill that no player weapon made; mission configs use 9 for
/// "any kill way".
/// </summary>
public enum eWeaponSubType
{
    NoWeaponSubType = 9,
}

/// <summary>
/// Story difficulty ids (1 based, as PlayerInfo numbers them).
/// </summary>
public enum eDifficultyLevel
{
    DifficultyLevelType_Normal = 1,
}

/// <summary>
/// Values the AI behaviours put into their Animator integer parameters; NULL leaves the state.
/// </summary>
public enum AnimationState
{
    NULL = 0,
    IDLE,
    IDLEFLY,
    CROUCH,
    LEFTCROUCH,
    RIGHTCROUCH,
    FRONT,
    LEFTTORIGHT,
    RIGHTTOLEFT,
}

/// <summary>
/// Index into GameResConfig.assetFoldList; UI pieces are prefabs ("Prefab/GameObject").
/// </summary>
public enum AssetFold
{
    AF_UITOP = 3,
}

/// <summary>
/// Index into GameResConfig.assetFoldList; weapon models are prefabs ("Prefab/GameObject").
/// </summary>
public enum E_AssetFoldList
{
    ASSET_WEAPON_MODE = 3,
}

/// <summary>
/// The two camps of a versus battle (the red team is 1, the blue team 2).
/// </summary>
public enum E_CAMP_ID
{
    PVE_PLAYER1 = 1,
    PVE_ENEMY = 2,
}

/// <summary>
/// Object tags the battle code compares with.
/// </summary>
public static class GameTags
{
    public const string Player = "Player";
    public const string Allies = "Allies";
}

/// <summary>
/// Skill ids of the skill_template config (2 is the first-aid kit, 4 the grenade launcher, 8 the RPG).
/// </summary>
public static class SKILL_TYPE
{
    public const int ROCKET_LAUNCHER = 4;
}

/// <summary>
/// Attribute ids of the EntityAttrData config.
/// </summary>
public static class AttriType
{
    /// <summary>Attack of the grenade (rocket) launcher, as LaunchRocket reads it.</summary>
    public const int MAGIC_POWER = 92;
}
