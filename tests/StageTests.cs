/*
 * Plays stages by really routing trains with Route and checks the HUD, result panel and saved
 * values from start to end. It also checks links between stages, the home level select, rewarded
 * lives, endless ads, and the camera letterbox on one device model.
 */
using UnityEngine;
using Xunit;
using static Play;

public class StageTests
{
    [Fact]
    public void StagePlayedToItsEndShowsStarsAndSavesThem()
    {
        Load("Level3.1");
        Assert.Equal("3/3", Text("PANEL_JumlahNyawa"));
        string hud = Route(wrong: 1);

        // Route reads the HUD before each frame, so this is the value shown one frame before the
        // result panel appeared.
        Assert.Equal("1/3", hud);
        Assert.Equal("STAGE CLEARED!", Text("TEXT_Result"));
        Assert.Equal("2", Text("TEXT_Correct"));
        Assert.Equal("3", Text("TEXT_Total"));
        Assert.True(Shown("STAR_2"));
        Assert.False(Shown("STAR_3"));
        Assert.Contains("played wrong", Engine.Events);
        Assert.Equal(2, Saved("level2.1Star"));
        Assert.Equal(1, Saved("level2.2Unlock"));
    }
}

public class StageJoinTests
{
    [Fact]
    public void ClearedStageUnlocksTheNextLevelButtonAtHome()
    {
        // Clearing sub-level 3 of scene Level3 unlocks the next level, so at home slot 4 shows
        // unlocked and slot 5 stays locked.
        Load("Level3.3");
        Route();
        Click("BUTTON_Home");
        Frames(1);
        Assert.Equal("Home", Scene());
        Assert.Equal("unlocked", Sprite("BUTTON_Slot4"));
        Assert.Equal("locked", Sprite("BUTTON_Slot5"));
    }

    [Fact]
    public void RewardedLifeCapsAPerfectRunFromLevel11AtTwoStars()
    {
        Load("Level12.1");
        Click("BUTTON_Pause");
        Click("BUTTON_PauseRetry");
        Click("BUTTON_Watch");
        Frames(1);
        // Retry here opens the offer, and watching it gives four lives.
        Assert.Equal("4/4", Text("PANEL_JumlahNyawa"));
        Route();
        Assert.True(Shown("STAR_2"));
        Assert.False(Shown("STAR_3"));
        // Even a perfect run with the rewarded life gives only 2 stars.
        Assert.Equal(2, Saved("level11.1Star"));
    }

    [Fact]
    public void LevelSelectOpensOnThePageOfTheLevelLastPlayed()
    {
        Load("Level8.1");
        Go("Home");
        // The last scene played was in level 8, so home opens on page 2, which holds slots 7 to
        // 12.
        Assert.Equal("7", Text("BUTTON_Slot1"));
        Assert.Equal("12", Text("BUTTON_Slot6"));
    }

    [Fact]
    public void EndlessGameOverShowsOneInterstitial()
    {
        Load("Level15.1");
        Click("BUTTON_Go");
        GameTrainManager.instance.nyawaCount = 0;
        Frames(100);
        // With lives at zero, 100 frames (2 s) pass, and the interstitial must be shown exactly
        // once.
        Assert.Single(Engine.Events, e => e.StartsWith("interstitial shown"));
    }
}

public class ScreenTests
{
    [Fact]
    public void IphoneXLetterboxesTheCameraAndKeepsTheBottomSprite()
    {
        Load("Home", setup: () => { SystemInfo.deviceModel = "iPhone10,3"; Screen.width = 1125; Screen.height = 2436; });
        Rect rect = Camera.main.rect;
        // (1125 / 2436) / (9 / 16) ≈ 0.4618 / 0.5625 ≈ 0.821 of the height, centred, so y ≈ (1 −
        // 0.821) / 2 ≈ 0.090.
        float height = 1125f / 2436f / (9f / 16f);
        Assert.Equal(height, rect.height);
        Assert.Equal((1 - height) / 2, rect.y);
        Assert.True(Shown("BottomSprite"));

        // The same screen size with the other device model keeps the full-height camera and hides
        // the bottom sprite.
        Load("Home", setup: () => { SystemInfo.deviceModel = "iPhone9,1"; Screen.width = 1125; Screen.height = 2436; });
        Assert.Equal(1, Camera.main.rect.height);
        Assert.False(Shown("BottomSprite"));
    }
}
