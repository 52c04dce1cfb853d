/*
 * Extends the idle behavior so that each frame in which no active child remains under
 * GameManager's enemy root, it raises AllEnemiesDied on its controller.
 */
using UnityEngine;

public class BehaviorCoverIdle : BehaviorIdle
{

    public override void Update()
    {
        base.Update();

        if (IsAllEnemiesDied() && aiController != null)
        {
            aiController.OnTrigger(BehaviorTriggerType.AllEnemiesDied);
        }

    }

    private bool IsAllEnemiesDied()
    {
        GameObject enemyRoot = GameManager.Instance.EnemyRootNode;
        // A missing root or a root with no children counts as all enemies dead; one child active
        // in the hierarchy counts as alive.
        if (enemyRoot == null)
        {
            return true;
        }

        Transform trans = enemyRoot.transform;
        int childNum = trans.childCount;

        if (childNum == 0)
        {
            return true;
        }

        for ( int i = 0; i < childNum; ++i )
        {
            Transform tChild = trans.GetChild(i);
            if ( tChild != null && tChild.gameObject.activeInHierarchy == true )
            {
                return false;
            }
        }
        return true;
    }
}
