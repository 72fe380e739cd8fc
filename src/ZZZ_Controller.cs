/*
 * Turns this object to face the main camera every frame, caching that camera in a shared static
 * field.
 */
using UnityEngine;

public class ZZZ_Controller : MonoBehaviour
{
    private static Camera myCamera;

    private void Start()
    {
        if (myCamera == null)
        {
            myCamera = Camera.main;
        }
    }
    void Update()
    {
        this.transform.LookAt(myCamera.transform);
    }
}
