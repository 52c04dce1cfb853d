using UnityEngine;

/// <summary>
/// An explosive in the level (barrel, fuel tank). Player shots send it "OnDamage"; once the damage
/// has used up its durability it blows up with attack and range. In versus play shots are not sent:
/// the object is registered with RTData under uniqueID and the shooter reports that id.
/// </summary>
public class ExplosionSource : MonoBehaviour
{
    public int uniqueID;
    public float durability = 1f;
    public int attack;
    public float range;
    public Explosion explosionPrefab;

    private bool exploded;

    void Start()
    {
        if (GameMode.IsPVP)
            RTData.Instance.AddExplosion(uniqueID, this);
    }

    void OnDestroy()
    {
        if (GameMode.IsPVP && RTData.Instance != null)
            RTData.Instance.RemoveExplosion(uniqueID);
    }

    void OnDamage(AttackInfo info)
    {
        if (exploded || info == null || info.char_attr == null)
            return;

        durability -= CharacterAttribute.CalculateDamage(info, 1) * info.damageCoefficient;
        if (durability > 0f)
            return;

        exploded = true;
        if (explosionPrefab != null)
        {
            Explosion explosion = (Explosion)Instantiate(explosionPrefab, transform.position, Quaternion.identity);
            explosion.attack = attack;
            explosion.damageRange = range;
            // Set off by the player: his bomb (bomb_from 1) spares the player and his allies.
            explosion.bomb_from = 1;
        }
        Destroy(gameObject);
    }
}
