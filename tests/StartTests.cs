/*
 * Starts the game and checks through GameDriver's page list that the start page alone is active,
 * and that each level menu opens from it in turn.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void GameOpensOnStartingPageFromWhichBothLevelMenusOpen()
    {
        GameDriver.Start();
        Assert.Equal(new[] { "StartPage" }, GameDriver.ActivePages());
        GameDriver.Click("BuiltInLevelsButton");
        Assert.Equal(new[] { "BuiltInLevelMenu" }, GameDriver.ActivePages());
        GameDriver.Click("BackButton");
        GameDriver.Click("CustomLevelsButton");
        Assert.Equal(new[] { "CustomLevelMenu" }, GameDriver.ActivePages());
        Assert.Equal("", GameDriver.Errors.ToString());
    }
}
