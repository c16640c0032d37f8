/*
 * Checks the menu script without the host: a Menu object is made by hand, each game button stores
 * NumPlayers and asks for the TwoPlayers scene, and Exit sets the quit flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, as in the engine: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MainMenuTests
{
    [Theory]
    [InlineData("OnePlayer", 1)]
    [InlineData("TwoPlayers", 2)]
    public void MenuSavesNumPlayersAndLoadsTheGame(string button, int numPlayers)
    {
        MainMenu menu = new GameObject("Menu").AddComponent<MainMenu>();
        menu.StartScene(button);
        Assert.Equal(numPlayers, PlayerPrefs.GetInt("NumPlayers"));
        Assert.Equal("TwoPlayers", SceneManager.requested);
    }

    [Fact]
    public void ExitQuits()
    {
        new GameObject("Menu").AddComponent<MainMenu>().StartScene("Exit");
        // The flag is static, and nothing in these tests clears it afterwards.
        Assert.True(Application.quitRequested);
    }
}
