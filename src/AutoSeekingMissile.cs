using UnityEngine;

/// <summary>
/// A thrown grenade or shell: flies from launchPosition to seekingPosition on the arc that
/// firingAngle gives (flat-ground range formula, the height difference spread evenly over the
/// flight) and, on landing, spawns its explosion with attack and range.
/// </summary>
public class AutoSeekingMissile : MonoBehaviour
{
    public Explosion explosion;
    public float firingAngle = 45f;
    public float gravity = 9.8f;

    [HideInInspector]
    public Vector3 launchPosition;
    [HideInInspector]
    public Vector3 seekingPosition;
    [HideInInspector]
    public int attack;
    [HideInInspector]
    public float range;
    /// <summary>
    /// Passed to the explosion: -1 a monster's bomb (it hurts the player), 1 the player's in PVE,
    /// the thrower's unique id in versus play.
    /// </summary>
    [HideInInspector]
    public int bomb_from;
    /// <summary>
    /// The thrower shows the landing warning itself.
    /// </summary>
    [HideInInspector]
    public bool bSelfHandleTossMark;

    private float flightTime;
    private float elapsed;
    private float speedUp;
    private bool exploded;

    void Start()
    {
        // A bomber's missile is only given its target: it starts where it was spawned.
        if (launchPosition == Vector3.zero)
            launchPosition = transform.position;

        Vector3 flat = seekingPosition - launchPosition;
        flat.y = 0f;
        float distance = flat.magnitude;
        float angle = Mathf.Clamp(firingAngle, 5f, 85f) * Mathf.Deg2Rad;
        // v0² = d·g / sin(2θ); the flight takes d / (v0·cosθ).
        float speed = Mathf.Sqrt(distance * gravity / Mathf.Sin(2f * angle));
        speedUp = speed * Mathf.Sin(angle);
        flightTime = distance > 0.01f ? distance / (speed * Mathf.Cos(angle)) : 0f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = Mathf.Min(elapsed, flightTime);
        float rate = flightTime > 0f ? t / flightTime : 1f;
        Vector3 position = Vector3.Lerp(launchPosition, seekingPosition, rate);
        position.y += speedUp * t - 0.5f * gravity * t * t;
        transform.position = position;

        if (elapsed >= flightTime)
            Explode();
    }

    void Explode()
    {
        if (exploded)
            return;
        exploded = true;

        if (explosion != null)
        {
            Explosion explosionObj = (Explosion)Instantiate(explosion, seekingPosition, Quaternion.identity);
            if (explosionObj != null)
            {
                // Without an attack the prefab keeps its own attack and range.
                if (attack > 0)
                {
                    explosionObj.attack = attack;
                    explosionObj.damageRange = range;
                }
                explosionObj.bomb_from = bomb_from;
            }
        }
        Destroy(gameObject);
    }
}
