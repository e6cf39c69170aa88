using GssAdSdk;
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
        Assert.Equal(new[] { "GamePlay1" }, MelrovikAds.requested);
    }
}
