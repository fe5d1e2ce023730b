using UnityEngine;

public class SetCameraAspect : MonoBehaviour
{
    /// <summary>
    /// Awake runs before any Start, so the forced aspect is in place for later setup.
    /// </summary>
    void Awake()
    {
          if(CameraAspectRatio.IsIphoneX) { // if the current device supports this game
        Camera cam = GetComponent<Camera>();
        cam.aspect = 9f/16f;
        }
    }
}
