/*
 * Spawns an AutoSeekingMissile at the bind point and copies into it this launcher's attack and
 * range plus the launch point, target, angle and source id. It returns the missile, or null when
 * no missile prefab is set.
 */
using UnityEngine;

public class RocketLauncher : MonoBehaviour
{
    public AutoSeekingMissile missilePrefab;

    [HideInInspector]
    public int attack;

    [HideInInspector]
    public float range;

    public AutoSeekingMissile Launch(Vector3 target, Vector3 bind, float throwAngle, int uniqueid)
    {
        //发射炮弹
        if (missilePrefab != null)
        {
            AutoSeekingMissile missile = (AutoSeekingMissile)GameObject.Instantiate(missilePrefab, bind, Quaternion.identity);

            if (missile != null)
            {
                missile.launchPosition = bind;
                missile.seekingPosition = target;
                missile.attack = attack;
                missile.range = range;
                missile.firingAngle = throwAngle;
                // Outside PVP the source id is forced to 1, whatever the caller passes.
                missile.bomb_from = GameMode.IsPVP ? uniqueid : 1;
                return missile;
            }
        }

        return null;
    }
}
