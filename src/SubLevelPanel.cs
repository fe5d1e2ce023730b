/*
 * Fills a level's panel with its title, an unlock hint and three rows of star icons read from
 * ZPlayerPrefs, and opens a sub-level only when its unlock flag is set. The public level number is
 * one higher than the number in the stored keys, so level 3, sub-level 2 reads "level2.2Star" and
 * "level2.2Unlock". OnEnable caches each row's star count in fields, and OnDisable later uses them
 * to hide the same icons. Clicks go to HomeLevelManager.Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SubLevelPanel : MonoBehaviour
{
    public int level;
    public Text levelText;
    public Text starText;
    public Sprite scoreStar;
    public Sprite greyStar;
    public List<Sprite> levelSprite = new List<Sprite>();
    public Transform levelA, levelB, levelC;
    int levelAStar, levelBStar, levelCStar;

    void OnEnable()
    {
        levelText.text = "LEVEL " + level.ToString();
        starText.gameObject.SetActive(false);
        // Only levels 8 to 14 show the hint, and each of them has a fixed star count in its text.
        // All other levels keep the hint hidden from the line above.
        if(level == 8) {
            starText.gameObject.SetActive(true);
            starText.text = "Get 4 star to unlock next level";
        }
        else if(level == 9) {
            starText.gameObject.SetActive(true);
            starText.text = "Get 5 star to unlock next level";
        }
        else if(level == 10) {
            starText.gameObject.SetActive(true);
            starText.text = "Get 6 star to unlock next level";
        }
        else if(level == 11) {
            starText.gameObject.SetActive(true);
            starText.text = "Get 7 star to unlock next level";
        }
        else if(level == 12) {
            starText.gameObject.SetActive(true);
            starText.text = "Get 8 star to unlock next level";
        }
        else if(level == 13) {
            starText.gameObject.SetActive(true);
            starText.text = "Get 9 star to unlock next level";
        }
        else if(level == 14) {
            starText.gameObject.SetActive(true);
            starText.text = "Get 9 star to unlock next level";
        }
        // Missing keys count as 0 stars. A stored count larger than the row's child count makes
        // GetChild fail.
        levelAStar = ZPlayerPrefs.GetInt("level" + (level -1).ToString() + "." + 1.ToString() + "Star", 0,true);
        levelBStar = ZPlayerPrefs.GetInt("level" + (level-1).ToString() + "." + 2.ToString() + "Star", 0, true);
        levelCStar = ZPlayerPrefs.GetInt("level" + (level -1).ToString() + "." + 3.ToString() + "Star",0,true);
        // With stars, the first N children get the gold sprite, and the children after them get
        // grey up to but not including the last child. With four children and 1 star, child 0 is
        // gold, children 1 and 2 are grey, and child 3 is left alone. With no stars, exactly the
        // first three children turn grey. Rows B and C below repeat this.
        if(levelAStar > 0) {
            for(int i = 0; i < levelAStar; i ++) {
                
               levelA.GetChild(i).GetComponent<Image>().sprite = scoreStar;
               levelA.GetChild(i).gameObject.SetActive(true);
            }
            if(levelA.childCount -1 > levelAStar) {
                for(int i = levelAStar; i < levelA.childCount -1 ; i ++) {
                    levelA.GetChild(i).GetComponent<Image>().sprite = greyStar;
                    levelA.GetChild(i).gameObject.SetActive(true);
                }
            }
        }
        else {
            for(int i = 0; i < 3; i ++) {
              
               levelA.GetChild(i).GetComponent<Image>().sprite = greyStar;
               levelA.GetChild(i).gameObject.SetActive(true);
            }
        }
        if(levelBStar > 0) {
            for(int i = 0; i < levelBStar; i ++) {
               levelB.GetChild(i).GetComponent<Image>().sprite = scoreStar;
               levelB.GetChild(i).gameObject.SetActive(true);
            }
            if(levelB.childCount -1 > levelBStar) {
                for(int i = levelBStar; i < levelB.childCount -1 ; i ++) {
                levelB.GetChild(i).GetComponent<Image>().sprite = greyStar;
               levelB.GetChild(i).gameObject.SetActive(true);
            }
            }
        }
        else {
            for(int i = 0; i < 3; i ++) {
                levelB.GetChild(i).GetComponent<Image>().sprite = greyStar;
                levelB.GetChild(i).gameObject.SetActive(true);
            }
        }
        if(levelCStar > 0) {
            for(int i = 0; i < levelCStar; i ++) {
               levelC.GetChild(i).GetComponent<Image>().sprite = scoreStar;
               levelC.GetChild(i).gameObject.SetActive(true);
            }
            if(levelC.childCount -1 > levelCStar) {
                for(int i = levelCStar; i < levelC.childCount- 1 ; i ++) {
                levelC.GetChild(i).GetComponent<Image>().sprite = greyStar;
               levelC.GetChild(i).gameObject.SetActive(true);
            }
            }
        }
        else {
            for(int i = 0; i < 3; i ++) {
                levelC.GetChild(i).GetComponent<Image>().sprite = greyStar;
                levelC.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides only the gold stars counted at the last enable; grey ones stay active until the next
    /// OnEnable sets every row again.
    /// </summary>
    void OnDisable() {
         for(int i = 0; i < levelAStar; i ++) {
                      levelA.GetChild(i).gameObject.SetActive(false);
            }
        for(int i = 0; i < levelBStar; i ++) {
                   levelB.GetChild(i).gameObject.SetActive(false);
            }
        for(int i = 0; i < levelCStar; i ++) {
                   levelC.GetChild(i).gameObject.SetActive(false);
            }
    }

    /// <summary>
    /// Forwards level and subLevel only when the stored unlock flag equals exactly 1; any other
    /// value logs an error and nothing opens.
    /// </summary>
    public void OnButtonClicked(int subLevel) {
        if(ZPlayerPrefs.GetInt("level" + (level - 1).ToString() + "." +  subLevel.ToString() + "Unlock") == 1) {
              HomeLevelManager.Instance.OnSubLevelButtonClicked(level, subLevel);
        }
        else {
            Debug.LogError("Not Unlocked..,");
        }
    }
}
