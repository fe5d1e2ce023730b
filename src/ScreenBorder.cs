using UnityEngine;

public class ScreenBorder : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Shown only when the device model contains "iPad"; Contains is case-sensitive.
        if(!SystemInfo.deviceModel.Contains("iPad")) { // if the device is not iPad, disable this object
            gameObject.SetActive(false);
        }
        else {
            Camera cam = GameObject.FindWithTag("MyCamera").GetComponent<Camera>(); // found camera
            if(cam != null) {
                Vector3 temp = cam.ViewportToWorldPoint(new Vector3(0.5f,0.5f, 0));
                temp.z = 0;
                transform.position = temp;
                // The border is centred on the camera view and turned 180 degrees about z.
                transform.Rotate(new Vector3(0,0,180)); // turn it around

            }
        }
    }
}
