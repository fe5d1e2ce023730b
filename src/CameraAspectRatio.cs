using UnityEngine;

public class CameraAspectRatio : MonoBehaviour
{
    public const string Identifier_A = "iPhone10,3";
    public const string Identifier_B = "iPhone10,6";

    /// <summary>
    /// True on the two device models named above, so that callers take their iPhone X path there.
    /// </summary>
    public static bool IsIphoneX
    {
        get{
           return SystemInfo.deviceModel == Identifier_A || SystemInfo.deviceModel == Identifier_B;
        }  
    }

    // Start is called before the first frame update
    void Start()
    {
        if(IsIphoneX) { // check mobile devices support 
            float designAR = 9f/16f; // design aspect ratio
            float ar = (float)Screen.width / (float)Screen.height; 
            // Screen aspect over 9:16. For example, 1080x2340 gives 0.4615 / 0.5625 ≈ 0.82, so the
            // view gets height 0.82 and y 0.09, with bars above and below.
            float sizeMult = ar / designAR;
            Camera camera = GetComponent<Camera>(); 
            // if orignial size is bigger
            if (sizeMult < 1) {
                var rect = camera.rect; // create a rectangle to store camera width and height
                rect.width = 1;
                rect.height = sizeMult;
                rect.x = 0;
                rect.y = (1-sizeMult)/2;
                camera.rect = rect; // modify the rect of camera
            }
            // if designAR is bigger 
           else {
                // Wider screen: 3:4 gives 0.75 / 0.5625 ≈ 1.33, so width 0.75 and x 0.125, with
                // bars left and right.
                float inverseMult = 1/sizeMult;
                Rect rect = camera.rect;
                rect.width = inverseMult;
                rect.height = 1;
                rect.x = (1 - inverseMult)/2;
                rect.y = 0;
                camera.rect = rect;
            }

            // FindObjectsOfType only returns active objects, so inactive fitters are not refitted
            // here.
            SpriteFitter[] sprite = GameObject.FindObjectsOfType<SpriteFitter>(); // found all sprites which have SpriteFitter
            for(int i = 0; i<sprite.Length; i++) {
                sprite[i].FitCamera();
            }
        }
    }
}
