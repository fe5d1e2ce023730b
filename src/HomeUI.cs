/*
 * Drives the home menu. Start prepares ZPlayerPrefs and applies the optional debug flags, then
 * Escape and button calls switch Animator states, with menuId recording whether the level screen
 * (1) or home (0) is shown.
 */
using UnityEngine;

public class HomeUI : MonoBehaviour
{
    private Animator animator;

    private int menuId;

    public bool clearPlayerPrefs, unlockAllLevel;
    public string privacyPolicyUrl;
    LevelPass LP;

    private void Start() 
    {
        LP = LevelPass.singleton;

        Time.timeScale = 1f;
        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");
        if(clearPlayerPrefs == true)
        {
            ZPlayerPrefs.DeleteAll();
        }

        if (unlockAllLevel == true)
        {
            // Unlocks levels 0 to 14, and from level 2 up also sub-levels 1 to 3; for example, i =
            // 2 writes level2Unlock and level2.1Unlock through level2.3Unlock.
            for (int i = 0; i < 15; i++)
            {
                ZPlayerPrefs.SetInt("level" + i + "Unlock", 1);
                if (i > 1)
                {
                    for (int j = 1; j < 4; j++)
                    {
                        ZPlayerPrefs.SetInt("level" + i + "." + j + "Unlock", 1);
                    }
                }
            }
        }

        animator = GetComponent<Animator>();

        menuId = 0;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // ToLevel uses animator, so this must come after GetComponent; clearing the flag keeps it
        // to one jump per request.
        if(LP.gotoLevel == true)
        {
            ToLevel();
            LP.gotoLevel = false;
        }
    }

    private void Update() 
    {
        // Escape quits from the home screen and goes back home from the level screen.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if (menuId == 0)
            {
                ToQuit();
            }
            else
            {
                ToHome();
            }
        }
    }

    public void ToLevel()
    {
        if(LP.IsSound) LP.audio.PlayOneShot(LP.clickSfx, 1f);
        animator.SetTrigger("toLevel");
        menuId = 1;
    }

    public void ToHome()
    {
        if(LP.IsSound) LP.audio.PlayOneShot(LP.clickSfx, 1f);
        animator.SetTrigger("toHome");
        menuId = 0;
    }

    public void ToQuit()
    {
        if(LP.IsSound) LP.audio.PlayOneShot(LP.clickSfx, 1f);
        Application.Quit();
    }

    public void OnPrivacyPolicyButtonClicked()
    {
        Application.OpenURL(privacyPolicyUrl);
    }
}
