/*
 * Walks the menus by text commands: the main menu, world and level lists, pause and how-to panels,
 * the finish dialog's next level, rating and exit. Besides the game state and open panels, the
 * tests check the time scale, the saved world and level selection, stored stars and unlocks,
 * opened links and the order of analytics level events.
 */
using System.Linq;
using CyneVik.Mahjong;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void MenusOpenPanelsFreezeTimeAndQuit()
    {
        Assert.Equal(GameState.MainMenu, Game.gameState);
        Assert.True(Game.mainMenuPanel.activeSelf);
        Assert.False(Game.rateUsButton.activeSelf);

        Do("click world2");
        Assert.Equal(GameState.SelectLevel, Game.gameState);
        Assert.Equal(2, PlayerPrefsX.GetInt("selectedWorld", 0));
        Do("key Escape");
        Assert.Equal(GameState.MainMenu, Game.gameState);

        Do("click world0", "level 0", "key Escape");
        Assert.Equal(GameState.Pause, Game.gameState);
        // Escape during play pauses and freezes time at scale 0. The how-to panel freezes it too,
        // and resume sets it back to 1.
        Assert.Equal(0, Time.timeScale);
        Do("click resume", "click howto");
        Assert.Equal(GameState.HowTo, Game.gameState);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Game.howToPlayPanel.activeSelf);
        Do("click resume");
        Assert.Equal(GameState.Playing, Game.gameState);
        Assert.Equal(1, Time.timeScale);

        // Lowered to 1 so that the single cleared level below is enough to show the rate button.
        Game.countTotalCompleteRateUsVisible = 1;
        ClearBoard();
        Do("click mainmenu", "click rateus");
        Assert.True(Game.rateUsButton.activeSelf);
        // The rate button opens exactly one link, the store page built from the app's bundle
        // identifier.
        Assert.Equal("http://play.google.com/store/apps/details?id=" + Application.bundleIdentifier, Application.openedUrls.Single());

        Do("click exit");
        Assert.True(PlayerLoop.quit);
        Assert.Single(Events("Session finish"));
    }

    /// <summary>
    /// Inactive items are left out, so only the shown items of the open world count.
    /// </summary>
    static LevelItemPrefab[] Items() => Game.selectLevelContainer.gameObject.GetComponentsInChildren<LevelItemPrefab>(false);

    [Fact]
    public void LevelListShowsNumbersLocksAndStars()
    {
        Do("click world1");
        var items = Items();
        Assert.Equal(new[] { "1", "2" }, items.Select(i => i.numberText.text));
        Assert.Equal(new[] { false, true }, items.Select(i => i.lockObject.activeSelf));

        // A locked level does not open, and the state stays SelectLevel.
        Do("level 1");
        Assert.Equal(GameState.SelectLevel, Game.gameState);

        Do("level 0");
        Assert.Equal(GameState.Playing, Game.gameState);
        ClearBoard();
        Do("click mainmenu", "click world1");
        items = Items();
        Assert.Equal(new[] { false, false }, items.Select(i => i.lockObject.activeSelf));
        Assert.Equal(3, items[0].stars.Count(s => s.activeSelf));
        Assert.Equal(0, items[1].stars.Count(s => s.activeSelf));

        Do("level 1");
        Assert.Equal(GameState.Playing, Game.gameState);
        Assert.Equal(1, PlayerPrefsX.GetInt("selectedLevel", 0));
        Assert.Equal(6, Board.Length);
    }

    [Fact]
    public void DialogsPauseRestartAndMoveOnToTheNextLevel()
    {
        StartLevel(0, 0);
        var firstTiles = Board;
        Do("click pause");
        Assert.True(Game.pauseDialogPanel.activeSelf);
        Do("click restart");
        Assert.Equal(GameState.Playing, Game.gameState);
        Assert.False(Game.pauseDialogPanel.activeSelf);
        Assert.DoesNotContain(firstTiles[0], Board);
        Assert.All(Board, b => Assert.True(b.OnBoard));

        ClearBoard();
        Do("click next");
        Assert.Equal(GameState.Playing, Game.gameState);
        Assert.Equal(6, Board.Length);
        ClearBoard();
        // Next after world 0's level index 1 opens world 1, level 0, which analytics numbers 100,
        // just as world 0, level index 1 is numbered 1.
        Do("click next");
        Assert.Equal(1, PlayerPrefsX.GetInt("selectedWorld", 0));
        Assert.Equal(0, PlayerPrefsX.GetInt("selectedLevel", 0));
        // Each loaded level is started in analytics, so its finish is reported too.
        Assert.Equal(new[] { "start 0", "restart 0", "start 0", "finish 0", "start 1", "finish 1", "start 100" },
            LevelEvents().Where(e => !e.StartsWith("shuffleBlocks")));

        Do("click pause", "click mainmenu");
        Assert.Equal(GameState.MainMenu, Game.gameState);
        // Leaving through the pause menu reports a quit for that level.
        Assert.Equal("quit 100", LevelEvents().Last());

        StartLevel(3, 1);
        ClearBoard();
        // After world 3, level index 1, next must keep that selection and store no unlock key for
        // a following level.
        Do("click next");
        Assert.Equal(3, PlayerPrefsX.GetInt("selectedWorld", 0));
        Assert.Equal(1, PlayerPrefsX.GetInt("selectedLevel", 0));
        Assert.False(PlayerPrefs.HasKey("unlockLevel_3_2"));
    }
}
