/*
 * Checks the rules of a stage in the level scenes: pause and retry, the offer panel, stars by
 * level band, unlocks and totals saved to ZPlayerPrefs, which scene Next goes to, the clock, and
 * how trains move. Most tests skip real play: Finish writes the GameTrainManager counters directly
 * and runs one frame, so the manager's end-of-stage logic sees every train arrived. Scene LevelN.s
 * stores its values under level(N-1).s keys; for example, Level3.1 writes level2.1Star. Each Load
 * starts a fresh run, so saved values from an earlier Load are gone.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class StageRuleTests
{
    /// <summary>
    /// Counts how many of the three star objects are active, from 0 to 3.
    /// </summary>
    static int Stars() { return new[] { "STAR_1", "STAR_2", "STAR_3" }.Count(Shown); }

    // Ends the stage in play as if every train had arrived, `wrong` of them at the wrong station.
    static void Finish(int wrong = 0, bool watched = false)
    {
        Game.isWatchAds = watched;
        Game.wrongTrainCount = wrong;
        // Lives drop by one for each wrong train, so Finish(3) on a three-life stage leaves zero.
        Game.nyawaCount -= wrong;
        // Arrivals reaching trainCount ends the stage on the next frame, so the other counters are
        // set before this.
        Game.trainArrived = Game.trainCount;
        Frames(1);
    }

    [Fact]
    public void PauseFreezesTrainsAndSwitchUntilResumeAndRetryReloads()
    {
        Load("Level3.1");
        Seconds(2);
        Transform train = Object.FindObjectOfType<GameTrain>().transform;
        Click("BUTTON_Pause");
        Assert.True(Shown("PANEL_Pause"));
        float y = train.position.y;
        Seconds(1);
        Click("Rel_Switch");
        // While paused the train does not move, and a tap on the switch does not bend it.
        Assert.Equal(y, train.position.y);
        Assert.False(Shown("Rel_Belok"));
        Click("BUTTON_Resume");
        Assert.False(Shown("PANEL_Pause"));
        Seconds(0.5f);
        // Trains run toward positive y, so a higher y after resuming shows they move again.
        Assert.True(train.position.y > y);

        Click("BUTTON_Pause");
        Click("BUTTON_PauseRetry");
        Assert.Contains("loaded Level3.1", Engine.Events);

        Load("Level8.1");
        Click("BUTTON_Pause");
        Click("BUTTON_PauseRetry");
        // From Level8.1 on, Retry opens the offer panel instead of reloading, and time stays
        // stopped.
        Assert.True(Shown("PANEL_Offer"));
        Assert.Equal(0, Time.timeScale);
    }

    [Theory]
    [InlineData(true, "4/4")]
    [InlineData(false, "3/3")]
    public void OfferPanelStartsTheNextStageWithOrWithoutTheRewardedLife(bool watch, string lives)
    {
        Load("Level8.1");
        Finish();
        Click("BUTTON_Next");
        Click(watch ? "BUTTON_Watch" : "BUTTON_NoThanks");
        Frames(1);
        Assert.Equal("Level8.2", Scene());
        // Watching the offer starts the next stage with four lives instead of three.
        Assert.Equal(lives, Text("PANEL_JumlahNyawa"));
    }

    [Theory]
    [InlineData("Level3.1", 0, false, 3)]
    [InlineData("Level3.1", 1, false, 2)]
    [InlineData("Level3.1", 2, false, 1)]
    [InlineData("Level8.1", 1, false, 2)]
    [InlineData("Level8.1", 0, true, 3)]
    [InlineData("Level8.1", 1, true, 1)]
    [InlineData("Level12.1", 0, false, 3)]
    [InlineData("Level12.1", 2, false, 1)]
    public void StarsByLevelBandWrongTrainsAndRewardedLife(string scene, int wrong, bool watched, int stars)
    {
        Load(scene);
        Finish(wrong, watched);
        Assert.Equal(stars, Stars());
    }

    [Fact]
    public void NoStarNoUnlockWhenLivesRunOut()
    {
        Load("Level3.1");
        // Three wrong trains use up all three lives: the stage fails, with no stars, no Next
        // button and no unlock for sub-level 2.
        Finish(3);
        Assert.Equal("STAGE ENDED...", Text("TEXT_Result"));
        Assert.Equal(0, Stars());
        Assert.False(Shown("BUTTON_Next"));
        Assert.Equal(0, Saved("level2.2Unlock"));
    }

    [Fact]
    public void SubLevelStarsKeptOnlyWhenImprovedAndLevelTotalRebuilt()
    {
        Load("Level3.1");
        Finish(1);
        Go("Level3.2");
        Finish();
        // Sub-level 1 with one wrong train gives 2 stars and sub-level 2 perfect gives 3, so the
        // level total is 2 + 3 = 5.
        Assert.Equal(5, Saved("level2Star"));
        Go("Level3.1");
        Finish(2);
        // A worse replay (2 wrong, 1 star) keeps the stored 2, and the total is rebuilt from the
        // kept sub-level values, so it stays 5.
        Assert.Equal(2, Saved("level2.1Star"));
        Assert.Equal(5, Saved("level2Star"));
    }

    [Fact]
    public void UnlocksForTheTutorialsAndSubLevelThreeUpToLevelSix()
    {
        Load("Level1");
        Finish();
        // The tutorials unlock the next level; Level2 also unlocks its first sub-level. Level7.3
        // unlocks level 7 at once, but Level8.3 unlocks nothing without stars.
        Assert.Equal(1, Saved("level1Unlock"));
        Load("Level2");
        Finish();
        Assert.Equal(1, Saved("level2Unlock"));
        Assert.Equal(1, Saved("level2.1Unlock"));
        Load("Level7.3");
        Finish();
        Assert.Equal(1, Saved("level7Unlock"));
        Assert.Equal(1, Saved("level7.1Unlock"));
        Load("Level8.3");
        Finish();
        Assert.Equal(0, Saved("level8Unlock"));
    }

    // A perfect sub-level 1 on top of stored sub-levels 2 and 3 that add up to one below, then up to, the threshold.
    [Theory]
    [InlineData("Level8.1", 7, 4)]
    [InlineData("Level13.1", 12, 9)]
    public void StarThresholdsUnlockTheNextLevel(string scene, int level, int threshold)
    {
        // For Level8.1 (level 7, threshold 4), others is 0 then 1: 0 + 0 + 3 = 3 stays locked, and
        // 1 + 0 + 3 = 4 unlocks. For Level13.1 (threshold 9), others is 5 then 6: 3 + 2 + 3 = 8
        // stays locked, and 3 + 3 + 3 = 9 unlocks.
        foreach (int others in new[] { threshold - 4, threshold - 3 })
        {
            Load(scene);
            // Stars are split across sub-levels 2 and 3 with at most 3 each, since one sub-level
            // holds no more than 3.
            ZPlayerPrefs.SetInt("level" + level + ".2Star", System.Math.Min(3, others));
            ZPlayerPrefs.SetInt("level" + level + ".3Star", others - System.Math.Min(3, others));
            Finish();
            Assert.Equal(others + 3, Saved("level" + level + "Star"));
            Assert.Equal(others + 3 >= threshold ? 1 : 0, Saved("level" + (level + 1) + ".3Unlock"));
        }
    }

    [Fact]
    public void LevelThirteenShowsNextAndUnlocksTheEndlessLevelOnlyWithNineStars()
    {
        Load("Level14.3");
        Finish();
        // Level14.3 alone gives 3 of the 9 stars needed, so no Next and no unlock.
        Assert.False(Shown("BUTTON_Next"));
        Assert.Equal(0, Saved("level14Unlock"));
        Load("Level14.3");
        ZPlayerPrefs.SetInt("level13.1Star", 3);
        ZPlayerPrefs.SetInt("level13.2Star", 3);
        // Adding 3 + 3 from the other sub-levels makes 9, which shows Next and unlocks the endless
        // level and its first sub-level.
        Finish();
        Assert.True(Shown("BUTTON_Next"));
        Assert.Equal(1, Saved("level14Unlock"));
        Assert.Equal(1, Saved("level14.1Unlock"));
    }

    [Theory]
    [InlineData("Level1", "Level2")]
    [InlineData("Level2", "Level3.1")]
    [InlineData("Level5.3", "Level6.1")]
    [InlineData("Level5.2", "Level5.3")]
    public void NextLoadsTheNextScene(string scene, string next)
    {
        // Tutorials chain Level1 to Level2 to Level3.1; a level's sub-level 3 goes to the next
        // level's sub-level 1, and other sub-levels go to the next sub-level.
        Load(scene);
        Finish();
        Click("BUTTON_Next");
        Assert.Equal(next, Scene());
    }

    [Fact]
    public void NextAfterSubLevelThreeFromLevelSevenGoesHomeUnlessTheNextLevelIsUnlocked()
    {
        Load("Level8.3");
        Finish();
        Click("BUTTON_Next");
        // With only this finish's 3 stars, under level 7's threshold of 4, Next goes Home.
        Assert.Equal("Home", Scene());
        Load("Level8.3");
        // 3 stored stars plus 3 from this finish make 6, at least 4, so Next opens the offer and
        // LevelPass holds the target scene.
        ZPlayerPrefs.SetInt("level7.1Star", 3);
        Finish();
        Click("BUTTON_Next");
        Assert.True(Shown("PANEL_Offer"));
        Assert.Equal("Level9.1", LevelPass.singleton.levelName);
    }

    [Fact]
    public void ClockShowsTruncatedMinutesAndSecondsAndStageEndsAfterTrainCountArrivals()
    {
        Load("Level3.1");
        // The countdown is set one step high, so after one frame it reads 125.7 s, which shows as
        // 02:05 with the fraction dropped.
        Game.countdown = 125.7f + Step;
        Frames(1);
        Assert.Equal("02:05", Text("PANEL_JumlahWaktu"));
        Game.trainArrived += Game.trainCount;
        Frames(1);
        Assert.True(Shown("PANEL_Result"));

        Load("Level2");
        Assert.Equal("00:00", Text("PANEL_JumlahWaktu"));
        Game.trainArrived += Game.trainCount;
        Frames(1);
        // In Level2 the clock stays at 00:00, and adding trainCount arrivals does not end the
        // stage; one more arrival does.
        Assert.False(Shown("PANEL_Result"));
        Game.trainArrived++;
        Frames(1);
        Assert.True(Shown("PANEL_Result"));
    }

    [Theory]
    [InlineData("Level3.1", 0.4f, 0.7f)]
    [InlineData("Level4.1", 0.3f, 0.7f)]
    [InlineData("Level7.1", 0.3f, 0.6f)]
    [InlineData("Level8.1", 0.275f, 0.6f)]
    [InlineData("Level12.1", 0.26f, 0.6f)]
    public void TrainScaleAndSpeedByLevel(string scene, float scale, float speed)
    {
        Load(scene);
        // 1.1 seconds is enough for the first train to spawn. Scale and speed are compared
        // exactly, and they step down by level band.
        Seconds(1.1f);
        GameTrain train = Object.FindObjectOfType<GameTrain>();
        Assert.Equal(scale, train.transform.localScale.x);
        Assert.Equal(speed, train.straightSpeed);
    }

    [Fact]
    public void TwoTrainsInARowNeverShareASprite()
    {
        Load("Level3.1");
        var sprites = new List<string>();
        var seen = new HashSet<GameTrain>();
        for (int i = 0; i < 600; i++)
        {
            // seen.Add returns true only the first time, so each train's sprite is recorded once
            // as it appears.
            foreach (GameTrain train in Object.FindObjectsOfType<GameTrain>().Where(seen.Add))
                sprites.Add(train.GetComponentInChildren<SpriteRenderer>().sprite.name);
            Frames(1);
        }
        // Level3.1 spawns exactly three trains in 600 frames; only neighbours must differ, so the
        // first and third may match.
        Assert.Equal(3, sprites.Count);
        Assert.NotEqual(sprites[0], sprites[1]);
        Assert.NotEqual(sprites[1], sprites[2]);
    }

    [Fact]
    public void SwitchIsLockedWhileATrainIsInsideItsLimit()
    {
        Load("Level3.1");
        GameRailManager rails = GameObject.Find("Rel_Switch").GetComponent<GameRailManager>();
        while (rails.canChangeRailPath) Frames(1);
        Click("Rel_Switch");
        Assert.False(Shown("Rel_Belok"));
        while (!rails.canChangeRailPath) Frames(1);
        Click("Rel_Switch");
        Assert.True(Shown("Rel_Belok"));
    }

    [Fact]
    public void CurveEndSnapsTheHeading()
    {
        Load("Level3.1");
        Click("Rel_Switch");
        Seconds(1.1f);
        Transform train = Object.FindObjectOfType<GameTrain>().transform;
        Vector3 end = GameObject.Find("Belok_End").transform.position;
        foreach (var (heading, snapped) in new[] { (100f, 90f), (190f, 180f), (260f, 270f), (20f, 0f) })
        {
            // The train is moved off and run for a frame before each case, so each placement at
            // Belok_End is a fresh arrival at the curve end.
            train.position = new Vector3(5, 5, 0);
            Frames(1);
            train.eulerAngles = new Vector3(0, 0, heading);
            train.position = end;
            Frames(1);
            // The heading snaps to the nearest multiple of 90: 100 goes to 90, 190 to 180, 260 to
            // 270, and 20 to 0.
            Assert.Equal(snapped, train.eulerAngles.z);
        }
    }
}
