using UnityEngine;

/// <summary>
/// Carries sound, ad and scene choices between scenes. The first copy is kept across scene loads;
/// the copy that each later scene brings removes itself.
/// </summary>
public class LevelPass : MonoBehaviour
{
    public static LevelPass singleton;

    public AudioSource audio;
    public AudioClip clickSfx, whistleSfx, rightSfx, wrongSfx;

    [HideInInspector] public bool rewardedAd;
    [HideInInspector] public bool gotoLevel;
    [HideInInspector] public string levelName;
    // Ads stay on until the no-ads purchase turns them off.
    [HideInInspector] public bool ShowAds = true;

    // Kept in PlayerPrefs under "sound", the key SoundManager reads: 1 on, 0 off, missing means on.
    public bool IsSound
    {
        get { return PlayerPrefs.GetInt("sound", 1) == 1; }
        set { PlayerPrefs.SetInt("sound", value ? 1 : 0); }
    }

    private void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (singleton != this)
        {
            Destroy(gameObject);
        }
    }
}
