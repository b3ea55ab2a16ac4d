/*
 * Enables or disables the Camera on this object, which Awake caches, so CameraActive needs Awake
 * to have run.
 */
using UnityEngine;

public class ShopCamera : MonoBehaviour
{
    public Camera currentCamera;
    private void Awake()
    {
            currentCamera = GetComponent<Camera>();
    }

    public void CameraActive(bool activated)
    {
        if(activated)
        {
            currentCamera.enabled = true;
        }
        else
        {
            currentCamera.enabled = false;
        }
    }
}
