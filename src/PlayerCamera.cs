/*
 * Drives a third-person player camera in Unity. Every LateUpdate while the game is not paused,
 * PlayerCamera passes unscaled delta time to the active update mode, and it returns to the normal
 * mode whenever that mode's Update returns true. The normal mode turns touch drags into yaw and
 * pitch, adds timed pitch kicks and sniper breath sway, smooths with SmoothDamp and clamps around
 * a centre angle. It then calls back into PlayerCamera for shake, player-body aim, recoil
 * push-back and the field-of-view and advance blend. The speed tables are static and shared by
 * every instance. The focus and refer-forward modes are entered by calling Leave on the old mode
 * and Enter on the new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-frame camera logic for normal play. Its fields carry state across frames: a drag-ramp index,
/// a pitch phase, a recoil stage, a shake sum and a smoothed rotation that trails an accumulated
/// target. Update reads and writes them in a fixed order.
/// </summary>
internal class C_CameraUpdateMode_Normal : I_CameraUpdateMode
{
    private const float rangeFactor = 1f;
    private const float reduceFactor = 1.4f;
    /// <summary>
    /// SmoothDamp smooth time in seconds for both axes in ApplyTransform. A smaller value makes the
    /// smoothed rotation catch its target sooner.
    /// </summary>
    private const float smooth_screen_move = 0.025f;
    private PlayerCamera player_camera;
    private PlayerController player_ctrl;
    /// <summary>
    /// Degrees the yaw may move left or right of camera_clamp_rotation_hor, and the pitch up or
    /// down of camera_clamp_rotation_ver. The constructor overwrites these defaults.
    /// </summary>
    private float clamp_hor_left_limit = 65f;
    private float clamp_hor_right_limit = 60f;
    private float clamp_ver_up_limit = 30f;
    private float clamp_ver_down_limit = 15f;
    /// <summary>
    /// The static PlayerCamera speeds scaled by the touchSmooth setting. Update calls
    /// UpdateTouchSmooth every frame, so a change to the setting or to the statics shows up on the
    /// next frame.
    /// </summary>
    private Vector2 _real_normalSpeed;
    private Vector2 _real_aimSniperGunSpeed;
    private Vector2 _real_aimAutoGunSpeed;
    /// <summary>
    /// Degrees to add on this frame. HandleInput rebuilds them, HandleBreathShake adds to them and
    /// ApplyTransform consumes them.
    /// </summary>
    private float current_frame_rotation_hor;
    private float current_frame_rotation_ver;
    private int last_screen_offset_hor;
    private int last_screen_offset_ver;
    /// <summary>
    /// Ramp state for the current drag: -1 means no ramp has started, 0 to Length-1 indexes the cap
    /// table, and Length means the ramp is finished until it is reset to -1.
    /// </summary>
    private int screen_offset_smooth_hor_index = -1;
    private int screen_offset_smooth_ver_index = -1;
    /// <summary>
    /// Static, so it is shared by all instances. It starts true and is cleared for the rest of the
    /// run the first time a drag shows a fine nonzero delta; after that the ramp below is skipped
    /// entirely.
    /// </summary>
    private static bool low_screen_ppi = true;
    /// <summary>
    /// In pixels per frame: a delta above MAX bypasses the ramp, and a first delta not above MIN
    /// ends the ramp for that drag.
    /// </summary>
    private static float SCREEN_OFFSET_SMOOTH_HOR_MIN = 1f;
    private static float SCREEN_OFFSET_SMOOTH_HOR_MAX = 30f;
    /// <summary>
    /// Horizontal caps for the first three frames of a drag, sign kept. At a steady 5 px per frame
    /// the deltas become 0.4, 0.6, 0.8, then 5; times speed 0.6 that is 0.24, 0.36, 0.48, then 3
    /// degrees.
    /// </summary>
    private static float[] SCREEN_OFFSET_SMOOTH_HOR = new float[]
    {
        0.4f,
        0.6f,
        0.8f
    };
    private static float SCREEN_OFFSET_SMOOTH_VER_MIN = 1f;
    private static float SCREEN_OFFSET_SMOOTH_VER_MAX = 30f;
    /// <summary>
    /// Vertical caps for the same three-frame ramp, smaller than the horizontal ones.
    /// </summary>
    private static float[] SCREEN_OFFSET_SMOOTH_VER = new float[]
    {
        0.3f,
        0.5f,
        0.7f
    };

    // PITCH
    private int pitch_status;
    /// <summary>
    /// Pitch kick. pitch_status is 1 while the offset is being added over pitch_up_time_total, -1
    /// while it is removed over pitch_down_time_total, and 0 when idle.
    /// </summary>
    private Vector3 pitch_up_offset = Vector3.zero;
    private float pitch_up_time_total;
    private float pitch_down_time_total;
    private float pitch_time_passed;

    // RECOIL
    private int recoil_stage;
    /// <summary>
    /// Recoil. recoil_stage 1 pushes the camera back over recoil_back_time as recoil_time counts
    /// up. Stage 2 eases it forward as recoil_time counts down from recoil_restore_time.
    /// </summary>
    private float recoil_distance = 1f;
    private float recoil_back_time = 0.1f;
    private float recoil_restore_time = 0.1f;
    private float recoil_time = -1f;

    // SHAKE ACCUM
    private Vector3 shakeAccum;

    // ROTATION
    private float total_rotation_hor;
    /// <summary>
    /// total_rotation is the target built from input and last_rotation is the smoothed value
    /// trailing it. When the finger lifts, the target is snapped to the smoothed value, so any
    /// catch-up not yet made is dropped.
    /// </summary>
    private float total_rotation_ver;
    private float last_rotation_hor;
    private float last_rotation_ver;
    /// <summary>
    /// Velocity references for Mathf.SmoothDamp. They are zeroed once the gap falls within 0.001,
    /// so a stale speed cannot carry into the next drag.
    /// </summary>
    private float rotation_speed_hor;
    private float rotation_speed_ver;
    /// <summary>
    /// Current yaw and pitch with pitch stored as negated Euler x, so a positive value tilts up.
    /// camera_clamp_rotation is the centre of the allowed window and is set only by
    /// ResetRotationClamp.
    /// </summary>
    private float camera_rotation_hor;
    private float camera_rotation_ver;
    private float camera_clamp_rotation_hor;
    private float camera_clamp_rotation_ver;

    /// <summary>
    /// Computes the scaled speeds right away so HandleInput has valid values on the first frame.
    /// The clamp centre stays zero until ResetRotationClamp is called.
    /// </summary>
    public C_CameraUpdateMode_Normal(PlayerCamera _player_camera, PlayerController _player_ctrl, float _clamp_hor_left_limit, float _clamp_hor_right_limit, float _clamp_ver_up_limit, float _clamp_ver_down_limit)
    {
        player_camera = _player_camera;
        player_ctrl = _player_ctrl;
        clamp_hor_left_limit = _clamp_hor_left_limit;
        clamp_hor_right_limit = _clamp_hor_right_limit;
        clamp_ver_up_limit = _clamp_ver_up_limit;
        clamp_ver_down_limit = _clamp_ver_down_limit;
        UpdateTouchSmooth();
    }

    public void UpdateTouchSmooth()
    {
        // The setting is read as an integer percentage, with 100 passed as the fallback, and
        // divided as a float. A stored 50 gives 0.5, turning normalSpeed (0.6, 0.4) into (0.3,
        // 0.2).
        float t_UIValue = C_LocalData.GetInt("touchSmooth", 100) / 100f;
        _real_normalSpeed = PlayerCamera.normalSpeed * t_UIValue;
        _real_aimSniperGunSpeed = PlayerCamera.aimSniperGunSpeed * t_UIValue;
        _real_aimAutoGunSpeed = PlayerCamera.aimAutoGunSpeed * t_UIValue;
    }

    public void ResetRotationClamp()
    {
        // Takes the transform's present angles as both the current rotation and the clamp centre.
        // The vertical value is negated because a positive Euler x pitches the camera down.
        camera_rotation_hor = player_camera.transform.localEulerAngles.y;
        camera_rotation_ver = -player_camera.transform.localEulerAngles.x;
        camera_clamp_rotation_hor = camera_rotation_hor;
        camera_clamp_rotation_ver = camera_rotation_ver;
    }
    //Handle
    private void HandleInput(float delta_time)
    {
        // Standing picks an aiming speed, sniper or automatic by weapon; any other state uses the
        // normal speed.
        Vector2 normal_speed = _real_normalSpeed;
        if (player_ctrl.characterAnimation.isStand)
        {
            if (player_ctrl.currentWeapon.isSniperWeapon)
            {
                normal_speed = _real_aimSniperGunSpeed;
            }
            else
            {
                normal_speed = _real_aimAutoGunSpeed;
            }
        }
        // Uses the first touch unless the UI has captured it, in which case it falls back to the
        // second touch. A third or later touch is never read.
        if (Input.touchCount > 0)
        {
            bool can_handle = false;
            Vector2 touch_delta_pos = Vector2.zero;
            Touch touch = Input.GetTouch(0);
            UICamera.MouseOrTouch mot = UICamera.GetTouch(touch.fingerId);
            if (mot.capturedByUI == false)
            {
                touch_delta_pos = touch.deltaPosition;
                can_handle = true;
            }
            else
            {
                if (Input.touchCount > 1)
                {
                    touch = Input.GetTouch(1);
                    mot = UICamera.GetTouch(touch.fingerId);
                    if (mot.capturedByUI == false)
                    {
                        touch_delta_pos = touch.deltaPosition;
                        can_handle = true;
                    }
                }
            }
            if (can_handle)
            {
                float screen_offset_x = touch_delta_pos.x;
                float screen_offset_y = touch_delta_pos.y;
                ///////////////////////////////////////////////
                //优化滑动迟疑感
                if (low_screen_ppi)
                {
                    // Deltas are scaled to tenths and truncated: 0.35 px gives 3 and 12.7 px gives
                    // 127.
                    int cur_screen_offset_hor = (int)(screen_offset_x * 10f);
                    // If either axis has a nonzero magnitude under 0.9 px (scaled -8 to 8), the
                    // device is taken to report fine deltas. The static flag is then cleared and
                    // this frame goes through unramped. A 0.5 px delta clears it; 0.05 px
                    // truncates to 0 and does not.
                    int cur_screen_offset_ver = (int)(screen_offset_y * 10f);
                    //很多机型会偶尔在滑动的第一帧触发一个超大的delta_pos,最粗暴的排除方案-判断低ppi屏幕中结合精度的瓶颈挪除
                    if ((cur_screen_offset_hor != 0 && cur_screen_offset_hor > -9 && cur_screen_offset_hor < 9)
                        || (cur_screen_offset_ver != 0 && cur_screen_offset_ver > -9 && cur_screen_offset_ver < 9))
                    {
                        //已挪除首帧超大PosDelta的问题
                        low_screen_ppi = false;
                    }
                    else
                    {
                        // Direction comes from the truncated value, so a delta under 0.1 px counts
                        // as no movement on that axis.
                        int hor_direction;
                        int ver_direction;
                        if (cur_screen_offset_hor != 0)
                        {
                            hor_direction = cur_screen_offset_hor > 0 ? 1 : -1;
                        }
                        else
                        {
                            hor_direction = 0;
                        }

                        if (hor_direction != 0)
                        {
                            if (screen_offset_x > SCREEN_OFFSET_SMOOTH_HOR_MAX || -screen_offset_x > SCREEN_OFFSET_SMOOTH_HOR_MAX)//如果本帧滑动值超出了`平滑范围`则不再
                            {
                                // A fast swipe over 30 px ends the ramp for this drag, and the
                                // delta passes through at full size.
                                screen_offset_smooth_hor_index = SCREEN_OFFSET_SMOOTH_HOR.Length;
                            }
                            else if (screen_offset_smooth_hor_index == -1)//无平滑态,只检查当前值是否超出min值,超出min值则进入平滑态
                            {
                                // On the first moving frame, a delta over 1 px starts the ramp at
                                // index 0 with a cap of 0.4, so -5 becomes -0.4. Because of the
                                // check above, only a delta from 0.9 to 1 px reaches the else
                                // branch, which ends the ramp.
                                if (screen_offset_x > SCREEN_OFFSET_SMOOTH_HOR_MIN || -screen_offset_x > SCREEN_OFFSET_SMOOTH_HOR_MIN)
                                {
                                    screen_offset_smooth_hor_index++;
                                    if (screen_offset_x > SCREEN_OFFSET_SMOOTH_HOR[screen_offset_smooth_hor_index] ||
                                        -screen_offset_x > SCREEN_OFFSET_SMOOTH_HOR[screen_offset_smooth_hor_index])
                                    {
                                        screen_offset_x = SCREEN_OFFSET_SMOOTH_HOR[screen_offset_smooth_hor_index] * hor_direction;
                                    }
                                }
                                else
                                {
                                    screen_offset_smooth_hor_index = SCREEN_OFFSET_SMOOTH_HOR.Length;
                                }
                            }
                            else if (screen_offset_smooth_hor_index < SCREEN_OFFSET_SMOOTH_HOR.Length - 1)//滑动中,只要能进入if里就有值可平滑
                            {
                                screen_offset_smooth_hor_index++;
                                if (screen_offset_x > SCREEN_OFFSET_SMOOTH_HOR[screen_offset_smooth_hor_index] ||
                                    -screen_offset_x > SCREEN_OFFSET_SMOOTH_HOR[screen_offset_smooth_hor_index])
                                {
                                    screen_offset_x = SCREEN_OFFSET_SMOOTH_HOR[screen_offset_smooth_hor_index] * hor_direction;
                                }
                            }
                        }
                        else//本帧滑动值小于min,取消平滑态
                        {
                            // An axis that stops moving resets the ramp, so the next movement
                            // starts again from the smallest cap. The sub-0.1 px delta is dropped.
                            screen_offset_smooth_hor_index = -1;
                            screen_offset_x = 0;
                        }

                        // Vertical axis, handled the same way as the horizontal one with caps 0.3,
                        // 0.5 and 0.7.
                        if (cur_screen_offset_ver != 0)
                        {
                            ver_direction = cur_screen_offset_ver > 0 ? 1 : -1;
                        }
                        else
                        {
                            ver_direction = 0;
                        }

                        if (ver_direction != 0)
                        {
                            if (screen_offset_y > SCREEN_OFFSET_SMOOTH_VER_MAX || -screen_offset_y > SCREEN_OFFSET_SMOOTH_VER_MAX)//如果本帧滑动值超出了`平滑范围`则不再
                            {
                                // A vertical swipe over 30 px ends the ramp and keeps its full
                                // delta.
                                screen_offset_smooth_ver_index = SCREEN_OFFSET_SMOOTH_VER.Length;
                            }
                            else if (screen_offset_smooth_ver_index == -1)//无平滑态
                            {
                                // The first vertical frame over 1 px starts the ramp, so 4 px
                                // becomes 0.3.
                                if (screen_offset_y > SCREEN_OFFSET_SMOOTH_VER_MIN || -screen_offset_y > SCREEN_OFFSET_SMOOTH_VER_MIN)
                                {
                                    screen_offset_smooth_ver_index++;
                                    if (screen_offset_y > SCREEN_OFFSET_SMOOTH_VER[screen_offset_smooth_ver_index] ||
                                        -screen_offset_y > SCREEN_OFFSET_SMOOTH_VER[screen_offset_smooth_ver_index])
                                    {
                                        screen_offset_y = SCREEN_OFFSET_SMOOTH_VER[screen_offset_smooth_ver_index] * ver_direction;
                                    }
                                }
                                else
                                {
                                    screen_offset_smooth_ver_index = SCREEN_OFFSET_SMOOTH_VER.Length;
                                }
                            }
                            else if (screen_offset_smooth_ver_index < SCREEN_OFFSET_SMOOTH_VER.Length - 1)//滑动中
                            {
                                // The second and third frames cap at 0.5 and 0.7; after that the
                                // delta passes through.
                                screen_offset_smooth_ver_index++;
                                if (screen_offset_y > SCREEN_OFFSET_SMOOTH_VER[screen_offset_smooth_ver_index] ||
                                    -screen_offset_y > SCREEN_OFFSET_SMOOTH_VER[screen_offset_smooth_ver_index])
                                {
                                    screen_offset_y = SCREEN_OFFSET_SMOOTH_VER[screen_offset_smooth_ver_index] * ver_direction;
                                }
                            }
                        }
                        else
                        {
                            // No vertical movement resets the ramp and zeroes the delta.
                            screen_offset_smooth_ver_index = -1;
                            screen_offset_y = 0;
                        }
                    }
                }
                ///////////////////////////////////////////////
                current_frame_rotation_hor = Mathf.Clamp(screen_offset_x * normal_speed.x, -PlayerCamera.maxSpeed.x, PlayerCamera.maxSpeed.x);
                // Pixels times speed gives degrees, limited to the static maxSpeed on each frame:
                // 20 px at 0.6 is 12, which is clamped to 6.
                current_frame_rotation_ver = Mathf.Clamp(screen_offset_y * normal_speed.y, -PlayerCamera.maxSpeed.y, PlayerCamera.maxSpeed.y);
            }
            else
            {
                // Every touch examined is held by the UI: there is no input this frame, the ramps
                // reset, and the target snaps to the smoothed angle so the camera stops where it
                // is.
                current_frame_rotation_hor = 0f;
                current_frame_rotation_ver = 0f;
                //优化滑动迟疑感
                last_screen_offset_hor = 0;
                last_screen_offset_ver = 0;
                screen_offset_smooth_hor_index = -1;
                screen_offset_smooth_ver_index = -1;
                total_rotation_hor = last_rotation_hor;
                total_rotation_ver = last_rotation_ver;
            }
        }
        else
        {
            // No finger is down: same stop as above, but the ramp indexes keep their values.
            current_frame_rotation_hor = 0f;
            current_frame_rotation_ver = 0f;
            total_rotation_hor = last_rotation_hor;
            total_rotation_ver = last_rotation_ver;
        }
        // The pitch step is added after input, so a kick plays out even while no finger is down.
        Vector3 pitch_value = CalcuPitch(delta_time);
        current_frame_rotation_hor += pitch_value.x;
        current_frame_rotation_ver += pitch_value.y;
    }
    /// <summary>
    /// Replaces any running kick and restarts its rising phase. The up time is floored at 1/60 s
    /// because CalcuPitch divides by it. A down time of zero or less skips the return phase.
    /// </summary>
    public void AddPitch(Vector3 _pitch_up_offset, float _pitch_up_time_total, float _pitch_down_time_total)
    {
        pitch_up_offset = _pitch_up_offset;
        pitch_time_passed = 0f;
        pitch_up_time_total = _pitch_up_time_total;
        pitch_down_time_total = _pitch_down_time_total;
        if (pitch_up_time_total < 0.016666668f)
        {
            pitch_up_time_total = 0.016666668f;
        }
        pitch_status = 1;
    }
    /// <summary>
    /// Returns this frame's increment of the kick, not its total, and only x and y are used. Up 0.1
    /// s with 0.04 s frames gives 0.4, 0.4, then (0.1-0.08)/0.1 = 0.2 times the offset, which sums
    /// to exactly 1. The return phase removes the same amount, and any overshoot time is discarded
    /// at each change of phase.
    /// </summary>
    private Vector3 CalcuPitch(float delta_time)
    {
        Vector3 ret = Vector3.zero;
        if (pitch_status != 0)
        {
            float time_passed = pitch_time_passed;
            pitch_time_passed += delta_time;
            if (pitch_status == 1)
            {
                if (pitch_time_passed >= pitch_up_time_total)
                {
                    ret = (pitch_up_time_total - time_passed) / pitch_up_time_total * pitch_up_offset;
                    pitch_time_passed = 0f;
                    if (pitch_down_time_total > 0f)
                    {
                        pitch_status = -1;
                    }
                    else
                    {
                        pitch_status = 0;
                        pitch_up_offset = Vector3.zero;
                    }
                }
                else
                {
                    ret = (pitch_time_passed - time_passed) / pitch_up_time_total * pitch_up_offset;
                }
            }
            else
            {
                if (pitch_time_passed >= pitch_down_time_total)
                {
                    ret = (pitch_down_time_total - time_passed) / pitch_down_time_total * (-pitch_up_offset);
                    pitch_time_passed = 0f;
                    pitch_status = 0;
                    pitch_up_offset = Vector3.zero;
                }
                else
                {
                    ret = (pitch_time_passed - time_passed) / pitch_down_time_total * (-pitch_up_offset);
                }
            }
        }
        return ret;
    }
    /// <summary>
    /// Restarts the push-back phase from zero, whatever stage was running.
    /// </summary>
    public void StartRecoil(float _recoil_distance, float _recoil_back_time, float _recoil_restore_time)
    {
        recoil_stage = 1;
        recoil_time = 0f;
        recoil_distance = _recoil_distance;
        recoil_back_time = _recoil_back_time;
        recoil_restore_time = _recoil_restore_time;
    }
    /// <summary>
    /// Moves the camera back along its forward axis by a distance, not by an accumulated amount.
    /// This works because UpdateCamera_localEulerAngles rebuilds the position earlier in the same
    /// Update. With distance 1 and a back time of 0.1, the camera is 0.5 back at 0.05 s. The frame
    /// where the restore time runs out applies nothing, leaving the base position.
    /// </summary>
    private void ApplyRecoil(float delta_time)
    {
        if (recoil_stage != 0)
        {
            if (recoil_stage == 1)
            {
                recoil_time += delta_time;
                if (recoil_time >= recoil_back_time)
                {
                    player_camera.UpdateCameraRecoil(recoil_distance);
                    recoil_time = recoil_restore_time;
                    recoil_stage = 2;
                }
                else
                {
                    // lerp is (recoil_time/recoil_back_time) * S
                    // Point is at (recoil_back_time, S)
                    player_camera.UpdateCameraRecoil(recoil_distance * recoil_time / recoil_back_time);
                }
            }
            else if (recoil_stage == 2)
            {
                recoil_time -= delta_time;
                if (recoil_time <= 0f)
                {
                    recoil_time = recoil_restore_time;
                    recoil_stage = 0;
                }
                else
                {
                    // lerp is (recoil_time/recoil_restore_time) * S
                    // Point is at (0, S)
                    player_camera.UpdateCameraRecoil(recoil_distance * recoil_time / recoil_restore_time);
                }
            }
        }
    }
    /// <summary>
    /// Shakes added within one frame are summed. HandleCameraShake applies and clears the sum, so a
    /// shake lasts one frame unless it is added again.
    /// </summary>
    public void AddShake(Vector3 shakeExtent)
    {
        this.shakeAccum += shakeExtent;
    }
    public void HandleCameraShake()
    {
        // Sets the shake node's angles absolutely, so a zero sum returns that node to no rotation
        // on every frame.
        player_camera.UpdateCameraShake(shakeAccum);
        shakeAccum = Vector3.zero;
    }
    /// <summary>
    /// Sway only while no pitch kick runs, the character is standing, the weapon is a sniper and
    /// stabilization is positive. With stabilization 50 the factor is 2, so each frame adds
    /// sin(time) times delta times 2 degrees. The sines repeat about every 12.6 s vertically and
    /// 10.5 s horizontally.
    /// </summary>
    private void HandleBreathShake(float delta_time)
    {
        if (pitch_status == 0)
        {
            if (player_ctrl.characterAnimation.isStand)
            {
                if (player_ctrl.currentWeapon.isSniperWeapon)
                {
                    if (player_ctrl.currentWeapon.weaponStabilization > 0f)
                    {
                        float factor = 100f / player_ctrl.currentWeapon.weaponStabilization;
                        // Ver Shake Offset
                        current_frame_rotation_ver += Mathf.Sin(Time.time * 0.5f) * delta_time * factor;
                        // Hor Shake Offset
                        current_frame_rotation_hor += Mathf.Sin(Time.time * 0.6f) * delta_time * factor;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Adds this frame's input to the target, lets SmoothDamp move the smoothed value part way, and
    /// applies only that step to the camera angle. The result is then clamped. Input pushed past a
    /// limit is absorbed, because last_rotation is not clamped.
    /// </summary>
    private void ApplyTransform()
    {
        total_rotation_hor += current_frame_rotation_hor;
        total_rotation_ver += current_frame_rotation_ver;
        float last_smooth_hor_offset = 0f;
        float last_smooth_ver_offset = 0f;
        // Gaps within 0.001 are treated as settled, and the velocity is zeroed so the angle does
        // not creep.
        if (Mathf.Abs(last_rotation_hor - total_rotation_hor) > 0.001f)
        {
            last_smooth_hor_offset = Mathf.SmoothDamp(last_rotation_hor, total_rotation_hor, ref rotation_speed_hor, smooth_screen_move) - last_rotation_hor;
        }
        else
        {
            rotation_speed_hor = 0f;
        }
        if (Mathf.Abs(last_rotation_ver - total_rotation_ver) > 0.001f)
        {
            last_smooth_ver_offset = Mathf.SmoothDamp(last_rotation_ver, total_rotation_ver, ref rotation_speed_ver, smooth_screen_move) - last_rotation_ver;
        }
        else
        {
            rotation_speed_ver = 0f;
        }
        last_rotation_hor += last_smooth_hor_offset;
        last_rotation_ver += last_smooth_ver_offset;
        float camera_sim_rotation_hor = camera_rotation_hor + last_smooth_hor_offset;
        // Wrap before clamping. With a centre of 350, a left limit of 65 and a right limit of 60,
        // the window is 285 to 410. A reading of 5 becomes 365 rather than being clamped. With a
        // centre of 0, a value of -70 cannot wrap inside the window (290 is not below 60), so it
        // clamps to -65.
        if (camera_sim_rotation_hor < camera_clamp_rotation_hor - clamp_hor_left_limit)
        {
            if (camera_sim_rotation_hor + 360f < camera_clamp_rotation_hor + clamp_hor_right_limit)
            {
                camera_sim_rotation_hor += 360f;
            }
            else
            {
                camera_sim_rotation_hor = camera_clamp_rotation_hor - clamp_hor_left_limit;
            }
        }
        else if (camera_sim_rotation_hor > camera_clamp_rotation_hor + clamp_hor_right_limit)
        {
            if (camera_sim_rotation_hor - 360f > camera_clamp_rotation_hor - clamp_hor_left_limit)
            {
                camera_sim_rotation_hor -= 360f;
            }
            else
            {
                camera_sim_rotation_hor = camera_clamp_rotation_hor + clamp_hor_right_limit;
            }
        }
        float camera_sim_rotation_ver = camera_rotation_ver + last_smooth_ver_offset;
        // The same wrap and clamp for pitch, using 15 degrees down and 30 degrees up from the
        // centre.
        if (camera_sim_rotation_ver < camera_clamp_rotation_ver - clamp_ver_down_limit)
        {
            if (camera_sim_rotation_ver + 360f < camera_clamp_rotation_ver + clamp_ver_up_limit)
            {
                camera_sim_rotation_ver += 360f;
            }
            else
            {
                camera_sim_rotation_ver = camera_clamp_rotation_ver - clamp_ver_down_limit;
            }
        }
        else if (camera_sim_rotation_ver > camera_clamp_rotation_ver + clamp_ver_up_limit)
        {
            if (camera_sim_rotation_ver - 360f > camera_clamp_rotation_ver - clamp_ver_down_limit)
            {
                camera_sim_rotation_ver -= 360f;
            }
            else
            {
                camera_sim_rotation_ver = camera_clamp_rotation_ver + clamp_ver_up_limit;
            }
        }
        camera_rotation_hor = camera_sim_rotation_hor;
        camera_rotation_ver = camera_sim_rotation_ver;
        // Pitch is negated back into Euler x, and this call also rebuilds the camera position from
        // the offset node.
        player_camera.UpdateCamera_localEulerAngles(new Vector3(-camera_rotation_ver, camera_rotation_hor, 0f));
    }
    public void AdjustPlayerRotation()
    {
        player_camera.UpdatePlayerRotation();
    }
    //Base
    public override E_CameraUpdateMode GetUpdateMode()
    {
        return E_CameraUpdateMode.Normal;
    }
    /// <summary>
    /// Reads the present angles but keeps the old clamp centre. It clears the target, the smoothed
    /// value and the velocities so earlier input cannot cause a jump.
    /// </summary>
    public override void Enter()
    {
        camera_rotation_hor = player_camera.transform.localEulerAngles.y;
        camera_rotation_ver = -player_camera.transform.localEulerAngles.x;
        pitch_status = 0;
        recoil_stage = 0;
        shakeAccum = Vector3.zero;
        total_rotation_hor = 0f;
        total_rotation_ver = 0f;
        last_rotation_hor = 0f;
        last_rotation_ver = 0f;
        rotation_speed_hor = 0f;
        rotation_speed_ver = 0f;
    }
    /// <summary>
    /// Cancels any pending kick, recoil and shake. The rotation state is kept until the next Enter.
    /// </summary>
    public override void Leave()
    {
        pitch_status = 0;
        recoil_stage = 0;
        shakeAccum = Vector3.zero;
    }
    /// <summary>
    /// Order matters. Rotation is set and the position rebuilt first, then shake. Player aim uses
    /// the new forward axis. Recoil and advance then offset the rebuilt position. Returns false
    /// every time, so LateUpdate never leaves this mode because of it. In the CrazyBattle
    /// auto-skill case, unless the character is moving, input and smoothing are skipped and the
    /// current angles are simply reapplied.
    /// </summary>
    public override bool Update(float delta_time)
    {
        bool ret;
        if (GameMode.CurGameMode == eGameMode.CrazyBattle && UICrazyBattleSkillBar.C_UICrazyBattleSkillBar.m_IsAutoWeaponSkill && CharacterAnimation.m_CState != E_CharacterState.StateMove)
        {
            HandleCameraShake();
            player_camera.UpdateCamera_localEulerAngles(player_camera.transform.localEulerAngles);
            ApplyRecoil(delta_time);
            AdjustPlayerRotation();
            player_camera.UpdateTouchSmooth();
        }
        else
        {
            HandleInput(delta_time);
            HandleBreathShake(delta_time);
            ApplyTransform();
            HandleCameraShake();
            AdjustPlayerRotation();
            ApplyRecoil(delta_time);
            player_camera.UpdateAdvanceAndFOV(delta_time);
            player_camera.UpdateTouchSmooth();
        }
        ret = false;
        return ret;
    }
}
/// <summary>
/// Camera component. It owns the update modes and exposes helpers the modes use to set rotation,
/// rebuild position, shake, recoil, aim the player and blend the field of view.
/// </summary>
public class PlayerCamera : MonoBehaviour
{
    /// <summary>
    /// Camera position relative to cameraOffsetNode, in the camera's own axes: 0.85 right, 1.75 up
    /// and 2.9 behind.
    /// </summary>
    public static Vector3 cameraOffsetNode_Normal = new Vector3(0.85f, 1.75f, -2.9f);
    /// <summary>
    /// Default blend time for the advance and field of view, used until SetWeaponCameraParam gives
    /// another.
    /// </summary>
    public static float cameraWeaponChange_Time = 0.2f;
    public static float cameraAdvance_Normal = 0f;
    public static float cameraFov_Normal = 50f;

    [SerializeField]
    public Camera mainCamera;
    [SerializeField]
    private Transform cameraShakeNode;
    [SerializeField]
    public Transform cameraOffsetNode;
    //Camera Advance
    float cameraAdvance_From;
    /// <summary>
    /// The advance is a distance moved forward along the view each frame. It and the field of view
    /// blend from the From value to the To value while weaponCameraParam_Time_Left is positive.
    /// </summary>
    float cameraAdvance_To;
    float cameraAdvance_Now;
    //Camera FOV
    float cameraFov_From;
    float cameraFov_To;
    float cameraFov_Now;

    [SerializeField]
    private Transform playerRotateNode;
    /// <summary>
    /// Backing field for bAdjustPlayer, plus the node rotation saved when adjustment turns on.
    /// </summary>
    private bool __bAdjustPlayer;
    private Vector3 vecRotateBeforeAdjustPlayer = Vector3.zero;
    /// <summary>
    /// Capacity is the numeric value of the Count member.
    /// </summary>
    private Dictionary<E_CameraUpdateMode, I_CameraUpdateMode> dictUpdateMode = new Dictionary<E_CameraUpdateMode, I_CameraUpdateMode>((int)E_CameraUpdateMode.Count);
    private I_CameraUpdateMode activeCameraUpdateMode;
    /// <summary>
    /// Typed reference to the normal mode, for its own methods. It is the mode LateUpdate returns
    /// to.
    /// </summary>
    private C_CameraUpdateMode_Normal normalCameraUpdate;
    [SerializeField]
    private PlayerController playerCtrl;
    [SerializeField]
    private float clamp_hor_left_limit = 65f;
    [SerializeField]
    private float clamp_hor_right_limit = 60f;
    [SerializeField]
    private float clamp_ver_up_limit = 30f;
    [SerializeField]
    private float clamp_ver_down_limit = 15f;
    /// <summary>
    /// Degrees of turn per pixel of touch delta. maxSpeed is the per-frame cap that HandleInput
    /// reads, replaced by SetMaxSpeed and by ResetWeaponCameraParam, which copies maxNormalSpeed
    /// into it.
    /// </summary>
    public static Vector2 normalSpeed = new Vector2(0.6f, 0.4f);
    public static Vector2 aimSniperGunSpeed = new Vector2(0.16f, 0.09f);
    public static Vector2 aimAutoGunSpeed = new Vector2(0.45f, 0.25f);
    public static Vector2 maxNormalSpeed = new Vector2(6f, 6f);
    public static Vector2 maxSniperSpeed = new Vector2(6f, 6f);
    public static Vector2 maxAutoSpeed = new Vector2(6f, 6f);
    public static Vector2 maxSpeed = new Vector2(6f, 6f);
    /// <summary>
    /// Rest local position of the shake node, captured in Awake. Every shake offsets from it and
    /// restores it.
    /// </summary>
    public Vector3 orgPosition = Vector3.zero;//Root摄像机节点 抖动

    /// <summary>
    /// One flag shared by all running shake coroutines. Clearing it ends every running loop at its
    /// next frame.
    /// </summary>
    private bool shake_camera;
    /// <summary>
    /// Time left in the advance and field-of-view blend; -1 means no blend is running.
    /// </summary>
    private float weaponCameraParam_Time_Left = -1f;
    private float weaponCameraParam_Time_Total = -1f;
    /// <summary>
    /// Static guard, so the iPhone halving runs only once while it stays true, however many cameras
    /// wake.
    /// </summary>
    private static bool platformModify = false;
    private float ly = 361f;
    /// <summary>
    /// Turning adjustment on saves the player node's local rotation; turning it off restores it,
    /// discarding the aim rotation. Setting the current value again does nothing.
    /// </summary>
    public bool bAdjustPlayer
    {
        get { return __bAdjustPlayer; }
        set
        {
            if (__bAdjustPlayer != value)
            {
                __bAdjustPlayer = value;
                if (__bAdjustPlayer)
                {
                    vecRotateBeforeAdjustPlayer = playerRotateNode.localEulerAngles;
                }
                else
                {
                    playerRotateNode.localEulerAngles = vecRotateBeforeAdjustPlayer;
                }
            }
        }
    }
    /// <summary>
    /// Captures the rest position before any shake can run. It then builds the modes from the
    /// serialized clamp limits and starts in the normal mode.
    /// </summary>
    void Awake()
    {
        orgPosition = cameraShakeNode.localPosition;
        if (!platformModify && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            platformModify = true;
            // maxSpeed is not halved here, though the three max tables are.
            PlayerCamera.normalSpeed /= 2f;
            PlayerCamera.aimSniperGunSpeed /= 2f;
            PlayerCamera.aimAutoGunSpeed /= 2f;
            PlayerCamera.maxNormalSpeed /= 2f;
            PlayerCamera.maxSniperSpeed /= 2f;
            PlayerCamera.maxAutoSpeed /= 2f;
        }
        weaponCameraParam_Time_Left = -1f;
        weaponCameraParam_Time_Total = cameraWeaponChange_Time;
        cameraAdvance_From = cameraAdvance_Normal;
        cameraAdvance_To = cameraAdvance_Normal;
        cameraAdvance_Now = cameraAdvance_Normal;
        cameraFov_From = cameraFov_Normal;
        cameraFov_To = cameraFov_Normal;
        cameraFov_Now = cameraFov_Normal;
        dictUpdateMode[E_CameraUpdateMode.Normal] = new C_CameraUpdateMode_Normal(this, playerCtrl, clamp_hor_left_limit, clamp_hor_right_limit, clamp_ver_up_limit, clamp_ver_down_limit);
        dictUpdateMode[E_CameraUpdateMode.SetupReferForward] = new C_CameraUpdateMode_SetupReferForward(this);
        dictUpdateMode[E_CameraUpdateMode.Focus] = new C_CameraUpdateMode_Focus(this, playerCtrl);
        dictUpdateMode[E_CameraUpdateMode.Animation] = new C_CameraUpdateMode_Animation(this);
        normalCameraUpdate = (C_CameraUpdateMode_Normal)dictUpdateMode[E_CameraUpdateMode.Normal];
        activeCameraUpdateMode = this.normalCameraUpdate;
    }

    public void UpdateTouchSmooth()
    {
        normalCameraUpdate.UpdateTouchSmooth();
    }

    public void UpdateFOV(float fov)
    {
        mainCamera.fieldOfView = fov;
    }
    /// <summary>
    /// Lerps by elapsed fraction. From 50 to 30 over 0.2 s, with 0.15 s left the factor is 0.25 and
    /// the field of view is 45. When the time runs out, the end values are set exactly. The advance
    /// is added after the position rebuild, so it does not build up across frames.
    /// </summary>
    public void UpdateAdvanceAndFOV(float delta_time)
    {
        if (weaponCameraParam_Time_Left > 0f)
        {
            weaponCameraParam_Time_Left -= delta_time;
            if (weaponCameraParam_Time_Left <= 0f)
            {
                weaponCameraParam_Time_Left = -1f;
                cameraAdvance_Now = cameraAdvance_To;
                cameraFov_Now = cameraFov_To;
            }
            else
            {
                float factor = 1f - weaponCameraParam_Time_Left / weaponCameraParam_Time_Total;
                cameraAdvance_Now = Mathf.Lerp(cameraAdvance_From, cameraAdvance_To, factor);
                cameraFov_Now = Mathf.Lerp(cameraFov_From, cameraFov_To, factor);
            }
        }
        mainCamera.fieldOfView = cameraFov_Now;
        transform.position += transform.forward * cameraAdvance_Now;
    }
    public float normalFOV
    {
        get
        {
            return cameraFov_Now;
        }
    }
    public float ToFOV
    {
        get
        {
            return cameraFov_To;
        }
    }
    /// <summary>
    /// Sets the rotation first, then places the camera at the offset node plus
    /// cameraOffsetNode_Normal along the new axes. The position is set absolutely.
    /// </summary>
    public void UpdateCamera_localEulerAngles(Vector3 localEulerAngles)
    {
        transform.localEulerAngles = localEulerAngles;
        transform.position = cameraOffsetNode.position
            + cameraOffsetNode_Normal.x * transform.right
            + cameraOffsetNode_Normal.y * transform.up
            + cameraOffsetNode_Normal.z * transform.forward;
    }

    /// <summary>
    /// Same placement as above, from a world rotation.
    /// </summary>
    public void UpdateCamera_Quaternion(Quaternion rotation)
    {
        transform.rotation = rotation;
        transform.position = cameraOffsetNode.position
            + cameraOffsetNode_Normal.x * transform.right
            + cameraOffsetNode_Normal.y * transform.up
            + cameraOffsetNode_Normal.z * transform.forward;
    }

    /// <summary>
    /// Same placement as above, after facing a world point.
    /// </summary>
    public void UpdateCamera_LookAt(Vector3 lookAt)
    {
        transform.LookAt(lookAt);
        transform.position = cameraOffsetNode.position
            + cameraOffsetNode_Normal.x * transform.right
            + cameraOffsetNode_Normal.y * transform.up
            + cameraOffsetNode_Normal.z * transform.forward;
    }
    /// <summary>
    /// Absolute local angles for the shake node only, separate from the main view rotation.
    /// </summary>
    public void UpdateCameraShake(Vector3 localEulerAngles)
    {
        cameraShakeNode.localEulerAngles = localEulerAngles;
    }
    /// <summary>
    /// Relative move backward, made after the position rebuild in the same frame.
    /// </summary>
    public void UpdateCameraRecoil(float recoil_distance)
    {
        transform.position += (-recoil_distance) * transform.forward;
    }
    public void ResetRotationClamp()
    {
        normalCameraUpdate.ResetRotationClamp();
    }
    /// <summary>
    /// Passes the current forward as the start direction. Init runs before Enter.
    /// </summary>
    public void SetupReferForward(Vector3 refer_forward, float rotate_time)
    {
        activeCameraUpdateMode.Leave();
        activeCameraUpdateMode = dictUpdateMode[E_CameraUpdateMode.SetupReferForward];
        C_CameraUpdateMode_SetupReferForward setuprefer = (C_CameraUpdateMode_SetupReferForward)activeCameraUpdateMode;
        setuprefer.Init(rotate_time, refer_forward, transform.forward);
        activeCameraUpdateMode.Enter();
    }
    public void AddShake(Vector3 shakeExtent)
    {
        normalCameraUpdate.AddShake(shakeExtent);
    }
    public void AddPitch(Vector3 _pitch_up_offset, float _pitch_up_time_total, float _pitch_down_time_total)
    {
        normalCameraUpdate.AddPitch(_pitch_up_offset, _pitch_up_time_total, _pitch_down_time_total);
    }
    public void StartRecoil(float _recoil_distance, float _recoil_back_time, float _recoil_restore_time)
    {
        normalCameraUpdate.StartRecoil(_recoil_distance, _recoil_back_time, _recoil_restore_time);
    }
    /// <summary>
    /// Keeps only the world yaw of the player node.
    /// </summary>
    public void ClearPlayerRotationXZ()
    {
        Vector3 angle = playerRotateNode.eulerAngles;
        angle.x = angle.z = 0f;
        playerRotateNode.eulerAngles = angle;
    }
    /// <summary>
    /// Aims at a point 10 units ahead of the weapon's look-at point along the camera's forward. The
    /// direction is measured from the fire point. The node's negative z axis is turned toward it.
    /// </summary>
    public void UpdatePlayerRotation()
    {
        if (bAdjustPlayer)
        {
            Vector3 lookat = (playerCtrl.currentWeapon.camera_lookat_point + transform.forward * 10f
                - playerCtrl.currentWeapon.firePoint.position).normalized;
            playerRotateNode.rotation = Quaternion.LookRotation(-lookat);
        }
    }
    /// <summary>
    /// Configures the focus mode before calling its Enter.
    /// </summary>
    public void FocusTargteGoStageStart(Transform target, Vector3 position, float focusComeTime, float focusKeepTime, float focusRecoverTime, float faceFOV)
    {
        activeCameraUpdateMode.Leave();
        activeCameraUpdateMode = dictUpdateMode[E_CameraUpdateMode.Focus];
        C_CameraUpdateMode_Focus focus = (C_CameraUpdateMode_Focus)activeCameraUpdateMode;
        focus.FocusTargteGoStageStart(target, position, focusComeTime, focusKeepTime, focusRecoverTime, faceFOV);
        activeCameraUpdateMode.Enter();
    }
    /// <summary>
    /// Uses unscaled time, so the camera keeps its speed when time scale changes. While paused,
    /// nothing is updated.
    /// </summary>
    void LateUpdate()
    {
        if (!GameManager.isPause)
        {
            float delta = Time.unscaledDeltaTime;
            if (activeCameraUpdateMode.Update(delta))
            {
                activeCameraUpdateMode.Leave();
                activeCameraUpdateMode = normalCameraUpdate;
                activeCameraUpdateMode.Enter();
            }
        }
    }
    /// <summary>
    /// Ray through the exact screen centre.
    /// </summary>
    public Ray ScreenCenterRay()
    {
        return mainCamera.ScreenPointToRay(new Vector3((float)Screen.width / 2f, (float)Screen.height / 2f, 0));
    }
    /// <summary>
    /// Detaches the camera and disables this component, so LateUpdate stops driving it. With no
    /// parent, localPosition zero places it at the world origin before it looks at the projectile.
    /// </summary>
    public void FollowFinalProjectile(FinalProjectile projectile)
    {
        projectile.cameraEffect = mainCamera;
        transform.parent = null;
        transform.localPosition = Vector3.zero;
        transform.LookAt(projectile.transform.position);
        enabled = false;
    }
    /// <summary>
    /// Static, so it changes the cap for every camera.
    /// </summary>
    public void SetMaxSpeed(Vector2 speed)
    {
        maxSpeed = speed;
    }
    /// <summary>
    /// Starts a blend from the current values. A time_total of zero or less leaves Time_Left
    /// non-positive, so the current values stay in place.
    /// </summary>
    public void SetWeaponCameraParam(float advance_to, float fov_to, float time_total)
    {
        this.cameraAdvance_From = this.cameraAdvance_Now;
        this.cameraAdvance_To = advance_to;
        this.cameraFov_From = this.cameraFov_Now;
        this.cameraFov_To = fov_to;
        this.weaponCameraParam_Time_Total = time_total;
        this.weaponCameraParam_Time_Left = time_total;
    }
    /// <summary>
    /// Blends back to the defaults using the last total time, and resets the speed cap to
    /// maxNormalSpeed.
    /// </summary>
    public void ResetWeaponCameraParam()
    {
        PlayerCamera.maxSpeed = PlayerCamera.maxNormalSpeed;
        this.cameraAdvance_From = this.cameraAdvance_Now;
        this.cameraAdvance_To = cameraAdvance_Normal;
        this.cameraFov_From = this.cameraFov_Now;
        this.cameraFov_To = cameraFov_Normal;
        this.weaponCameraParam_Time_Left = this.weaponCameraParam_Time_Total;
    }

    //Shake
    public void StartShakeCamera(int AttackType, float shakeStrength = -1f, float rate = -1f, float shakeTime = -1f)
    {
        // Types 0 to 3 overwrite the passed values with presets. Type -1 uses the caller's values.
        // Any other type starts nothing.
        switch (AttackType)
        {
            case 0:
                shakeStrength = 0.1f;
                rate = 0.5f;
                shakeTime = 0.1f;
                StartCoroutine(ShakeCamera(orgPosition, shakeStrength, rate, shakeTime));
                break;
            case 1:
                shakeStrength = 0.8f;
                rate = 20f;
                shakeTime = 0.4f;
                StartCoroutine(ShakeCamera(orgPosition, shakeStrength, rate, shakeTime));
                break;
            case 2:
                shakeStrength = 0.4f;
                rate = 1f;
                shakeTime = 17f;
                StartCoroutine(ShakeCamera(orgPosition, shakeStrength, rate, shakeTime));
                break;
            case 3:
                shakeStrength = 0.8f;
                rate = 30f;
                shakeTime = 0.4f;
                StartCoroutine(ShakeCamera(orgPosition, shakeStrength, rate, shakeTime));
                break;
            case -1:
                StartCoroutine(ShakeCamera(orgPosition, shakeStrength, rate, shakeTime));
                break;
        }
    }
    /// <summary>
    /// t runs from 0 to 1 over shakeTime using scaled deltaTime, unlike LateUpdate. The amplitude
    /// fades linearly, so preset 1 (0.8 for 0.4 s) gives 0.4 at halfway. Each frame picks a rate
    /// between rate/1.3 and rate+1 and random signs for the sine and cosine.
    /// </summary>
    private IEnumerator ShakeCamera(Vector3 orgPosition, float shakeStrength, float rate, float shakeTime)
    {
        shake_camera = true;
        float t = 0f;
        float speed = 1f / shakeTime;
        while ((t < 1f) && (shake_camera))
        {
            t += Time.deltaTime * speed;
            float m_doubleRate = rate / 1.3f;
            float m_newRate = UnityEngine.Random.Range(m_doubleRate, rate + 1f);
            System.Random m_Random = new System.Random();
            int m_rollOne = m_Random.Next(0, 2) == 0 ? -1 : 1;
            int m_rollTwo = m_Random.Next(0, 2) == 0 ? -1 : 1;
            cameraShakeNode.localPosition = orgPosition + new Vector3(Mathf.Sin(m_rollOne * m_newRate * t), Mathf.Cos(m_rollTwo * m_newRate * t), 0f) * Mathf.Lerp(shakeStrength, 0f, t);
            yield return null;
        }
        // Restores the rest position whether the loop ended by time or by StopShakeCamera.
        cameraShakeNode.localPosition = orgPosition;
        shake_camera = false;
    }
    //关闭相机震动控制
    public void StopShakeCamera()
    {
        shake_camera = false;
    }
}
