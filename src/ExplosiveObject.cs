/*
 * Spawns an explosion prefab once repeated calls to Explode wear durability down to zero, handing
 * it an attack value that Start looks up from the current difficulty level.
 */
using UnityEngine;

public class ExplosiveObject : MonoBehaviour
{
	private int attack = 0;
	public float range;
	public float durability;
	public Explosion explosionPrefab;
	[SerializeField]
	GameObject effect_bound;

	// Use this for initialization
	void Start ()
	{
		// If no level info is found, attack stays 0 and the explosion below is spawned without its
		// damage fields set.
		LevelInfo levelinfo = Level.GetLevelInfo (PlayerInfo.CurrentDifficultyAreaLevelId);
		if (levelinfo != null) {
			EntityAttrData.GetEntityAttr (91, levelinfo.level, out attack);
		}
	}

	private bool exploded = false;

	private void Explode ()
	{
		// Each call removes 5; durability 12 survives two calls (7, then 2) and explodes on the
		// third (-3).
		durability -= 5f;
		if (durability > 0f) {
			return;
		}

		if (!this.exploded && this.explosionPrefab != null) {
			Explosion explosion = null;
			if (this.effect_bound != null) {
				explosion = (Explosion)Instantiate (this.explosionPrefab, this.effect_bound.transform.position, Quaternion.identity);
			} else {
				explosion = (Explosion)Instantiate (this.explosionPrefab, base.transform.position, Quaternion.identity);
			}

			if (explosion != null && explosion != null && attack > 0) {
				explosion.bomb_source = -1;
				explosion.attack = this.attack;
				explosion.damageRange = this.range;
				explosion.bomb_from = -1;
			}
			this.exploded = true;
		}
		// The object is destroyed even when no prefab is assigned.
		Destroy (base.gameObject);
	}
}
