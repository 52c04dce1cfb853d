/*
 * Moves an entity between path points and their holes using a NavMeshAgent that is enabled only
 * while moving. TryMove, or the id-based MoveToPathPoint, chooses a neighbour. prepareMove then
 * updates the left and right neighbour ids and path_point_a and path_point_b. The actual move is
 * deferred to the end of the frame: it takes a hole, releases the previous one, and starts the
 * agent at a speed scaled by the remaining distance. Update watches the distance and calls
 * onArrived when progress stalls near the goal. onArrived stops the agent, records the arrival
 * point and neighbours, turns the entity and notifies it. Born places the entity instantly and
 * goes through the same arrival step.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(NavMeshAgent))]
public class PathFinder : MonoBehaviour
{
    [HideInInspector] public NavMeshAgent navAgent;
    /// <summary>
    /// Base speed read in Awake and raised by the armor bonus for the player; StartMove multiplies
    /// it by a rate for each move.
    /// </summary>
    private float navSpeedNormal;
    [HideInInspector] public Entity entity;
    [HideInInspector] public Transform entityRoot;

    /// <summary>
    /// path_point_a is the point being moved to and path_point_b the one on the other side. After
    /// arrival a is the arrived point and b is 0; an interrupted stop zeroes both for entity types
    /// above BigNPC.
    /// </summary>
    [HideInInspector] public int path_point_a = 0;
    [HideInInspector] public int path_point_b = 0;

    [HideInInspector] public int last_move_target_path_point = 0;

    PathPoint moveEnd_PathPoint;
    PathPointHole moveEnd_Hole;
    [HideInInspector] public Vector3 moveEnd_Position;
    PathPoint lastArrive_PathPoint;
    PathPointHole lastArrive_Hole;

    /// <summary>
    /// 是否在移动中
    /// </summary>
    [HideInInspector] public bool isMoving = false;
    /// <summary>
    /// 是否是系统移动 系统会使用额外的机制来优化视觉表现
    /// </summary>
    private bool isSystemMove = false;

    /// <summary>
    /// 出生PathPoint
    /// </summary>
    public int bornPathPoint = -1;
    /// <summary>
    /// 左右两边可移动的PathPoint 0,1 => left, right
    /// </summary>
    [HideInInspector] public int[] moveDir_PathPointUniqueId = new int[2];

    /// <summary>
    /// A large value is used so that the first check in Update after a move starts can never count
    /// as an arrival.
    /// </summary>
    private float lastRemainingDistance = 1000000f;

    [HideInInspector] public bool isSyncRotation = true;

    /// <summary>
    /// 角色开枪朝向
    /// </summary>
    [HideInInspector] public int runFace = 1;
    /// <summary>
    /// 蹲下是否往左侧拐
    /// </summary>
    [HideInInspector] public int squatFace = -1;

    /// <summary>
    /// Passed to OccupyHole when a move target has no hole given.
    /// </summary>
    [HideInInspector] public int occupyHoleID = -1;

    void Awake()
    {
        this.navAgent = this.GetComponent<NavMeshAgent>();
        // The agent stays disabled until StartMove, so it does not drive the transform while the
        // entity is idle.
        this.navAgent.enabled = false;

        this.entity = this.GetComponent<Entity>();
        this.entityRoot = this.entity.transform;

        this.navSpeedNormal = this.navAgent.speed;

        if ((E_EntityType)entity.GetEntityType() == E_EntityType.Player && PlayerInfo_Armor.isInit)
        {
            // Example: a base speed of 3.5 with moveSpeedInc 0.2 becomes 4.2.
            this.navSpeedNormal *= ( 1f + PlayerInfo_Armor.armorAddition.moveSpeedInc );
            this.navAgent.speed = this.navSpeedNormal;
        }
    }

    void Start()
    {
        // -1 means the entity is placed some other way, for example by a direct call to Born.
        if (bornPathPoint != -1)
        {
            Born(bornPathPoint, -1);
        }
    }

    //设定到达目标点后停止
    void Update()
    {
        if (!GameManager.isPause && isMoving)
        {
            // Only x and z are compared. The destination is sent again when it is more than 0.1
            // off horizontally, which picks up changes made by SetMoveDestinationFromRemote.
            Vector3 a = this.navAgent.destination - this.moveEnd_Position;
            if (a.x * a.x + a.z * a.z > 0.01f)
            {
                this.navAgent.SetDestination(this.moveEnd_Position);
            }

            float remainingDistance = ( this.moveEnd_Position - this.transform.position ).sqrMagnitude;
            // Arrival needs the previous squared distance to be under 1, plus either a change of
            // under 0.01 since the last frame (progress has stalled) or a current squared distance
            // under 0.02. Example: 0.5 then 0.495 counts as arrived.
            if (this.lastRemainingDistance < 1f && ( Mathf.Abs(this.lastRemainingDistance - remainingDistance) < 0.01f || remainingDistance < 0.02f ))
            {
                this.lastRemainingDistance = 1000000f;
                this.isMoving = false;
                // Turns the entity over 10 frames.
                this.onArrived(10f, false);
            }
            else
            {
                this.lastRemainingDistance = remainingDistance;
            }
        }
    }

    private void onArrived(float delayFrames, bool isBorn)
    {
        if (this.isSystemMove)
        {
            entity.LeaveStoryMode();
            this.isSystemMove = false;
        }

        this.StopMove(true);

        // Only entity types above BigNPC record the arrival hole and neighbour ids. A neighbour id
        // of 0 means there is none, and TryMove treats that side as blocked.
        if ((E_EntityType)entity.GetEntityType() > E_EntityType.BigNPC)
        {
            this.lastArrive_PathPoint = this.moveEnd_PathPoint;
            this.lastArrive_Hole = this.moveEnd_Hole;

            this.path_point_a = this.moveEnd_PathPoint.uniqueID;
            this.path_point_b = 0;

            if (this.moveEnd_PathPoint.leftPathPoint != null)
            {
                this.moveDir_PathPointUniqueId[0] = this.moveEnd_PathPoint.leftPathPoint.uniqueID;
            }
            else
            {
                this.moveDir_PathPointUniqueId[0] = 0;
            }
            if (this.moveEnd_PathPoint.rightPathPoint != null)
            {
                this.moveDir_PathPointUniqueId[1] = this.moveEnd_PathPoint.rightPathPoint.uniqueID;
            }
            else
            {
                this.moveDir_PathPointUniqueId[1] = 0;
            }
        }

        this.squatFace = this.moveEnd_Hole.squatFaceRight ? -1 : 1;
        // The entity ends facing opposite to the hole's forward direction.
        this.StartCoroutine(this.AdjustRotation(delayFrames, -this.moveEnd_Hole.transform.forward));
        this.entity.OnMoveArrived(isBorn, this.moveEnd_Hole);

        if ((E_EntityType)entity.GetEntityType() == E_EntityType.Player)
        {
            // Example: a delayFrames of 10 gives (10 + 1) × 0.034 = 0.374, which is passed to the
            // point for the player only.
            this.moveEnd_PathPoint.ArrivedPathPoint((delayFrames + 1f) * 0.034f, this);
        }
    }

    public void MoveToPathPoint(PathPoint _targetPathPoint, PathPointHole _targetHole, bool runFaceRight, Vector3 from_position, bool is_user_action)
    {
        this.isSystemMove = !is_user_action;

        //如果跳跃任务点或远程移动，目标点可能没有指定hole，这里点找一个自由点位
        _targetHole = _targetHole != null ? _targetHole : _targetPathPoint.OccupyHole(this.occupyHoleID);

        // The previously held hole is released only after the new hole has been chosen.
        if (this.lastArrive_PathPoint != null)
        {
            this.lastArrive_PathPoint.LeaveHole(this.lastArrive_Hole);
        }
        this.lastArrive_PathPoint = null;
        this.lastArrive_Hole = null;

        this.moveEnd_PathPoint = _targetPathPoint;
        this.moveEnd_Hole = _targetHole;
        this.moveEnd_Position = _targetHole.transform.position;

        //控制应该播放怎么样的移动动画
        float magnitude1 = (this.moveEnd_Position - from_position).sqrMagnitude;
        float magnitude2 = (this.moveEnd_Position - this.transform.position).sqrMagnitude;
        this.runFace = runFaceRight ? -1 : 1;
        this.entity.Move(this.path_point_a, this.path_point_b, is_user_action);
        this.StartMove(Mathf.Sqrt(magnitude2 / magnitude1));
    }

    public void MoveToPathPoint(int pathPointUniqueID, int holeUniqueID, Vector3 from_position, bool is_user_action)
    {
        PathPoint _targetPathPoint = PathPoint.GetPathPointByUniqueID(pathPointUniqueID);
        PathPointHole _targetHole = _targetPathPoint.OccupyHole(holeUniqueID);
        // runFaceRight is true when the target is the right neighbour of the current end point.
        bool runFaceRight = (moveEnd_PathPoint.rightPathPoint == _targetPathPoint);

        // For entity types above BigNPC, the target comes from prepareMove using the stored
        // neighbour ids. Both branches pass null as the hole, so MoveToPathPoint picks the hole
        // again through occupyHoleID.
        if ((E_EntityType)entity.GetEntityType() > E_EntityType.BigNPC)
        {
            this.StartCoroutine(this.delayMoveAtFrameEnd( this.prepareMove(runFaceRight), null, runFaceRight, from_position, true ));
        }
        else
        {
            this.StartCoroutine(this.delayMoveAtFrameEnd(_targetPathPoint, null, runFaceRight, from_position, true));
        }
    }

    IEnumerator AdjustRotation(float delayFrames, Vector3 look)
    {
        look.y = 0;
        Quaternion nowRotation = this.entityRoot.rotation;
        Quaternion targetRotation = Quaternion.LookRotation(look);

        float i = 0f;
        // i is compared before being incremented, so an integer delayFrames of 10 runs 10 steps
        // with blend 0.1 up to 1.0, and 0 runs none and snaps straight to the target.
        while (i++ < delayFrames)
        {
            this.entityRoot.rotation = Quaternion.Lerp(nowRotation, targetRotation, i / delayFrames);
            yield return null;
        }
        this.entityRoot.rotation = targetRotation;
        // Rotation sync is turned back on only after the turn completes.
        this.isSyncRotation = true;
        yield return null;
    }

    public void Born(int pathPointUniqueID, int holeUniqueID)
    {
        this.isMoving = false;
        this.isSyncRotation = true;
        this.lastRemainingDistance = 1000000f;

        PathPoint _targetPathPoint = PathPoint.GetPathPointByUniqueID(pathPointUniqueID);
        PathPointHole _targetHole = _targetPathPoint.OccupyHole(holeUniqueID);

        this.moveEnd_PathPoint = _targetPathPoint;
        this.moveEnd_Hole = _targetHole;
        this.moveEnd_Position = _targetHole.transform.position;
        this.transform.position = this.moveEnd_Position;
        if (this.moveEnd_PathPoint.targetPathPoint != null)
        {
            this.last_move_target_path_point = this.moveEnd_PathPoint.targetPathPoint.uniqueID;
        }
        // A delay of 0 applies the final facing immediately.
        this.onArrived(0f, true);
    }

    public bool TryMove(bool moveRight)
    {
        if (moveRight)
        {
            //当前可以移动的对象是右侧对象
            if (this.moveDir_PathPointUniqueId[1] != 0)
            {
                // A move is allowed when idle, or when already heading to a point other than this
                // neighbour, so repeated presses toward the same point are ignored.
                if (!this.isMoving || (this.moveEnd_PathPoint != null && this.moveEnd_PathPoint.uniqueID != this.moveDir_PathPointUniqueId[1]))
                {
                    this.StartCoroutine(this.delayMoveAtFrameEnd(this.prepareMove(true), null, true, this.transform.position, true));
                    return true;
                }
            }
        }
        else
        {
            //当前可以移动的对象是左侧对象
            if (this.moveDir_PathPointUniqueId[0] != 0)
            {
                if (!this.isMoving || ( this.moveEnd_PathPoint != null && this.moveEnd_PathPoint.uniqueID != this.moveDir_PathPointUniqueId[0] ))
                {
                    this.StartCoroutine(this.delayMoveAtFrameEnd(this.prepareMove(false), null, false, this.transform.position, true));
                    return true;
                }
            }
        }
        return false;
    }

    IEnumerator delayMoveAtFrameEnd(PathPoint _targetPathPoint, PathPointHole _targetHole, bool runFaceRight, Vector3 from_position, bool is_user_action)
    {
        // The move waits until the end of the frame before it is applied.
        yield return new WaitForEndOfFrame();
        MoveToPathPoint(_targetPathPoint, _targetHole, runFaceRight, from_position, is_user_action);
    }

    //返回目标点
    private PathPoint prepareMove(bool moveRight)
    {
        if (moveRight)
        {
            PathPoint prepareGoPathPoint = PathPoint.GetPathPointByUniqueID(this.moveDir_PathPointUniqueId[1]);
            if (prepareGoPathPoint.leftPathPoint != null)
            {
                this.moveDir_PathPointUniqueId[0] = prepareGoPathPoint.leftPathPoint.uniqueID;
            }
            else
            {
                //横板的起点没有左侧路径，预防数据不正确导致程序获取不到路径点而卡死
                this.moveDir_PathPointUniqueId[0] = 0;
            }

            // Stopping with false clears path_point_a and path_point_b for entity types above
            // BigNPC; they are set again on the next lines.
            if (this.isMoving)
            {
                this.StopMove(false);
            }

            this.path_point_a = this.moveDir_PathPointUniqueId[1];
            this.path_point_b = this.moveDir_PathPointUniqueId[0];
            this.last_move_target_path_point = this.path_point_a;
            return prepareGoPathPoint;
        }
        else
        {
            PathPoint prepareGoPathPoint = PathPoint.GetPathPointByUniqueID(this.moveDir_PathPointUniqueId[0]);
            if (prepareGoPathPoint.rightPathPoint != null)
            {
                this.moveDir_PathPointUniqueId[1] = prepareGoPathPoint.rightPathPoint.uniqueID;
            }
            else
            {
                //横板的终点没有右侧路径，预防数据不正确导致程序获取不到路径点而卡死
                this.moveDir_PathPointUniqueId[1] = 0;
            }

            if (this.isMoving)
            {
                this.StopMove(false);
            }

            this.path_point_a = this.moveDir_PathPointUniqueId[0];
            this.path_point_b = this.moveDir_PathPointUniqueId[1];
            this.last_move_target_path_point = this.path_point_a;
            return prepareGoPathPoint;
        }
    }

    //设定移动状态
    private void StartMove(float speed_rate)
    {
        float speed = this.navSpeedNormal * speed_rate;
        this.navAgent.speed = speed;
        this.navAgent.enabled = true;
        this.navAgent.destination = moveEnd_Position;
        this.navAgent.updateRotation = true;
        this.navAgent.updatePosition = true;
        this.lastRemainingDistance = 1000000f;
        this.isMoving = true;
        this.isSyncRotation = false;

        if (this.isSystemMove && (E_EntityType)entity.GetEntityType() == E_EntityType.Player)
        {
            // Example: 6 units at speed 3 gives a camera turn of 2.1 seconds.
            float duration = ( this.moveEnd_Position - this.navAgent.transform.position ).magnitude / speed + 0.1f;
            PlayerController.Instance.playerCamera.SetupReferForward(moveEnd_Hole.transform.forward, duration);
        }
    }

    //is_move_arrived : 是否是到达目标点
    public void StopMove(bool is_move_arrived)
    {
        // Does nothing when the entity is not moving and the agent is already disabled.
        if (this.isMoving || this.navAgent.enabled)
        {
            if (!is_move_arrived && (E_EntityType)entity.GetEntityType() > E_EntityType.BigNPC)
            {
                this.path_point_a = 0;
                this.path_point_b = 0;
            }
            this.isSystemMove = false;
            this.isMoving = false;
            this.navAgent.updatePosition = false;
            this.navAgent.updateRotation = false;
            this.navAgent.speed = 0.0f;
            if (this.navAgent.enabled)
            {
                this.navAgent.Stop(true);
                this.navAgent.enabled = false;
            }
        }
    }

    //from remote
    public void SetMoveDestinationFromRemote(Vector3 position)
    {
        // While moving, Update sends this position to the agent on the next frame.
        this.moveEnd_Position = position;
    }

    //from remote
    public void SetPathPointFromRemote(int path_point_1, int path_point_2)
    {
        this.path_point_a = path_point_1;
        this.path_point_b = path_point_2;
    }

    /// <summary>
    /// 返回逻辑点 真正的点需要进一步通过PathPoint.GetPathPointByUniqueID() 才能找到
    /// </summary>
    /// <returns></returns>
    public int GetLeftPathPoint()
    {
        // 0 means there is no neighbour on that side.
        return this.moveDir_PathPointUniqueId[0];
    }
    /// <summary>
    /// 返回逻辑点 真正的点需要进一步通过PathPoint.GetPathPointByUniqueID() 才能找到
    /// </summary>
    /// <returns></returns>
    public int GetRightPathPoint() { return this.moveDir_PathPointUniqueId[1]; }
}
