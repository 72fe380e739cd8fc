using UnityEngine;

/// <summary>
/// Static yaw lets other scripts read the current backdrop angle.
/// </summary>
public class BackgroundCheckerboardMouseFollow : MonoBehaviour
{
    public static float TargetYaw = 0f;

    public float maxRotation = 6f;
    public float smoothSpeed = 2f;

    void Update()
    {
        // Maps the mouse x to -1..1 across the window width, e.g. x 960 of 1920 gives 0.
        float mouseX = (Input.mousePosition.x / Screen.width) * 2f - 1f;

        // Frame-rate scaled lerp eases toward at most maxRotation degrees the opposite way of the
        // mouse.
        TargetYaw = Mathf.Lerp(TargetYaw, -mouseX * maxRotation, Time.deltaTime * smoothSpeed);
        transform.rotation = Quaternion.Euler(7f, TargetYaw, 0f);
    }
}
