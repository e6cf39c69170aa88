/*
 * Drives whole levels through the shared Play harness and checks what the level setup shows and
 * records: dialogues, controls, the countdown, the time scale, the ad placements requested and the
 * stored level progress. Each test starts a level by name and feeds it a command script such as
 * "play;wait 121;reach". Later steps act on the state the earlier ones left behind.
 */
using GssAdSdk;
using UnityEngine;
using Xunit;

public class GameSetupTests : Play
{
    [Fact]
    public void LevelOpensPausedBehindTheMissionDialogue()
    {
        GameSetup setup = Start("level2").setup;
        Assert.True(setup.pauseActive);
        Assert.True(setup.missionStatementDialogue.activeSelf);
        Assert.False(setup.race.activeSelf || setup.brake.activeSelf || setup.gear.activeSelf);
        Assert.False(setup.pauseButton.activeSelf || setup.timeBar.activeSelf || setup.arrow.activeSelf);
        // Opening the level asks the ad SDK for exactly one placement, "GamePlay1", and nothing
        // else.
        Assert.Equal(new[] { "GamePlay1" }, MelrovikAds.requested);
    }

    [Theory]
    [InlineData("level2", "gas")]
    [InlineData("level3", "joystick")]
    public void PlayRestartsTheClockAndShowsTheControls(string name, string control)
    {
        // The 5 seconds spent behind the mission dialogue are dropped: after play, timePassed
        // reads the full 120 again.
        GameSetup setup = Start(name, "wait 5;play").setup;
        Assert.False(setup.missionStatementDialogue.activeSelf || setup.pauseActive);
        Assert.Equal(120, setup.timePassed);
        Assert.True(setup.arrow.activeSelf && setup.pauseButton.activeSelf && setup.timeBar.activeSelf);
        Assert.NotNull(GameObject.Find(control));
    }

    [Fact]
    public void LevelBannerShowsTwoSecondsOfGameTimeKeptWhilePaused()
    {
        // Game time before the pause (1 s) and after it (0.9 s) adds up to 1.9 s, so the banner is
        // still shown. The 5 paused seconds are not counted. Another 0.2 s takes it to 2.1 s,
        // which is past two seconds, and it hides.
        Level level = Start("level3", "play;wait 1;pause;wait 5;resume;wait 0.9");
        Assert.True(level.setup.levelDialogue.activeSelf);
        Do(level, "wait 0.2");
        Assert.False(level.setup.levelDialogue.activeSelf);
    }

    [Fact]
    public void ClockReadsRemainingOverTotal()
    {
        // The 10 s before play are not counted. After 74.4 s of play, 45.6 s remain out of 120,
        // and the clock is expected to read "046/120", padded to three digits.
        Assert.Equal("046/120", Start("level2", "wait 10;play;wait 74.4").setup.timeText.text);
    }

    [Theory]
    [InlineData("level2", "gas")]
    [InlineData("level3", "joystick")]
    public void TimeUpStopsTheGameAndHidesTheControls(string name, string control)
    {
        // Waiting 121 s runs past the 120-second limit, so the later arrival brings up the time-up
        // dialogue instead of success.
        Level level = Start(name, "play;wait 121;reach");
        Assert.True(level.setup.timeUpDialogue.activeSelf);
        Assert.False(level.setup.successDialogue.activeSelf || level.setup.pauseButton.activeSelf || level.setup.timeBar.activeSelf);
        Assert.Null(GameObject.Find(control));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("GamePlay", MelrovikAds.requested);
    }

    [Fact]
    public void TimeDoesNotRunOutBehindTheMissionDialogue()
    {
        Assert.False(Start("level3", "wait 125").setup.timeUpDialogue.activeSelf);
    }

    [Fact]
    public void BackKeyPausesAndResumeGoesOn()
    {
        Level level = Start("level2", "play;escape");
        Assert.True(level.setup.pauseDialogue.activeSelf && level.setup.pauseActive);
        Assert.Null(GameObject.Find("gas"));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Pause", MelrovikAds.requested);
        Do(level, "resume");
        Assert.False(level.setup.pauseDialogue.activeSelf || level.setup.pauseActive);
        Assert.NotNull(GameObject.Find("gas"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void BackKeyDoesNothingWhilePaused()
    {
        // The level opens paused behind the mission dialogue, so this escape comes before play and
        // neither pauses nor requests the "Pause" ad.
        Assert.False(Start("level2", "escape").setup.pauseDialogue.activeSelf);
        Assert.DoesNotContain("Pause", MelrovikAds.requested);
    }

    [Fact]
    public void TruckReachingItsDestinationFinishesTheLevel()
    {
        Level level = Start("level2", "play;wait 0.1;reach");
        Assert.True(level.setup.successDialogue.activeSelf);
        Assert.False(level.setup.race.activeSelf || level.setup.pauseButton.activeSelf || level.setup.timeBar.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(2, PlayerPrefs.GetInt("LevelOpen"));
        Assert.Contains("GamePlay", MelrovikAds.requested);
    }

    [Fact]
    public void FinishingAnEarlierLevelKeepsLevelOpen()
    {
        // Finishing level 2 alone stores 2, as shown above. A higher stored value of 4 is left as
        // it is.
        Start("level2", "set LevelOpen 4;play;reach");
        Assert.Equal(4, PlayerPrefs.GetInt("LevelOpen"));
    }

    [Theory]
    [InlineData("main", 0)]
    [InlineData("next", 4)]
    [InlineData("restart", 3)]
    public void DialogueButtonsLoadTheirLevel(string button, int index)
    {
        // Three arrivals finish level 3. "next" then loads build index 4, "restart" loads 3 and
        // "main" loads 0.
        Start("level3", "play;reach;reach;reach;" + button);
        Assert.Equal(index, Application.levelRequested);
    }

    [Fact]
    public void NetworkCallbacksStartTheAdSdkWithTheirData()
    {
        GameSetup setup = Start("level1").setup;
        setup.NetworkCallSuccess("placements");
        Assert.Equal("placements", MelrovikAds.data);
        // A failed call leaves the SDK with no data, replacing what the earlier success passed in.
        setup.NetworkCallFailure("offline");
        Assert.Null(MelrovikAds.data);
    }
}
