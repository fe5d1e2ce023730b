/*
 * Runs one stage: it spawns trains at the first child of the gate rail, refreshes the count, nyawa
 * and time panels every frame, and shows a result panel when the stage ends. Levels other than 14
 * spawn a fixed list of trains at the gaps in timerList, grade the run in stars, and save stars
 * and unlocks through ZPlayerPrefs. Level 14 spawns without end at random gaps that shrink, and
 * keeps a highscore in PlayerPrefs. Update reads the public counters trainArrived,
 * correctTrainCount, wrongTrainCount and nyawaCount but does not advance them. Time.timeScale acts
 * as the shared freeze: the tutorial, pause, result and offer paths set it to 0, and Start, Resume
 * and Go set it back to 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameTrainManager : MonoBehaviour
{
    /// <summary>
    /// Finds the scene's GameTrainManager the first time it is read and caches it in _instance. A
    /// null result is searched for again on the next read.
    /// </summary>
    public static GameTrainManager instance
    {        
        get
        {            
            if (GameTrainManager._instance == null)
            {               
                GameTrainManager._instance = UnityEngine.Object.FindObjectOfType<GameTrainManager>();            
            }            
            return GameTrainManager._instance;

        }
    }
    public static GameTrainManager _instance;

    /// <summary>
    /// level picks the mode and the rules: 14 is the endless mode, and every other value uses
    /// timerList. The scale, speed, star and unlock thresholds below all compare against it, so
    /// each scene must set it in the inspector.
    /// </summary>
    public int level = 0;
    public int subLevel;
    public float timer = 0;
    public float countdown;
    private int randomIndex;
    /// <summary>
    /// Starts at -1 so the first sprite pick is never rerolled.
    /// </summary>
    private int lastIndex = -1;
    /// <summary>
    /// Allows at most one interstitial attempt per scene load across the game-over, home and retry
    /// paths.
    /// </summary>
    private bool showAds = true;

    [SerializeField] private GameObject trainPrefab;
    [SerializeField] private Sprite[] availableTrainSprites;
    /// <summary>
    /// Each entry is the wait in seconds before the next train. The list length is the number of
    /// trains, and its sum is the starting countdown.
    /// </summary>
    [SerializeField] private float[] timerList;
    private Transform gateRail;

    [HideInInspector] public bool isWatchAds;

    public int trainCount;
    /// <summary>
    /// Number of trains spawned so far. On timed levels it is also the index of the next gap in
    /// timerList.
    /// </summary>
    public int trainCountIndex;
    public int trainArrived;
    public int nyawaCount;
    [HideInInspector] public int maxNyawaCount;
    [HideInInspector] public int wrongTrainCount;
    public int correctTrainCount;
    private int starResult;

    GameObject panelTrainCount;
    GameObject panelNyawaCount;
    GameObject panelWaktuCount;
    GameObject panelResult;
    [HideInInspector] public GameObject panelPause;
    [SerializeField] private GameObject tutorialFive;

    TextMeshProUGUI textTrainCount;
    TextMeshProUGUI textNyawaCount;
    TextMeshProUGUI textWaktuCount;
    public bool isPaused = false;
    TextMeshProUGUI textGameResult;
    TextMeshProUGUI textCorrectTrainCount;
    TextMeshProUGUI textExistingTrainCount;
    GameObject[] stars;

    Button pauseButton;
    Button goToHomeButton;
    Button resumeNextLevelButton;
    Button retryButton;

    LevelPass LP;

    /// <summary>
    /// Gap range for level 14. Both ends start at their start value, drop by their Diff once for
    /// every scoreDiff trains, and are never lower than their Limit. scoreDiff must not be zero,
    /// because it is used as an integer divisor.
    /// </summary>
    [SerializeField] float startTimerValueMin;
    [SerializeField] float startTimerValueMax;
    [SerializeField] float timerValueMinDiff;
    [SerializeField] float timerValueMaxDiff;
    [SerializeField] float timerValueMinLimit;
    [SerializeField] float timerValueMaxLimit;
    [SerializeField] int scoreDiff;

    AudioSource trainAudio;
    /// <summary>
    /// The life panel's normal scale, which Update eases back to after the ad bonus enlarges it.
    /// </summary>
    Vector3 liveSize = new Vector3();
    public GameObject panelOffer;
    AdManager AM;

    /// <summary>
    /// GameObject.Find only returns active objects, so these panels must be active in the scene
    /// when Awake runs; Start hides the result and pause panels afterwards. The result panel's
    /// children are read by position, so reordering them breaks these lookups and the button wiring
    /// in Start.
    /// </summary>
    private void Awake()
    {
        //Setup all requirements
        gateRail = GameObject.FindGameObjectWithTag("Rel_Gerbang").transform;

        panelTrainCount = GameObject.Find("PANEL_JumlahKereta");
        panelNyawaCount = GameObject.Find("PANEL_JumlahNyawa");
        // Level 14 neither looks up nor updates the time panel, so its scene can run without one.
        if (level != 14)
        {
            panelWaktuCount = GameObject.Find("PANEL_JumlahWaktu");
        }
        panelResult = GameObject.Find("PANEL_Result");
        panelPause = GameObject.Find("PANEL_Pause");
        pauseButton = GameObject.Find("BUTTON_Pause").GetComponent<Button>();

        textTrainCount = panelTrainCount.GetComponentInChildren<TextMeshProUGUI>();
        textNyawaCount = panelNyawaCount.GetComponentInChildren<TextMeshProUGUI>();
        if (level != 14)
        {
            textWaktuCount = panelWaktuCount.GetComponentInChildren<TextMeshProUGUI>();
        }
        textGameResult = panelResult.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
        textCorrectTrainCount = panelResult.transform.GetChild(3).GetComponent<TextMeshProUGUI>();
        textExistingTrainCount = panelResult.transform.GetChild(5).GetComponent<TextMeshProUGUI>();
        // The star objects must be in order, because a starResult of n turns on the first n of
        // them.
        stars = new GameObject[] {
            panelResult.transform.GetChild(6).gameObject,
            panelResult.transform.GetChild(7).gameObject,
            panelResult.transform.GetChild(8).gameObject};

        LP = LevelPass.singleton;
        trainAudio = GetComponent<AudioSource>();
        trainAudio.volume = 0;

        Advertisement.Initialize(AdManager.singleton.AndroidUnityRewardID);     //Initialize Unity Ads
        AM = AdManager.singleton;
        // Loads an interstitial in advance so that a later IsLoaded check can find one ready to
        // Show.
        AM.RequestInterstitial();
    }
    // Start is called before the first frame update
    void Start()
    {
        if (AdManager.singleton != null)
        {
            AdManager.singleton.HideBanner();
        }
        lastIndex = -1;
        trainCountIndex = 0;
        isPaused = false;
        // Keeps the inspector value as the maximum before any ad bonus raises both numbers.
        maxNyawaCount = nyawaCount;
        starResult = 0;

        // For example, timerList {2, 3} gives a countdown of 5 seconds and a trainCount of 2. An
        // empty list leaves countdown and trainCount at their inspector values.
        if (timerList.Length != 0)
        {
            for (int i = 0; i < timerList.Length; ++i)
            {
                countdown += timerList[i];
            }

            trainCount = timerList.Length;
        }

        if (level == 1)
        {
            // On level 1, one extra arrival is needed before trainArrived reaches trainCount and
            // the stage ends.
            trainArrived = -1;
        }
        else
        {
            trainArrived = 0;
        }

        // Time.timeScale is global and carries over between scenes, and the result, pause and
        // offer paths leave it at 0, so every stage starts unfrozen.
        Time.timeScale = 1;

        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");
        // The level select opens on the page of this level.
        ZPlayerPrefs.SetInt("activeLevel", level);

        panelResult.SetActive(false);
        panelPause.SetActive(false);

        // Clears listeners added at runtime before adding a single handler, so the click actions
        // are not doubled.
        pauseButton.onClick.RemoveAllListeners();
        pauseButton.onClick.AddListener(() => Pause());

        // The same field is reused for each pair of buttons. After these lines it holds the pause
        // panel's button, and both buttons keep their own listener.
        goToHomeButton = panelResult.transform.GetChild(9).GetComponent<Button>();
        goToHomeButton.onClick.RemoveAllListeners();
        goToHomeButton.onClick.AddListener(() => GoToHome());
        goToHomeButton = panelPause.transform.GetChild(2).GetComponent<Button>();
        goToHomeButton.onClick.RemoveAllListeners();
        goToHomeButton.onClick.AddListener(() => GoToHome());

        resumeNextLevelButton = panelResult.transform.GetChild(11).GetComponent<Button>();
        resumeNextLevelButton.onClick.RemoveAllListeners();
        resumeNextLevelButton.onClick.AddListener(() => GoToNextLevel());
        // On the pause panel this slot resumes the game, while on the result panel it goes to the
        // next level.
        resumeNextLevelButton = panelPause.transform.GetChild(4).GetComponent<Button>();
        resumeNextLevelButton.onClick.RemoveAllListeners();
        resumeNextLevelButton.onClick.AddListener(() => Resume());

        retryButton = panelResult.transform.GetChild(10).GetComponent<Button>();
        retryButton.onClick.RemoveAllListeners();
        retryButton.onClick.AddListener(() => Retry());
        retryButton = panelPause.transform.GetChild(3).GetComponent<Button>();
        retryButton.onClick.RemoveAllListeners();
        retryButton.onClick.AddListener(() => Retry());

        // Sets the first gap of the endless mode and freezes the game behind the tutorial until Go
        // is called. With correctTrainCount at 0, the gap is drawn from the plain start range.
        if (level == 14)
        {
            // Integer division makes the drop happen in steps. With scoreDiff 5 and 12 trains, 12
            // / 5 = 2, so two times timerValueMinDiff is subtracted.
            float valueMin = startTimerValueMin - (correctTrainCount / scoreDiff) * timerValueMinDiff;
            if (valueMin < timerValueMinLimit)
            {
                valueMin = timerValueMinLimit;
            }
            float valueMax = startTimerValueMax - (correctTrainCount / scoreDiff) * timerValueMaxDiff;
            if (valueMax < timerValueMaxLimit)
            {
                valueMax = timerValueMaxLimit;
            }
            timer = Random.Range(valueMin, valueMax);

            tutorialFive.SetActive(true);
            panelTrainCount.SetActive(false);
            panelNyawaCount.SetActive(false);
            pauseButton.gameObject.SetActive(false);
            isPaused = true;
            Time.timeScale = 0;
        }

        // Read before the ad bonus multiplies the panel's scale by 1.5, so the panel shrinks back
        // to its normal size.
        liveSize = panelNyawaCount.transform.localScale;

        // A granted rewarded ad adds one life to both the current and maximum count, marks the run
        // with isWatchAds for the star rules, and the flag is consumed so it applies to one run only.
        // The enlarged life panel shrinks back toward liveSize in Update.
        if (LP.rewardedAd)
        {
            isWatchAds = true;
            maxNyawaCount++;
            nyawaCount++;
            LP.rewardedAd = false;
            panelNyawaCount.transform.localScale *= 1.5f;
        }

        showAds = true;
    }

    // Update is called once per frame
    void Update()
    {
        // The end checks below compare with exactly 0, so a count pushed below zero is raised to 0
        // to still end the stage.
        if (nyawaCount < 0)
        {
            nyawaCount = 0;
        }

        // The train sound plays only while trains are still expected and the game is not frozen.
        if (trainCount - trainArrived > 0 && trainAudio != null && Time.timeScale != 0)
        {
            trainAudio.mute = false;
        }
        else
        {
            trainAudio.mute = true;
        }

        // Each frame closes part of the gap to liveSize, so the scale approaches it without a
        // fixed end time. While timeScale is 0, deltaTime is 0 and the panel stays enlarged.
        panelNyawaCount.transform.localScale = Vector3.Lerp(panelNyawaCount.transform.localScale, liveSize, Time.deltaTime * 4);
        // Shows correct trains over trains spawned so far, and current nyawa over the maximum.
        textTrainCount.SetText(correctTrainCount + "/" + trainCountIndex);
        textNyawaCount.SetText(nyawaCount + "/" + maxNyawaCount);

        if (level != 14)
        {
            // Without a timerList, no train spawns and the time panel stays at "00:00".
            if (timerList.Length == 0)
            {
                textWaktuCount.SetText("00:00");
            }

            if (timerList.Length != 0 && trainCount > 0)
            {
                // The countdown is only shown to the player. When it reaches zero, the display
                // reads "00:00" but the stage does not end here.
                if (countdown > 0)
                {
                    countdown -= Time.deltaTime;
                    string countMin = string.Empty;
                    string countSec = string.Empty;
                    // The cast applies to countdown before the division. For example, 125.7
                    // becomes 125, so min is 2 and sec is 125 - 120 = 5, which displays "02:05".
                    int min = (int)countdown / 60;
                    if (min < 10)
                        countMin = "0" + min;
                    else
                        countMin = string.Empty + min;
                    int sec = (int)countdown - (60 * min);
                    if (sec < 10)
                        countSec = "0" + sec;
                    else
                        countSec = string.Empty + sec;
                    textWaktuCount.SetText(countMin + ":" + countSec);
                }
                else
                {
                    textWaktuCount.SetText("00:00");
                }

                // The timer counts up to the gap for the current train. When the gap is reached,
                // the train spawns and the timer resets to 0, dropping any overshoot. The index
                // stops advancing at the list length, so no more trains spawn.
                if (trainCountIndex < timerList.Length)
                {
                    timer += Time.deltaTime;
                    if (timer >= timerList[trainCountIndex])
                    {
                        GameObject train = Instantiate(trainPrefab,
                            gateRail.GetChild(0).transform.position,
                            gateRail.GetChild(0).transform.rotation);

                        // The checks run in order, so each later one overrides the earlier ones.
                        // Level 2 uses 0.4, levels 3 to 6 use 0.3, level 11 uses 0.26, and levels
                        // 7 to 10 and 12 or higher use 0.275. Levels 0 and 1 keep the prefab's
                        // scale.
                        if (level >= 2)
                        {
                            train.transform.localScale = new Vector3(.4f, .4f, 1);
                        }

                        if (level >= 3)
                        {
                            train.transform.localScale = new Vector3(.3f, .3f, 1);
                        }

                        if (level >= 7)
                        {
                            train.transform.localScale = new Vector3(.275f, .275f, 1);

                            if (level == 11)
                            {
                                train.transform.localScale = new Vector3(.26f, .26f, 1);
                            }
                        }

                        // Rerolls until the sprite differs from the previous train's. The chosen
                        // index is stored on the train as trainIndex and also picks its sprite, so
                        // the two always match.
                        randomIndex = Random.Range(0, availableTrainSprites.Length);
                        while (randomIndex == lastIndex)
                        {
                            randomIndex = Random.Range(0, availableTrainSprites.Length);
                        }

                        GameTrain trainComp = train.GetComponent<GameTrain>();
                        trainComp.trainIndex = randomIndex;

                        // Levels 2 to 5 get a straight speed of 0.7, and level 6 and above get
                        // 0.6; both get a curving speed of 90. Levels 0 and 1 keep the prefab's
                        // speeds.
                        if (level >= 2)
                        {
                            trainComp.curvingSpeed = 90;
                            trainComp.straightSpeed = 0.7f;
                        }

                        if (level >= 6)
                        {
                            trainComp.curvingSpeed = 90;
                            trainComp.straightSpeed = 0.6f;
                        }

                        SpriteRenderer trainRenderer = train.GetComponentInChildren<SpriteRenderer>();
                        trainRenderer.sprite = availableTrainSprites[randomIndex];
                        lastIndex = randomIndex;

                        trainCountIndex++;

                        timer = 0;
                    }
                }
            }

            // Both conditions can be true in the same frame. The "ended" text is set second, so it
            // wins, and the star and unlock steps below need nyawaCount to be nonzero.
            if (trainArrived == trainCount || nyawaCount == 0)
            {
                panelTrainCount.SetActive(false);
                panelNyawaCount.SetActive(false);
                panelWaktuCount.SetActive(false);
                pauseButton.gameObject.SetActive(false);
                panelResult.SetActive(true);

                if (trainArrived == trainCount)
                {
                    textGameResult.SetText("STAGE CLEARED!");
                }
                if (nyawaCount == 0)
                {
                    textGameResult.SetText("STAGE ENDED...");
                    // Hides the result panel's next-level button, so a failed stage cannot move
                    // ahead.
                    panelResult.transform.GetChild(11).gameObject.SetActive(false);
                }

                textCorrectTrainCount.SetText(string.Empty + correctTrainCount);
                textExistingTrainCount.SetText(string.Empty + trainCount);

                if (trainArrived == trainCount)
                {
                    if (nyawaCount != 0)
                    {
                        // Star table. Levels below 7 get 3, 2 or 1 stars for 0, 1 or 2 wrong
                        // trains. Levels 7 to 10 follow the same table, but a run with the ad
                        // bonus gets 1 star for one wrong train. Levels 11 and up give 1 star for
                        // one or two wrong trains, and a run with the ad bonus gets at most 2
                        // stars. Three or more wrong trains leave starResult at 0.
                        if (level >= 7 && level <= 10)
                        {
                            if (isWatchAds)
                            {
                                if (wrongTrainCount == 0)
                                {
                                    starResult = 3;
                                }
                                else if (wrongTrainCount == 1 || wrongTrainCount == 2)
                                {
                                    starResult = 1;
                                }
                            }
                            else
                            {
                                if (wrongTrainCount == 0)
                                {
                                    starResult = 3;
                                }
                                else if (wrongTrainCount == 1)
                                {
                                    starResult = 2;
                                }
                                else if (wrongTrainCount == 2)
                                {
                                    starResult = 1;
                                }
                            }
                        }
                        else if (level >= 11)
                        {
                            if (isWatchAds)
                            {
                                if (wrongTrainCount == 0)
                                {
                                    starResult = 2;
                                }
                                else if (wrongTrainCount == 1 || wrongTrainCount == 2)
                                {
                                    starResult = 1;
                                }
                            }
                            else
                            {
                                if (wrongTrainCount == 0)
                                {
                                    starResult = 3;
                                }
                                else if (wrongTrainCount == 1 || wrongTrainCount == 2)
                                {
                                    starResult = 1;
                                }
                            }
                        }
                        else
                        {
                            if (wrongTrainCount == 0)
                            {
                                starResult = 3;
                            }
                            else if (wrongTrainCount == 1)
                            {
                                starResult = 2;
                            }
                            else if (wrongTrainCount == 2)
                            {
                                starResult = 1;
                            }
                        }

                        for (int i = 0; i < starResult; ++i)
                        {
                            stars[i].SetActive(true);
                        }

                        // Levels 0 and 1 store a single value directly. Higher levels store a
                        // value per sub-level, and the level's total is the sum of sub-levels 1 to
                        // 3.
                        if (level <= 1)
                        {
                            ZPlayerPrefs.SetInt("level" + level + "Star", starResult);
                        }
                        else
                        {
                            // A sub-level's value only rises. For example, stored sub-level stars
                            // of 3, 2 and 0 give a "level" total of 5.
                            if (starResult > ZPlayerPrefs.GetInt("level" + level + "." + subLevel + "Star", 0, true))
                            {
                                ZPlayerPrefs.SetInt("level" + level + "." + subLevel + "Star", starResult);
                                int totalStarOnLevel = 0;
                                for (int i = 1; i < 4; ++i)
                                {
                                    totalStarOnLevel += ZPlayerPrefs.GetInt("level" + level + "." + i + "Star", 0, true);
                                }
                                ZPlayerPrefs.SetInt("level" + level + "Star", totalStarOnLevel);
                            }
                        }
                    }

                    // Unlocking needs at least one star. key names the single unlock that the
                    // guarded write further down performs, and some branches also set other unlock
                    // flags directly.
                    string key = string.Empty;
                    if (nyawaCount != 0 && starResult >= 1)
                    {
                        if (level == 0)
                        {
                            // Level 0 unlocks level 1 through the shared write below, while level
                            // 1 sets both level 2 flags here directly.
                            key = "level" + (level + 1) + "Unlock";
                        }
                        else if (level == 1)
                        {
                            ZPlayerPrefs.SetInt("level" + (level + 1) + "Unlock", 1);
                            key = "level" + (level + 1) + ".1Unlock";
                            ZPlayerPrefs.SetInt(key, 1);
                        }
                        else
                        {
                            // Finishing sub-level 3 of levels 2 to 6 unlocks the next level and
                            // its first sub-level. Earlier sub-levels unlock the next sub-level of
                            // the same level.
                            if (subLevel == 3)
                            {
                                if (level <= 6)
                                {
                                    key = "level" + (level + 1) + ".1Unlock";
                                    ZPlayerPrefs.SetInt("level" + (level + 1) + "Unlock", 1);
                                }
                            }
                            else
                            {
                                key = "level" + level + "." + (subLevel + 1) + "Unlock";
                                if (!string.IsNullOrEmpty(key))
                                {
                                    if (ZPlayerPrefs.GetInt(key) == 0)
                                    {
                                        ZPlayerPrefs.SetInt(key, 1);
                                    }
                                }
                            }

                            // From level 7 to 12, the next level opens only when this level's star
                            // total reaches level minus 3 (4 for level 7, up to 9 for level 12).
                            // When it does, all three of its sub-levels open. Otherwise key falls
                            // back to this level's first sub-level, so the shared write below only
                            // makes sure that one is set.
                            if (level > 6)
                            {
                                int levelStar = ZPlayerPrefs.GetInt("level" + level + "Star", 0, true);
                                if (level == 7)
                                {
                                    if (levelStar >= 4)
                                    {
                                        key = "level" + (level + 1) + ".1Unlock";
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + "Unlock", 1);
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + ".2Unlock", 1);
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + ".3Unlock", 1);
                                    }
                                    else
                                    {
                                        key = "level" + level + ".1Unlock";
                                    }
                                }
                                if (level == 8)
                                {
                                    if (levelStar >= 5)
                                    {
                                        key = "level" + (level + 1) + ".1Unlock";
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + "Unlock", 1);
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + ".2Unlock", 1);
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + ".3Unlock", 1);
                                    }
                                    else
                                    {
                                        key = "level" + level + ".1Unlock";
                                    }
                                }
                                if (level == 9)
                                {
                                    if (levelStar >= 6)
                                    {
                                        key = "level" + (level + 1) + ".1Unlock";
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + "Unlock", 1);
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + ".2Unlock", 1);
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + ".3Unlock", 1);
                                    }
                                    else
                                    {
                                        key = "level" + level + ".1Unlock";
                                    }
                                }
                                if (level == 10)
                                {
                                    if (levelStar >= 7)
                                    {
                                        key = "level" + (level + 1) + ".1Unlock";
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + "Unlock", 1);
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + ".2Unlock", 1);
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + ".3Unlock", 1);
                                    }
                                    else
                                    {
                                        key = "level" + level + ".1Unlock";
                                    }
                                }
                                if (level == 11)
                                {
                                    if (levelStar >= 8)
                                    {
                                        key = "level" + (level + 1) + ".1Unlock";
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + "Unlock", 1);
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + ".2Unlock", 1);
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + ".3Unlock", 1);
                                    }
                                    else
                                    {
                                        key = "level" + level + ".1Unlock";
                                    }
                                }
                                if (level == 12)
                                {
                                    if (levelStar >= 9)
                                    {
                                        key = "level" + (level + 1) + ".1Unlock";
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + "Unlock", 1);
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + ".2Unlock", 1);
                                        ZPlayerPrefs.SetInt("level" + (level + 1) + ".3Unlock", 1);
                                    }
                                    else
                                    {
                                        key = "level" + level + ".1Unlock";
                                    }
                                }
                            }
                        }

                        // Every branch above funnels into this single write, which happens only if
                        // the chosen key is not yet set. An empty key (level 13 after sub-level 3)
                        // skips it.
                        if (!string.IsNullOrEmpty(key) && ZPlayerPrefs.GetInt(key, 0, true) == 0)
                        {
                            ZPlayerPrefs.SetInt(key, 1);
                        }

                        // On level 13 the full 9 stars unlock the next level; without them the
                        // next-level button is hidden.
                        if (level == 13)
                        {
                            if (ZPlayerPrefs.GetInt("level" + level + "Star") == 9)
                            {
                                key = "level" + (level + 1) + ".1Unlock";
                                ZPlayerPrefs.SetInt("level" + (level + 1) + "Unlock", 1);
                                ZPlayerPrefs.SetInt(key, 1);
                            }
                            else
                            {
                                panelResult.transform.GetChild(11).gameObject.SetActive(false);
                            }
                        }
                    }
                }

                // Update keeps running while timeScale is 0, so this whole result block runs again
                // every frame after the stage ends. That is why the star writes above are guarded
                // by a comparison with the stored value. Levels 0 and 1 simply overwrite their
                // value.
                Time.timeScale = 0;
            }
        }
        else
        {
            // Endless mode. The timer counts down, and each time it drops below zero a train
            // spawns and a new random gap is drawn.
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                GameObject train = Instantiate(trainPrefab,
                            gateRail.GetChild(0).transform.position,
                            gateRail.GetChild(0).transform.rotation);

                train.transform.localScale = new Vector3(.275f, .275f, 1);

                randomIndex = Random.Range(0, availableTrainSprites.Length);
                while (randomIndex == lastIndex)
                {
                    randomIndex = Random.Range(0, availableTrainSprites.Length);
                }

                GameTrain trainComp = train.GetComponent<GameTrain>();
                trainComp.trainIndex = randomIndex;

                // trainCountIndex / 5 is integer division, so speed rises in steps of 0.1 every
                // five trains and is capped at 0.4. For example, at 12 trains addSpeed is 0.2,
                // straightSpeed is 0.8 and curvingSpeed is 100 + 100 × 0.25 = 125. At the cap
                // these become 1.0 and 140.
                float addSpeed = ((trainCountIndex / 5) * 0.1f);
                if (addSpeed >= 0.4f)
                {
                    addSpeed = 0.4f;
                }

                trainComp.straightSpeed = 0.6f + addSpeed;
                trainComp.curvingSpeed = 100 + (100 * (addSpeed / trainComp.straightSpeed));

                SpriteRenderer trainRenderer = train.GetComponentInChildren<SpriteRenderer>();
                trainRenderer.sprite = availableTrainSprites[randomIndex];
                lastIndex = randomIndex;

                trainCountIndex++;

                // Uses the count after the increment, so the gap narrows once every scoreDiff
                // trains, and each end is kept from going below its limit.
                float valueMin = startTimerValueMin - (trainCountIndex / scoreDiff) * timerValueMinDiff;
                if (valueMin < timerValueMinLimit)
                {
                    valueMin = timerValueMinLimit;
                }
                float valueMax = startTimerValueMax - (trainCountIndex / scoreDiff) * timerValueMaxDiff;
                if (valueMax < timerValueMaxLimit)
                {
                    valueMax = timerValueMaxLimit;
                }
                timer = Random.Range(valueMin, valueMax);
            }

            // This block repeats every frame after game over. The showAds flag keeps the
            // interstitial to a single attempt, and the highscore write happens only when the
            // score beats the stored value.
            if (nyawaCount == 0)
            {
                if (LP.ShowAds && showAds)
                {
                    showAds = false;
                    if (AM.interstitial.IsLoaded())
                    {
                        AM.interstitial.Show();
                    }
                    else
                    {
                        AM.RequestInterstitial();
                    }
                }
                if (correctTrainCount > PlayerPrefs.GetInt("Highscore"))
                {
                    PlayerPrefs.SetInt("Highscore", correctTrainCount);
                    PlayerPrefs.Save();
                }

                panelTrainCount.SetActive(false);
                panelNyawaCount.SetActive(false);
                pauseButton.gameObject.SetActive(false);
                panelResult.SetActive(true);
                textGameResult.SetText("STAGE ENDED!");
                panelResult.transform.GetChild(11).gameObject.SetActive(false);

                textCorrectTrainCount.SetText(string.Empty + correctTrainCount);
                // Endless mode has no fixed total, so the number of trains spawned is shown as the
                // total.
                textExistingTrainCount.SetText(string.Empty + trainCountIndex);

                Time.timeScale = 0;
            }
        }
    }

    /// <summary>
    /// Tries the interstitial, plays the click sound if enabled, unfreezes time so Home does not
    /// start frozen, and loads the Home scene.
    /// </summary>
    public void GoToHome()
    {
        if (LP.ShowAds && showAds)
        {
            showAds = false;
            if (AM.interstitial.IsLoaded())
            {
                AM.interstitial.Show();
            }
            else
            {
                AM.RequestInterstitial();
            }
        }
        if (LP.IsSound)
        {
            LP.audio.PlayOneShot(LP.clickSfx, 1.0f);
        }
        Time.timeScale = 1;
        LP.gotoLevel = true;
        SceneManager.LoadScene("Home");
    }

    /// <summary>
    /// Builds the next scene name from level and subLevel. Level 0 gives "Level2", and level 1
    /// sub-level 2 gives "Level3.3". Sub-level 3 of level 5 gives "Level7.1", and level 4 sub-level
    /// 2 gives "Level5.3".
    /// </summary>
    public void GoToNextLevel()
    {
        if (LP.IsSound)
        {
            LP.audio.PlayOneShot(LP.clickSfx, 1.0f);
        }
        Time.timeScale = 1;
        string levelMoveAfter = string.Empty;
        if (level >= 1)
        {
            if (subLevel == 3)
            {
                levelMoveAfter = "Level" + (level + 2) + ".1";
            }
            else if (level == 1)
            {
                levelMoveAfter = "Level" + (level + 2) + "." + (subLevel + 1);
            }
            else
            {
                levelMoveAfter = "Level" + (level + 1) + "." + (subLevel + 1);
            }
        }
        else
        {
            levelMoveAfter = "Level" + (level + 2);
        }

        // From level 7 on, moving ahead goes through the offer panel with the game frozen, and the
        // target scene is stored in LevelPass.levelName. After sub-level 3 this happens only when
        // the level's stars have unlocked the next level; otherwise the game returns to Home.
        if (level < 7)
        {
            SceneManager.LoadScene(levelMoveAfter);
        }
        else
        {
            // After sub-level 3, the next level opens only if the unlock steps in Update set its
            // flag.
            if (subLevel == 3)
            {
                if (ZPlayerPrefs.GetInt("level" + (level + 1) + "Unlock") == 1)
                {
                    Time.timeScale = 0;
                    LP.levelName = levelMoveAfter;
                    panelOffer.SetActive(true);
                }
                else
                {
                    GoToHome();
                }
            }
            else
            {
                Time.timeScale = 0;
                LP.levelName = levelMoveAfter;
                panelOffer.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Tries the interstitial at most once, then restarts right away through
    /// OnRetryButtonClickedOnAdsClosed without waiting for the ad to close.
    /// </summary>
    public void Retry()
    {
        if (LP.ShowAds && showAds)
        {
            showAds = false;
            if (AM.interstitial.IsLoaded())
            {
                AM.interstitial.Show();
            }
            else
            {
                AM.RequestInterstitial();
            }
        }
        OnRetryButtonClickedOnAdsClosed();
    }

    public void OnRetryButtonClickedOnAdsClosed()
    {
        // Clears AdManager's close callback, so a later interstitial close does not run a restart
        // again.
        AM.onInterstitialClosed = null;
        if (LP.IsSound)
        {
            LP.audio.PlayOneShot(LP.clickSfx, 1.0f);
        }
        Time.timeScale = 1;

        // Below level 7, the current scene reloads directly. From level 7 on, the current scene's
        // name goes to LevelPass and the offer panel opens with the game frozen.
        if (level < 7)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        else
        {
            Time.timeScale = 0;
            LP.levelName = Application.loadedLevelName;
            panelOffer.SetActive(true);
        }
    }

    public void Pause()
    {
        if (LP.IsSound)
        {
            LP.audio.PlayOneShot(LP.clickSfx, 1.0f);
        }
        // The isPaused guard makes repeated clicks on Pause harmless. Resume checks the same flag
        // in the opposite direction.
        if (!isPaused)
        {
            pauseButton.gameObject.SetActive(false);
            panelPause.SetActive(true);
            Time.timeScale = 0;

            isPaused = true;
        }
    }

    public void Resume()
    {
        if (LP.IsSound)
        {
            LP.audio.PlayOneShot(LP.clickSfx, 1.0f);
        }
        if (isPaused)
        {
            Time.timeScale = 1;
            pauseButton.gameObject.SetActive(true);
            panelPause.SetActive(false);

            isPaused = false;
        }
    }

    /// <summary>
    /// Closes the level 14 tutorial, shows the play UI and releases the pause and freeze that Start
    /// set for that level.
    /// </summary>
    public void Go()
    {
        if (LP.IsSound)
        {
            LP.audio.PlayOneShot(LP.clickSfx, 1.0f);
        }
        tutorialFive.SetActive(false);
        panelTrainCount.SetActive(true);
        panelNyawaCount.SetActive(true);
        pauseButton.gameObject.SetActive(true);
        isPaused = false;
        Time.timeScale = 1;
    }
}
