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
