/*
 * Checks the startup flow by starting the program fresh at a named scene, driving it with wait,
 * click and press commands, then checking logged host events, the current scene and which named
 * objects exist.
 */
using UnityEngine;
using Xunit;
using static Play;

public class StartUpTests
{
    [Fact]
    public void LogoSceneLoadsMainWhichRunsIntroThenTitle()
    {
        Start("CI");
        Do("wait 3");
        Assert.True(Saw("sound: logo_sound on CIManager"));
        Assert.Equal("Main", Host.SceneName);
        Assert.True(Active("Pnl_Intro"));
        // At 3 + 9 = 12 seconds the title animation must not have started yet.
        Do("wait 9");
        Assert.False(Saw("titleAnim = true"));
        // By 3 + 9 + 4 = 16 seconds the title is fully shown.
        Do("wait 4");
        Assert.True(Saw("sound: title_bgm"));
        Assert.True(Saw("fade Img_EyeMask to alpha 0.0"));
        Assert.True(Saw("animation Pnl_Title: titleAnim = true"));
        Assert.False(Active("Pnl_Intro"));
        Assert.True(Active("Pnl_Title"));
    }

    [Theory]
    [InlineData("wait 1", "click")]
    [InlineData("wait 1", "press Btn_Skip")]
    [InlineData("wait 0.05", "press Btn_Skip")]
    public void ClickOrSkipDuringIntroGoesToTitleAtOnce(string wait, string command)
    {
        Start("Main");
        Do(wait, command, "wait 3");
        Assert.Equal(GameEngine.State.TITLE, Get<GameEngine>("GameEngine").state);
        Assert.False(Active("Pnl_Intro"));
        Assert.True(Active("Pnl_Title") && Saw("sound: title_bgm") && Saw("animation Pnl_Title: titleAnim = true"));
    }

    [Fact]
    public void TitleSceneLoadsBuildIndexOneAfterFiveSeconds()
    {
        Start("Title");
        Do("wait 4.5");
        Assert.Equal("Title", Host.SceneName);
        // Total wait is 5.5 seconds, so the scene switch falls between 4.5 and 5.5 seconds.
        Do("wait 1");
        Assert.Equal("Main", Host.SceneName);
    }
}
