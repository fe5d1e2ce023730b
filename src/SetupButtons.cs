/*
 * When CameraAspectRatio.IsIphoneX holds, Start moves this element's anchored position down 120
 * units and keeps x.
 */
using UnityEngine;

public class SetupButtons : MonoBehaviour
{
    void Start() {
        if(CameraAspectRatio.IsIphoneX) {
            RectTransform rect = GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y - 20*6);
        }
    }
}
