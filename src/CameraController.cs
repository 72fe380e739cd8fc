/*
 * Turns a camera rig and zooms its child camera. Yaw is the sum of an eased team yaw and a player
 * offset from the Horizontal axis, and field of view follows zoomProgress. On a turn change,
 * SnapToTeam eases the rig toward the new team's side. It also locks horizontal input for a fixed
 * time and forces a zoom-out until zoomProgress reaches 1. Each frame, the rotation and zoom
 * change also drive the wind sound and camera distance audio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [Header("Rotation")]
    public float attackYaw;
    public float defenceYaw = 180;
    public float rotationTeamChangeSpeed = 1;
    public float maxRotation = 80;
    public float teamSwitchInputLockTime = 2;
    public float YawDelta { get; private set; }

    public float zoomSpeed = 4;
    [Header("Zoom")]
    [Range(0, 1)]
    public float zoomProgress;
    public float zoomInFieldOfView = 20;
    public float zoomOutFieldOfView = 35;

    private Camera childCamera;
    private float targetYaw;
    private float smoothYaw;
    private float inputYaw;
    private float previousFrameYaw;
    private bool lockHorizontalInput;
    private bool lockVerticalInput;
    private float fovDelta;

    public IEnumerator HorizontalInputLockCoroutine()
    {
        lockHorizontalInput = true;
        yield return new WaitForSeconds(teamSwitchInputLockTime);
        lockHorizontalInput = false;
        yield return null;
    }

    public IEnumerator VerticalInputLockCoroutine()
    {
        lockVerticalInput = true;
        // Ends only when zoomProgress is exactly 1, which Update's Clamp01 reaches while this lock
        // is set.
        yield return new WaitUntil(() => { return zoomProgress == 1; });
        lockVerticalInput = false;
        yield return null;
    }

    public void SnapToTeam(GameLogic.teams team)
    {
        StartCoroutine(HorizontalInputLockCoroutine());

        // Folding the current offset into smoothYaw and zeroing inputYaw keeps the visible yaw
        // unchanged, so the turn starts from where the camera already is.
        smoothYaw = GetCameraYaw();
        inputYaw = 0;
        StartCoroutine(VerticalInputLockCoroutine());

        // The camera turns to the side of the team that just became current.
        if (team == GameLogic.teams.ATTACK)
            targetYaw = attackYaw;
        else
            targetYaw = defenceYaw;
    }

    private void Awake()
    {
        childCamera = GetComponentInChildren<Camera>();
        childCamera.fieldOfView = CalculateFieldOfView();
    }

    private void Update()
    {
        UpdateRotation();

        fovDelta = childCamera.fieldOfView;

        if (lockVerticalInput)
        {
            // Zooms out at 2 per second, so from progress 0 a full zoom-out takes half a second.
            zoomProgress = Mathf.Clamp01(zoomProgress + Time.deltaTime * 2);
        }
        else
        {
            // Scrolling up, or a positive Vertical axis, lowers progress and so zooms in.
            zoomProgress = Mathf.Clamp01(zoomProgress - Input.GetAxis("Mouse ScrollWheel") - Input.GetAxis("Vertical"));
        }

        childCamera.fieldOfView = Mathf.Lerp(childCamera.fieldOfView,
            CalculateFieldOfView(),
            Time.deltaTime * zoomSpeed);

        // Leaves this frame's field-of-view change, which the wind sound scales by 4.
        fovDelta -= childCamera.fieldOfView;

        //AUDIO
        if (AudioManager.Instance != null)
        { 
            AudioManager.Instance.SFXWrapper.UpdateCameraDistance(zoomProgress);
            AudioManager.Instance.SFXWrapper.UpdateWindSpeed(Mathf.Clamp01(YawDelta + Mathf.Abs(fovDelta * 4)));
        }
    }

    /// <summary>
    /// Maps progress 0..1 linearly from zoomInFieldOfView to zoomOutFieldOfView: with 20 and 35,
    /// progress 0.5 gives 27.5.
    /// </summary>
    float CalculateFieldOfView() => zoomInFieldOfView + zoomProgress * (zoomOutFieldOfView - zoomInFieldOfView);

    private void UpdateRotation()
    {
        previousFrameYaw = GetCameraYaw();

        smoothYaw = Mathf.LerpAngle(smoothYaw, targetYaw,
            Time.deltaTime * rotationTeamChangeSpeed);

        if (!lockHorizontalInput)
        {
            // The offset builds up frame by frame and stays within plus or minus maxRotation
            // degrees of the team yaw.
            inputYaw = Mathf.Clamp(inputYaw - Input.GetAxis("Horizontal"),
                -maxRotation, maxRotation);
        }

        YawDelta = Mathf.Abs(GetCameraYaw() - previousFrameYaw);

        transform.rotation = Quaternion.Euler(0, GetCameraYaw(), 0);
    }

    private float GetCameraYaw()
    {
        return smoothYaw + inputYaw;
    }
}
