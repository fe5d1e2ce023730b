using UnityEngine;

public class BottomSprite : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
            // Placement only runs when IsIphoneX is true; otherwise the object is hidden.
            if (CameraAspectRatio.IsIphoneX) { // check mobile devices support 
            Camera cam = GameObject.FindWithTag("MyCamera").GetComponent<Camera>();
            // Viewport (0.5, 0.05) is horizontally centred and five percent up from the bottom.
            Vector3 temp = cam.ViewportToWorldPoint(new Vector3(0.5f,0.05f, 0));
            temp.z = 0;
            transform.position = temp;
        }
        else { // if the device not support, disable the object
            gameObject.SetActive(false);
        }
    }
}
