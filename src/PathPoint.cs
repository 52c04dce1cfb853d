/*
 * Keeps every live PathPoint in a static registry, filled on Awake and emptied on OnDestroy, and
 * uses it for lookup by uniqueID and for broadcasting kill events. Arriving at a point, or killing
 * the last listed enemy, sends the player's PathFinder on to targetPathPoint after a delay, but
 * only outside PVP. Holes register themselves with their point, and OccupyHole and LeaveHole keep
 * a per-hole occupant count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 　时间节点（发布者）
/// </summary>
[ExecuteInEditMode]
public class PathPoint : MonoBehaviour
{
    public PathPoint leftPathPoint;
    public PathPoint rightPathPoint;
    public TargetPathPointCondition condTargetPathPoint;
    public PathPoint targetPathPoint;
    public bool runTargetFaceRight = true;
    public Transform targetTransform;

    /// <summary>
    /// Shared by all instances; because of ExecuteInEditMode, instances created in the editor
    /// register here too.
    /// </summary>
    static List<PathPoint> pathPointList = new List<PathPoint>();

    public List<string> enemyToKill;
    /// <summary>
    /// GetPathPointByUniqueID returns the first match in registration order, so points sharing an
    /// ID resolve to the earliest registered one.
    /// </summary>
    public int uniqueID = -1;

    public static PathPoint GetPathPointByUniqueID(int uniqueID)
    {
        foreach (PathPoint pathPoint in pathPointList)
        {
            if (pathPoint.uniqueID == uniqueID)
            {
                return pathPoint;
            }
        }
        return null;
    }

    void Awake()
    {
        pathPointList.Add(this);
    }

    void OnDestroy()
    {
        pathPointList.Remove(this);
    }

    /// <summary>
    /// Created by the field initializer, so a hole whose Awake runs before this point's Awake can
    /// still register.
    /// </summary>
    List<HoleInfo> holeList = new List<HoleInfo>();

    class HoleInfo
    {
        public PathPointHole hole;
        /// <summary>
        /// Occupant count, not a flag: 0 means free and any positive value means taken.
        /// </summary>
        public int empty;
    }

    //自然到达触发器
    public void ArrivedPathPoint(float delayTime, PathFinder _finder)
    {
        // A KillEnemy point whose list is already empty advances on arrival; otherwise advancing
        // waits until HandlerKillEnermiesShowEvent removes the last ID.
        if (condTargetPathPoint == TargetPathPointCondition.Arrived || (condTargetPathPoint == TargetPathPointCondition.KillEnemy && enemyToKill.Count == 0))
        {
            GoTargetPathPoint(delayTime, _finder);
        }

        if (PlayerController.Instance.armorShieldEffectObj != null && targetTransform != null)
        {
            PlayerController.Instance.armorShieldEffectObj.transform.rotation = targetTransform.rotation;
        }

        if (LevelManager.Inst != null)
        {
            LevelManager.Inst.OnArrived(uniqueID);
        }
        // Rebuilt on every arrival and passed with this GameObject to TeachController.
        List<StepInfo> steps = new List<StepInfo>();
        steps.Add(new StepInfo(E_Teach.useGrenades, "出生"));
        steps.Add(new StepInfo(E_Teach.useGrenades, "指引点击手雷技能"));
        steps.Add(new StepInfo(E_Teach.useRPG, "出生"));
        steps.Add(new StepInfo(E_Teach.useRPG, "指引点击RPG技能"));
        steps.Add(new StepInfo(E_Teach.useSniperRifle, "出生"));
        steps.Add(new StepInfo(E_Teach.useSniperRifle, "指引点击换枪")); 
        steps.Add(new StepInfo(E_Teach.useUAV, "出生"));
        steps.Add(new StepInfo(E_Teach.useUAV, "指引点击UAV技能"));
        TeachController.ExecutionNextStep(steps, gameObject);
    }

    IEnumerator DelayGoTargetPathPoint(float delayTime, PathFinder _finder)
    {
        yield return new WaitForSeconds(delayTime);
        // Runs only after the delay and starts the move from the finder's position at that moment.
        _finder.MoveToPathPoint(targetPathPoint, null, runTargetFaceRight, _finder.transform.position, false);

        //PVM模式下，除非玩家第一次出生时，否则走到路径点后有新的进度产生后，就要触发PlayerSoundEffects上提示进度信息的事件：
        if (_finder.bornPathPoint != uniqueID)
        {
            PlayerSoundEffects player_sound_effects = _finder.GetComponent<PlayerSoundEffects>();
            if (player_sound_effects != null)
            {
                player_sound_effects.On_PVM_Story_AdvanceNext();
            }
        }
    }

    //非自然到达触发器
    public void GoTargetPathPoint(float delayTime, PathFinder _finder)
    {
        // In PVP nothing happens: no story mode and no move.
        if (GameMode.IsPVP == false)
        {
            _finder.entity.EnterStoryMode();
            StartCoroutine(DelayGoTargetPathPoint(delayTime, _finder));
        }
    }

    bool HandlerKillEnermiesShowEvent(string monster_unique_id)
    {
        if (condTargetPathPoint.Equals(TargetPathPointCondition.KillEnemy) == false)
        {
            return false;
        }

        if (enemyToKill.Contains(monster_unique_id) == false)
        {
            return false;
        }

        // Each ID counts once, so a repeated kill is no longer contained and returns false.
        // Example: with {"a","b"}, killing "a" leaves a count of 1 and returns false; killing "b"
        // leaves 0, advances and returns true.
        enemyToKill.Remove(monster_unique_id);
        if (enemyToKill.Count == 0 )
        {
            // Uses the player's pathfinder and skips the advance if it is already moving; the AI
            // event is still sent.
            if(!PlayerController.Instance.pathFinder.isMoving)
            {
                GoTargetPathPoint(1.0f, PlayerController.Instance.pathFinder);
            }
            if(AISystem.Instance != null)
            {
                AISystem.Instance.OnEvent(new AIEvent(AIEventID.ShouldAdvacne));
            }
          
            return true;
        }

        return false;
    }

    public bool HandlerEvent(PathPointEventType eventType, string monster_unique_id)
    {
        if (eventType == PathPointEventType.KillEnermies)
        {
            return HandlerKillEnermiesShowEvent(monster_unique_id);
        }
       
        return false;
    }

    public static void OnEvent(PathPointEventType eventType, string monster_unique_id)
    {
        if (eventType == PathPointEventType.KillEnermies)
        {
            // Every registered point receives the kill and the return values are ignored, so one
            // ID can drain lists on several points.
            foreach (PathPoint pathPoint in pathPointList)
            {
                pathPoint.HandlerEvent(eventType, monster_unique_id);
            }
        }
    }


    public void registerHole(PathPointHole hole)
    {
        HoleInfo holeInfo = new HoleInfo();
        holeInfo.hole = hole;

        holeInfo.empty = 0;

        holeList.Add(holeInfo);
    }

    //占领一个站位
    public PathPointHole OccupyHole(int holeUniqueID)
    {
        //不指定，寻找空闲站位
        if (holeUniqueID == -1)
        {
            // Only free holes are chosen, the first in registration order, and its count is set to
            // 1.
            foreach (HoleInfo holeInfo in holeList)
            {
                if (holeInfo.empty == 0)
                {
                    holeInfo.empty = 1;
                    return holeInfo.hole;
                }
            }
        }
        //指定站位
        else
        {
            foreach (HoleInfo holeInfo in holeList)
            {
                if (holeInfo.hole.uniqueID == holeUniqueID)
                {
                    // Increments even when the hole is already taken, so several occupants can
                    // share one requested hole.
                    holeInfo.empty += 1;
                    return holeInfo.hole;
                }
            }
        }

        //没有找到，分配第一个站位
        HoleInfo tmp = holeList[0];
        tmp.empty += 1;
        return tmp.hole;
    }

    //离开一个站位
    public void LeaveHole(PathPointHole hole)
    {
        foreach (HoleInfo holeInfo in holeList)
        {
            if (holeInfo.hole == hole)
            {
                // Clamped at 0 so extra leaves cannot drive the count negative.
                holeInfo.empty -= 1;
                if (holeInfo.empty < 0)
                {
                    holeInfo.empty = 0;
                }
            }
        }
    }
    /// <summary>
    /// Mean of the hole positions; for holes at (0,0,0) and (2,0,4) the result is (1,0,2). It
    /// expects at least one registered hole.
    /// </summary>
    public Vector3 GetBattlePropPosition()
    {
        Vector3 pos = Vector3.zero;
        foreach (HoleInfo holeInfo in holeList)
        {
            pos += holeInfo.hole.transform.position;
        }
        return pos / holeList.Count;
    }
}
