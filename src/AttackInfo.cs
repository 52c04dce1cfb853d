using UnityEngine;

/// <summary>
/// One hit, sent with "OnDamage"/"OnHit" to the target. The receiver works out weaponDamage from
/// char_attr (the attacker's attack, penetration and critical rate) and its own defence, then scales
/// it by damageCoefficient (range fall-off of the player's shot).
/// </summary>
public class AttackInfo
{
    public CharacterAttribute char_attr;
    public GameObject damageSource;
    public GameObject hitTarget;
    public Vector3 hitPosition;
    public Vector3 hitNormal;
    public Vector3 hitDirection;
    public HitPart hitPart = HitPart.Body;
    public float weaponDamage;
    public float damageCoefficient = 1.0f;
    public bool closeAttack;

    /// <summary>
    /// The player's shot: hit_target is the enemy the collider belongs to, direction the fire
    /// direction and damage_coefficient the range fall-off (1 inside the effective range).
    /// </summary>
    public static AttackInfo BuildAttackInfo_PlayerAttack(CharacterAttribute attacker, RaycastHit hit, HitPart hit_part, GameObject hit_target, Vector3 direction, float damage_coefficient = 1.0f)
    {
        AttackInfo info = Build(attacker, hit, hit_target);
        info.hitPart = hit_part;
        info.hitDirection = direction.normalized;
        info.damageCoefficient = damage_coefficient;
        return info;
    }

    /// <summary>
    /// A monster's attack on the body. The direction runs from the attacker to the hit point; a
    /// close (melee) attack has no ray, so it runs along the attacker's forward axis.
    /// </summary>
    public static AttackInfo BuildAttackInfo_MonsterAttack(CharacterAttribute attacker, RaycastHit hit, GameObject hit_target = null, bool close_attack = false)
    {
        AttackInfo info = Build(attacker, hit, hit_target);
        info.closeAttack = close_attack;
        if (attacker != null)
        {
            info.hitDirection = close_attack ? attacker.transform.forward : (hit.point - attacker.transform.position).normalized;
        }
        return info;
    }

    static AttackInfo Build(CharacterAttribute attacker, RaycastHit hit, GameObject hit_target)
    {
        AttackInfo info = new AttackInfo();
        info.char_attr = attacker;
        info.damageSource = attacker != null ? attacker.gameObject : null;
        info.hitTarget = hit_target;
        info.hitPosition = hit.point;
        info.hitNormal = hit.normal;
        return info;
    }
}
