/*
 * Drives whole levels through the Play base class's helpers. A level is started with StartLevel,
 * tiles are pressed with Tap, and clicks, toggles, keys and waits in game seconds are given to Do
 * as text commands. Each test then checks the tiles, the timer text, the sounds played, the ad
 * count, the analytics level events and the stored stars and unlocks. Moves, returns and drops are
 * checked only after the seconds named in a wait have passed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Level 2 of each world: a row of three at 0, 4 and 8 (1 blocked at both sides, 2 under tile 3), a tile
/// lying on the row's end, and a pair apart at 16 and 20.
/// </summary>
public class BoardTests : Play
{
    [Fact]
    public void LoadingALevelDealsPairsShowsAnAdAndStartsTheTimer()
    {
        // World 0, level index 1 is the layout the class comment describes; MenuTests shows index
        // 1 listed as number 2.
        StartLevel(0, 1);
        Assert.Equal(6, Board.Length);
        // Six tiles sit on six different points, each parented to its point's transform, in two
        // kinds with an even count each, so every tile has a partner.
        Assert.Equal(6, Board.Select(b => b.blockPoint).Distinct().Count());
        Assert.All(Board, b => Assert.Equal(b.blockPoint.transform, b.transform.parent));
        var kinds = Board.GroupBy(b => b.typeBlock).ToArray();
        Assert.Equal(2, kinds.Length);
        Assert.All(kinds, k => Assert.Equal(0, k.Count() % 2));

        Assert.True(Game.isHighlightingMode);
        Assert.Equal(Game.highlightUpdaters[0].onSprite, Game.highlightUpdaters[0].GetComponent<Image>().sprite);
        // The level starts with its whole time: the first deal is no paid shuffle.
        Assert.Equal("0:59", Game.timerStars.timeText.text);
        Assert.Equal(1, AdService.shown);
        Assert.Equal("full", Events("Ad start").Single()["type"]);
        Assert.Equal(new[] { "start 1" }, LevelEvents());
    }

    [Fact]
    public void TappingSelectsMatchesAndClearsTheBoard()
    {
        StartLevel(0, 1);
        Tap(Board[4]);
        Assert.True(Board[4].IsSelected);
        Tap(Board[4]);
        Assert.False(Board[4].IsSelected);

        // Board[1] and Board[2] are this layout's blocked tiles, and for each the tile just before
        // it in Board (Board[0], then Board[1]) is watched. A blocked tap must not select, must
        // play only the blocked sound, and must push that neighbour off its point for less than a
        // second.
        foreach (var blocked in new[] { Board[1], Board[2] })
        {
            var neighbour = Board[Array.IndexOf(Board, blocked) - 1];
            // Cleared on each pass so that Single sees only the sound of this one tap.
            AudioSource.played.Clear();
            Tap(blocked);
            Assert.False(blocked.IsSelected);
            Assert.Equal("blocked block", AudioSource.played.Single());
            Assert.NotEqual(neighbour.blockPoint.transform.position, neighbour.transform.position);
            Do("wait 1");
            Assert.Equal(neighbour.blockPoint.transform.position, neighbour.transform.position);
        }

        // For two free tiles that do not match, the second tap moves the selection to the second
        // tile. The third tap clears it, so the match below starts with nothing selected.
        var other = FreePair(false);
        Tap(other[0]);
        Tap(other[1]);
        Assert.False(other[0].IsSelected);
        Assert.True(other[1].IsSelected);
        Tap(other[1]);

        var match = FreePair(true);
        // A match adds between 3 and 4 seconds to the timer; for example, 40 seconds left before
        // gives 43 to 44 after.
        var time = SecondsLeft();
        Tap(match[0]);
        Tap(match[1]);
        Assert.All(match, b => Assert.False(b.OnBoard));
        Assert.InRange(SecondsLeft(), time + 3, time + 4);
        Assert.Equal("dropped blocks", AudioSource.played.Last());
        // Seven seconds after the match, the removed tiles must be inactive and have fallen below
        // y = -100.
        Do("wait 7");
        Assert.All(match, b => Assert.False(b.gameObject.activeSelf));
        Assert.All(match, b => Assert.True(b.transform.position.y < -100));

        ClearBoard();
        Assert.Equal(GameState.Finish, Game.gameState);
        Assert.True(Game.finishDialogPanel.activeSelf);
    }

    [Fact]
    public void WhileZoomedInTapsReachTheGameThroughTheTouchCamera()
    {
        StartLevel(0, 1);
        Do("click zoomin");
        Tap(Board[4]);
        Assert.True(Board[4].IsSelected);
        Tap(Board[4]);
        Assert.False(Board[4].IsSelected);
        Tap(Board[1]);
        Assert.Equal("blocked block", AudioSource.played.Last());
        var match = RemovePair();
        Assert.All(match, b => Assert.False(b.OnBoard));

        var tile = Free()[0];
        // The zoom-in button's rectangle is moved to a 40 by 40 pixel square centred on this
        // point. The tap then lands on the button and must not select the tile under it.
        var point = Camera.main.WorldToScreenPoint(tile.transform.position);
        ((RectTransform)Game.zoomIn).rect = new Rect(point.x - 20, point.y - 20, 40, 40);
        Tap(tile);
        Assert.False(tile.IsSelected);
    }

    [Fact]
    public void UndoBringsBackTheNewestPairFirst()
    {
        StartLevel(0, 1);
        var first = RemovePair();
        var second = RemovePair();

        // Each undo gets 1.1 seconds, by which time the returned pair must rest on its points at
        // full scale.
        Do("click undo", "wait 1.1");
        Assert.All(second, b =>
        {
            Assert.True(b.OnBoard && b.gameObject.activeSelf);
            Assert.Equal(b.blockPoint.transform.position, b.transform.position);
            Assert.Equal(Vector3.one, b.transform.localScale);
        });
        Assert.All(first, b => Assert.False(b.OnBoard));
        Do("click undo", "wait 1.1");
        Assert.All(first, b => Assert.True(b.OnBoard));
        Assert.Equal(4, Free().Length);
    }

    [Fact]
    public void ShuffleDealsTheTilesLeftAmongTheirOwnPoints()
    {
        StartLevel(0, 1);
        var removed = RemovePair();
        var left = Board.Where(b => b.OnBoard).ToArray();
        var before = left.ToDictionary(b => b, b => b.blockPoint);
        // A tile is selected before shuffling so that the shuffle can be seen to clear the
        // selection.
        Tap(Free()[0]);
        var time = SecondsLeft();
        var shuffles = LevelEvents().Count(e => e == "shuffleBlocks 1");

        Do("click shuffle");
        // The shuffle must reuse exactly the points the remaining tiles held and move at least one
        // tile.
        Assert.Equal(before.Values.ToHashSet(), left.Select(b => b.blockPoint).ToHashSet());
        Assert.Contains(left, b => b.blockPoint != before[b]);
        Assert.All(left, b =>
        {
            Assert.Equal(b.blockPoint.transform.position, b.transform.position);
            Assert.False(b.IsSelected);
        });
        Assert.All(removed, b => Assert.False(b.OnBoard));
        // A shuffle costs 5 to 6 seconds and logs one more shuffleBlocks event.
        Assert.InRange(SecondsLeft(), time - 6, time - 5);
        Assert.Equal(shuffles + 1, LevelEvents().Count(e => e == "shuffleBlocks 1"));
    }

    [Fact]
    public void HighlightToggleShadesBlockedTiles()
    {
        StartLevel(0, 1);
        var blocked = new[] { Board[1], Board[2] };
        var sprites = Game.highlightUpdaters[0];
        Assert.All(blocked, b => Assert.Equal(Game.unhighlightMaterial, b.rendererBlock.material));

        Do("toggle highlight");
        Assert.All(Board, b => Assert.Equal(Game.normalMaterial, b.rendererBlock.material));
        Assert.Equal(sprites.offSprite, sprites.GetComponent<Image>().sprite);
        Assert.Equal("menu click", AudioSource.played.Last());

        Do("toggle highlight");
        Assert.All(blocked, b => Assert.Equal(Game.unhighlightMaterial, b.rendererBlock.material));
        Assert.Equal(sprites.onSprite, sprites.GetComponent<Image>().sprite);
    }

    [Fact]
    public void TimerCountsDownWhilePlayingAndGivesTheStars()
    {
        // On level index 0, 19 to 20 seconds remain after 10 seconds, which is worth 2 stars.
        StartLevel(0, 0);
        Do("wait 10");
        Assert.InRange(SecondsLeft(), 19, 20);
        Assert.Equal(2, Game.timerStars.GetCountStar());
        // Pausing stops the clock: five paused seconds leave the time unchanged.
        Do("click pause", "wait 5");
        Assert.InRange(SecondsLeft(), 19, 20);
        Do("click resume", "wait 30");
        Assert.Equal("0:00", Game.timerStars.GetLeftTimeStr());
        Assert.Equal(1, Game.timerStars.GetCountStar());

        ClearBoard();
        var finishTime = Game.timerStars.timeText.text;
        Assert.InRange(SecondsLeft(), 3, 4);
        Assert.Equal(1, Game.starsFinish.Count(s => s.activeSelf));
        Assert.Equal(finishTime, Game.timeLeftFinish.text);
        Do("wait 5");
        Assert.Equal(finishTime, Game.timerStars.timeText.text);
        Assert.Equal(1, LevelManager.Instance.GetCountStars(0, 0));
        Assert.True(LevelManager.Instance.IsUnlockedLevel(0, 1));

        // A quick replay earns 3 stars, and a slower third run must leave 3 stored. The completed
        // count reads 3 after three finishes of the same level, so it counts finishes, not
        // distinct levels.
        Do("click mainmenu", "click world0", "level 0");
        ClearBoard();
        Assert.Equal(3, Game.starsFinish.Count(s => s.activeSelf));
        Do("click mainmenu", "click world0", "level 0", "wait 25");
        ClearBoard();
        Assert.Equal(3, LevelManager.Instance.GetCountStars(0, 0));
        Assert.Equal(3, LevelManager.Instance.GetTotalCompletedLevels());
    }

    [Fact]
    public void CheatKeysUnlockTakeTimeAndFinish()
    {
        Do("key U");
        Assert.True(LevelManager.Instance.IsUnlockedLevel(3, 1));
        Do("click world0", "level 1");
        var time = SecondsLeft();
        Do("key I");
        Assert.InRange(SecondsLeft(), time - 6, time - 5);
        Do("key K");
        Assert.Equal(GameState.Finish, Game.gameState);
        Assert.Equal(1, LevelManager.Instance.GetTotalCompletedLevels());
    }
}
