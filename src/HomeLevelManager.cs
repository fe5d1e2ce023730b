/*
 * Drives the level-select menu, showing the levels six at a time in a fixed set of button slots.
 * Start works out which page holds the saved active level, marks the first level unlocked and
 * draws that page with Pagination. NextPage and PreviousPage move the page and redraw it. A slot's
 * click handler opens the sub-level panel for levels above 2, or calls OnSubLevelButtonClicked to
 * load levels 1 and 2 directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Advertisements;

public class HomeLevelManager : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake is stored; later instances leave it unchanged.
    /// </summary>
    public static HomeLevelManager Instance;

    [SerializeField] private int levels;

    /// <summary>
    /// Buttons per page; levelObject must hold at least this many slots, since Pagination indexes
    /// slots 0 to levelStep - 1.
    /// </summary>
    private int levelStep = 6;

    private int levelPages;

    /// <summary>
    /// Zero-based index of the first level on the page being shown.
    /// </summary>
    private int minLevelofActiveLevel;
    [SerializeField] private GameObject[] levelObject;
    [SerializeField] private Sprite[] levelUnlockSprites;

    private LevelPass LP;

    private GameObject panelOffer;

    private AdManager AM;

    public SubLevelPanel subLevelPanel;

    public Animator animator;

    private void Awake()
	{
        if (Instance == null)
        {
            Instance = this;
        }
        Advertisement.Initialize(AdManager.singleton.AndroidUnityRewardID);

    }

    private void Start()
    {
        LP = LevelPass.singleton;
        // Rounds up so that a partly filled last page counts, e.g. 15 levels / 6 gives 3.
        levelPages = (levels + levelStep - 1) / levelStep;

        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");

        int activeLevel = ZPlayerPrefs.GetInt("activeLevel");

        if (activeLevel != 0)
        {
            // The bounds are inclusive at both ends, so a boundary value matches two pages and the
            // later one wins. For example, activeLevel 6 matches i = 0 (0..6) and i = 1 (6..12),
            // leaving 6.
            for (int i = 0; i < levelPages; ++i)
            {
                if (activeLevel >= i * levelStep && activeLevel <= ((i + 1) * levelStep))
                {
                    minLevelofActiveLevel = i * levelStep;
                }
            }
        }
        else
        {
            minLevelofActiveLevel = 0;
        }

        // Stores 1 under the first level's key, the same value the click handler checks before
        // letting a level open.
        ZPlayerPrefs.SetInt("level" + 0 + "Unlock", 1);

        Pagination();

        panelOffer = GameObject.Find("PANEL_Offer");

        panelOffer.SetActive(false);
        if (AdManager.singleton != null)
        {
            AdManager.singleton.ShowBanner();
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            panelOffer.SetActive(false);
        }
    }

    private void Pagination()
    {
        int levelArray = 0;

        for (int i = minLevelofActiveLevel; i < minLevelofActiveLevel + levelStep; ++i)
        {
            if (i < levels)
            {
                int Level = i + 1;

                levelObject[levelArray].SetActive(true);

                var button = levelObject[levelArray].GetComponent<Image>();

                // The stored unlock value is used directly as the sprite index.
                button.sprite = levelUnlockSprites[ZPlayerPrefs.GetInt("level" + i + "Unlock")];

                var _gameButtonText = levelObject[levelArray].transform.GetChild(3).GetComponent<TextMeshProUGUI>();

                if (Level != 15)
                {
                    _gameButtonText.SetText(string.Empty + Level);
                    _gameButtonText.enableAutoSizing = false;
                    _gameButtonText.fontSize = 100f;

                    // Every visible slot rewrites slot 2's x position, so the last visible level
                    // on the page decides where slot 2 ends up.
                    levelObject[2].transform.position = new Vector3(levelObject[0].transform.position.x, levelObject[2].transform.position.y, 0f);
                }
                else
                {
                    levelObject[2].transform.position = new Vector3(levelObject[1].transform.position.x, levelObject[2].transform.position.y, 0f);
                    _gameButtonText.overflowMode = TextOverflowModes.Overflow;
                    _gameButtonText.SetText("End" + "\n" + "less");
                    _gameButtonText.fontSize = 30f;
                    _gameButtonText.enableAutoSizing = false;
                }

                var _gameButton = levelObject[levelArray].GetComponent<Button>();

                // A copy made inside the loop, so each listener captures its own level number and
                // not a shared variable.
                int levelToGo = Level;

                // Pagination runs again on every page change; without clearing, a button would
                // gather listeners from earlier pages and fire them all.
                _gameButton.onClick.RemoveAllListeners();

                _gameButton.onClick.AddListener(() =>
                {
                // Level n is stored under key index n - 1, so this checks the clicked level's own
                // unlock flag.
                if (ZPlayerPrefs.GetInt("level" + (levelToGo - 1) + "Unlock") == 1)
                    {
                        if (levelToGo > 2)
                        {
                            subLevelPanel.level = levelToGo;
                            subLevelPanel.gameObject.SetActive(true);
                    }
                        else
                        {
                            OnSubLevelButtonClicked(levelToGo);
                        }

                    }
                });
            }
            else
            {
                levelObject[levelArray].SetActive(false);
            }

            ++levelArray;
        }
    }

    public void OnSubLevelButtonClicked(int levelToGo, int subLevel = 1)
    {
        if (LP.IsSound)
        {
            LP.audio.PlayOneShot(LP.clickSfx);
        }

        // Levels 1 and 2 map to "Level1" and "Level2". Higher levels add the sub-level: level 9
        // with sub-level 2 gives "Level9.2", whichever branch below is taken.
        string sceneToGo = string.Empty;
        if (levelToGo > 2)
        {
            if (levelToGo >= 8)
            {
               if(levelToGo == 15)
               {
                        sceneToGo = "Level" + levelToGo + "." + subLevel;
                }
               else
               {
                        sceneToGo = "Level" + levelToGo + "." + subLevel;
                }
            }
            else
            {
                sceneToGo = "Level" + levelToGo + "." + subLevel;
            }
           
        }
        else
        {
            sceneToGo = "Level" + levelToGo;
        }

        SceneManager.LoadScene(sceneToGo);
        // Still runs, because LoadScene finishes switching the scene on the next frame, not inside
        // this call.
        LP.levelName = sceneToGo;
    }
    public void NextPage()
    {
        if (LP.IsSound)
        {
            LP.audio.PlayOneShot(LP.clickSfx);
        }

        // With 15 levels and the page starting at 12, 18 < 15 fails and the page stays. The
        // current page is redrawn either way.
        if (minLevelofActiveLevel + levelStep < levels)
        {
            minLevelofActiveLevel += levelStep;
        }

        Pagination();
    }

    public void PreviousPage()
    {
        if (LP.IsSound)
        {
            LP.audio.PlayOneShot(LP.clickSfx);
        }

        // Stops at the first page, index 0.
        if (minLevelofActiveLevel - levelStep >= 0)
        {
            minLevelofActiveLevel -= levelStep;
        }

        Pagination();
    }

    public void OnBackButtonClicked()
    {
        if (LP.IsSound)
        {
            LP.audio.PlayOneShot(LP.clickSfx);
        }
        animator.SetTrigger("toHome");
    }
}
