/*
 * Shows a sound icon and mirrors its state into LevelPass.singleton.IsSound; Start reads the
 * "sound" preference, where a missing key counts as on.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    public Image soundImage;
    public Sprite soundOn, soundOff;

    void Start()
    {
        if(PlayerPrefs.GetInt("sound", 1) == 1) {
            soundImage.sprite = soundOn;
            LevelPass.singleton.IsSound = true;

        }
        else {
            soundImage.sprite = soundOff;
            LevelPass.singleton.IsSound = false;

        }
    }

    /// <summary>
    /// The sprite on display is the state, so if the image shows neither sprite, a click does
    /// nothing.
    /// </summary>
    public void OnSoundButtonClicked() {
        if(soundImage.sprite == soundOn) {
            soundImage.sprite = soundOff;
            LevelPass.singleton.IsSound = false;
        }

        else if(soundImage.sprite == soundOff) {
            soundImage.sprite = soundOn;
            LevelPass.singleton.IsSound = true;
        }
    }
}
