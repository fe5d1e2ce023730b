/*
 * Stores the first awakened instance as the static Instance, and hides restoreButton each time
 * this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RestorePurchase : MonoBehaviour
{
    public static RestorePurchase Instance;
    public Button restoreButton;
    void Awake()
    {
        if(Instance == null) {
            Instance = this;
        }
    }

    void OnEnable()
    {
        restoreButton.gameObject.SetActive(false);
    }

}
