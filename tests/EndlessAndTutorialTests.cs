/*
 * Tests that drive scenes through the Play helpers and check what they show. They cover the
 * endless level's Go panel, its lives, its stage-ended results and its saved high score. They also
 * check how its spawn delay and train speeds change with the train count, and when the first two
 * tutorials show their hints and trains.
 */
using UnityEngine;
using Xunit;
using static Play;

public class EndlessTests
{
    [Fact]
    public void EndlessRunsFromGoUntilLivesRunOutAndKeepsTheBestScore()
    {
        // Seeding the stub's Random fixes the spawn sequence for this run, and the stored
        // Highscore of 100 is the value the first run must leave alone.
        Load("Level15.1", setup: () => { Random.InitState(7); PlayerPrefs.SetInt("Highscore", 100); });
        Assert.True(Shown("PANEL_TutorialFive"));
        Seconds(5);
        // Five seconds on the panel spawn no train, so the run starts only from the Go button.
        Assert.Null(Object.FindObjectOfType<GameTrain>());
        Click("BUTTON_Go");
        Assert.False(Shown("PANEL_TutorialFive"));

        float timer = 0;
        Route(wrong: 1, until: () =>
        {
            if (Game.wrongTrainCount == 1) return true;
            timer = Game.timer;
            return false;
        });
        Assert.Equal(2, Game.nyawaCount);
        // The wrong train costs one life and adds 3 seconds to the timer: its value is the one
        // saved on the frame before, less one Step of countdown, plus 3.
        Assert.Equal(timer - Step + 3, Game.timer, 3);

        Route(wrong: 2);
        Assert.Equal("STAGE ENDED!", Text("TEXT_Result"));
        Assert.Equal(Game.correctTrainCount.ToString(), Text("TEXT_Correct"));
        Assert.Equal(Game.trainCountIndex.ToString(), Text("TEXT_Total"));
        Assert.Equal(100, PlayerPrefs.GetInt("Highscore"));

        Load("Level15.1");
        Click("BUTTON_Go");
        // With 101 correct trains and no lives left, the run ends within two frames, and 101 must
        // be saved and shown as the new best.
        Game.correctTrainCount = 101;
        Game.nyawaCount = 0;
        Frames(2);
        Assert.Equal(101, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal("Highscore : 101", Text("TEXT_Highscore"));
    }

    // After spawning train `spawned`, the next delay and the train's speeds follow the steps and caps.
    [Theory]
    [InlineData(12, 2.6f, 3.6f, 0.8f, 125f)]
    [InlineData(40, 2f, 2.5f, 1f, 140f)]
    public void EndlessDelayNarrowsAndSpeedRisesInStepsUpToTheirLimits(int spawned, float min, float max, float speed, float curving)
    {
        Load("Level15.1");
        Click("BUTTON_Go");
        // Faking `spawned` trains with the timer nearly out makes the next frame spawn one train.
        // For example, at 12 the speeds are 0.8 and 125 and the new delay falls in [2.6, 3.6].
        Game.trainCountIndex = spawned;
        Game.timer = 0.01f;
        Frames(1);
        GameTrain train = Object.FindObjectOfType<GameTrain>();
        Assert.Equal(speed, train.straightSpeed, 4);
        Assert.Equal(curving, train.curvingSpeed, 3);
        Assert.InRange(Game.timer, min, max);
    }
}

public class TutorialTests
{
    [Fact]
    public void FirstTutorialShowsAndHidesItsHintsOnTime()
    {
        Load("Level1");
        Seconds(3.9f);
        // The hint must appear between 3.9 and 4.1 seconds; while it shows, the first train stands
        // still, and it moves at 0.5 once the hint hides.
        Assert.False(Shown("HINT_TapSwitch"));
        Seconds(0.2f);
        Assert.True(Shown("HINT_TapSwitch"));
        Assert.Equal(0, GameObject.Find("TutorialTrain1").GetComponent<GameTrain>().straightSpeed);
        Seconds(3);
        Assert.False(Shown("HINT_TapSwitch"));
        Assert.Equal(0.5f, GameObject.Find("TutorialTrain1").GetComponent<GameTrain>().straightSpeed);
        Assert.False(Shown("TutorialTrain2"));
        Seconds(6);
        Assert.True(Shown("TutorialTrain2"));
    }

    [Fact]
    public void SecondTutorialWaitsAtItsFirstHintUntilTheSwitchIsTapped()
    {
        Load("Level2");
        Seconds(3.2f);
        Transform train = GameObject.Find("TutorialTrain1").transform;
        float y = train.position.y;
        Seconds(5);
        Assert.True(Shown("HINT_1"));
        // The train must not move while the hint waits for the switch to be tapped.
        Assert.Equal(y, train.position.y);
        Click("Rel_Switch");
        Frames(1);
        Assert.False(Shown("HINT_1"));
        Assert.True(Shown("Rel_Belok"));
        Seconds(1);
        Assert.True(train.position.y > y);
    }
}
