/*
 * Runs the camera as a set of swappable modes. Each mode reports its enum value, has Enter and
 * Leave hooks, and is stepped by Update with the frame time; Update returns true once the mode has
 * finished. One mode turns the camera from a start forward to a reference forward over a set time.
 * One runs a focus sequence: it narrows the field of view onto a target while the player is
 * hidden, shows the player again, then widens the view and ends story mode. The last mode does
 * nothing and reports itself finished at once.
 */
using UnityEngine;

abstract class I_CameraUpdateMode
{
    public abstract E_CameraUpdateMode GetUpdateMode();

    public abstract void Enter();
    public abstract void Leave();

    //Done?
    public abstract bool Update(float delta_time);
}

/// <summary>
/// Does nothing until Init arms it; before that, is_on is false and Update returns true straight
/// away.
/// </summary>
class C_CameraUpdateMode_SetupReferForward : I_CameraUpdateMode
{
    PlayerCamera player_camera;

    float time_to_rotate;
    Vector3 refer_forward;
    Vector3 start_forward;

    bool is_on;
    float passed_time;

    public C_CameraUpdateMode_SetupReferForward(PlayerCamera _player_camera)
    {
        this.is_on = false;
        this.player_camera = _player_camera;
    }

    /// <summary>
    /// Calling Init again restarts the turn from passed_time 0 with the new vectors, even if a turn
    /// is still running.
    /// </summary>
    public void Init(float _time_to_rotate, Vector3 _refer_forward, Vector3 _start_forward)
    {
        this.time_to_rotate = _time_to_rotate;
        this.refer_forward = _refer_forward;
        this.start_forward = _start_forward;
        this.is_on = true;
        this.passed_time = 0.0f;
    }

    public override E_CameraUpdateMode GetUpdateMode()
    {
        return E_CameraUpdateMode.SetupReferForward;
    }

    public override void Enter()
    {
    }

    public override void Leave()
    {
    }

    public override bool Update(float delta_time)
    {
        if (this.is_on)
        {
            // t starts at 1, so a zero or negative time_to_rotate snaps straight to refer_forward
            // in a single frame and finishes.
            float t = 1.0f;
            if (this.time_to_rotate > 0.0f)
            {
                this.passed_time += delta_time;
                if (this.passed_time < this.time_to_rotate)
                {
                    // Example: with time_to_rotate 0.5, after frames totalling 0.2 seconds t is
                    // 0.4, so the camera faces 40% of the way from start_forward to refer_forward;
                    // once passed_time reaches 0.5, t stays 1 and is_on clears.
                    t = this.passed_time / this.time_to_rotate;
                }
                else
                {
                    this.is_on = false;
                }
            }
            else
            {
                this.is_on = false;
            }

            this.player_camera.UpdateCamera_Quaternion(Quaternion.LookRotation(Vector3.Lerp(this.start_forward, this.refer_forward, t)));

            if (!this.is_on)
            {
                // The rotation clamp is reset only on the last frame, after the final rotation has
                // been applied.
                this.player_camera.ResetRotationClamp();
            }

            this.player_camera.UpdateAdvanceAndFOV(delta_time);

            return ( !this.is_on );
        }

        return true;
    }
}

/// <summary>
/// status drives the focus sequence: 1 is zooming in, 2 is holding, 3 is zooming out, and 0 is
/// finished.
/// </summary>
class C_CameraUpdateMode_Focus : I_CameraUpdateMode
{
    PlayerCamera player_camera;
    PlayerController player_ctrl;

    Transform focusTarget;
    Vector3 focusPosition = Vector3.zero;

    public float focusComeTime = 0.5f;
    public float focusKeepTime = 2.5f;
    public float focusRecoverTime = 0.5f;
    public float focusFOV = 5f;

    private int status;
    private float passed_time;

    private float startFOV = 5f;
    private float toFov = 5f;

    public C_CameraUpdateMode_Focus(PlayerCamera _player_camera, PlayerController _player_ctrl)
    {
        this.player_camera = _player_camera;
        this.player_ctrl = _player_ctrl;
    }

    /// <summary>
    /// Only stores the parameters. Update reads them from the next frame on, so they must be set
    /// before the mode starts running.
    /// </summary>
    public void FocusTargteGoStageStart(Transform _focusTarget, Vector3 _focusPosition, float _focusComeTime, float _focusKeepTime, float _focusRecoverTime, float _focusFOV)
    {
        this.focusTarget = _focusTarget;
        this.focusPosition = _focusPosition;
        this.focusComeTime = _focusComeTime;
        this.focusKeepTime = _focusKeepTime;
        this.focusRecoverTime = _focusRecoverTime;
        this.focusFOV = _focusFOV;
    }

    public override E_CameraUpdateMode GetUpdateMode()
    {
        return E_CameraUpdateMode.Focus;
    }

    public override void Enter()
    {
        //播放动画开始
        this.status = 1;
        this.passed_time = 0.0f;

        // The zoom-in starts from normalFOV, but the zoom-out ends at ToFOV as read here, not at
        // the starting value.
        this.startFOV = player_camera.normalFOV;
        this.toFov = player_camera.ToFOV;

        player_ctrl.EnterStoryMode();
        // The player only squats when not already moving, and stays hidden until the hold phase
        // ends.
        if (!player_ctrl.characterAnimation.isMoving)
        {
            player_ctrl.characterAnimation.Squat(true);
        }
        player_ctrl.SetVisible(false, HidePlayerReason.FocusTargetGoStage);
    }

    public override void Leave()
    {
    }

    public override bool Update(float delta_time)
    {
        if (this.status == 1)
        {
            this.passed_time += delta_time;
            if (this.passed_time < this.focusComeTime)
            {
                // Example: startFOV 60, focusFOV 5 and focusComeTime 0.5, at passed_time 0.25,
                // give a FOV of 32.5. A zero focusComeTime skips straight to the else branch.
                this.player_camera.UpdateFOV(Mathf.Lerp(this.startFOV, this.focusFOV, this.passed_time/this.focusComeTime));
            }
            else
            {
                // The timer restarts at zero so the hold phase counts its own time; any overshoot
                // from this frame is dropped.
                this.status = 2;
                this.passed_time = 0.0f;
                this.player_camera.UpdateFOV(this.focusFOV);
            }

            // With a target, focusPosition is an offset from the target's position; without one,
            // it is used as a world point.
            if (this.focusTarget != null)
            {
                this.player_camera.UpdateCamera_LookAt(this.focusTarget.position + this.focusPosition);
            }
            else
            {
                this.player_camera.UpdateCamera_LookAt(this.focusPosition);
            }

            return false;
        }
        else if (this.status == 2)
        {
            this.passed_time += delta_time;
            if (this.passed_time >= this.focusKeepTime)
            {
                this.status = 3;
                this.passed_time = 0.0f;

                // The player reappears at the end of the hold, before the zoom-out begins.
                player_ctrl.SetVisible(true, HidePlayerReason.FocusTargetGoStage);
            }

            if (this.focusTarget != null)
            {
                this.player_camera.UpdateCamera_LookAt(this.focusTarget.position + this.focusPosition);
            }
            else
            {
                this.player_camera.UpdateCamera_LookAt(this.focusPosition);
            }

            return false;
        }
        else if (this.status == 3)
        {
            this.passed_time += delta_time;
            if (this.passed_time < this.focusRecoverTime)
            {
                this.player_camera.UpdateFOV(Mathf.Lerp(this.focusFOV, this.toFov, this.passed_time/this.focusRecoverTime));
            }
            else
            {
                // On the final frame the FOV is set exactly to toFov, story mode ends and the main
                // UI is told the warning is over.
                this.status = 0;
                this.passed_time = 0.0f;
                this.player_camera.UpdateFOV(this.toFov);
                player_ctrl.LeaveStoryMode();
                UIHelper.SendMsgToUI("UIMain", "EndWarning");
            }

            if (this.focusTarget != null)
            {
                this.player_camera.UpdateCamera_LookAt(this.focusTarget.position + this.focusPosition);
            }
            else
            {
                this.player_camera.UpdateCamera_LookAt(this.focusPosition);
            }

            // Returns true only on the frame that finishes; later calls with status 0 fall through
            // to the final return true.
            return ( this.status == 0 );
        }

        return true;
    }
}

/// <summary>
/// Has no behaviour of its own; Update reports the mode finished at once.
/// </summary>
class C_CameraUpdateMode_Animation : I_CameraUpdateMode
{
    PlayerCamera player_camera;

    public C_CameraUpdateMode_Animation(PlayerCamera _player_camera)
    {
        this.player_camera = _player_camera;
    }

    public override E_CameraUpdateMode GetUpdateMode()
    {
        return E_CameraUpdateMode.Animation;
    }

    public override void Enter()
    {
    }

    public override void Leave()
    {
    }

    public override bool Update(float delta_time)
    {
        return true;
    }
}
