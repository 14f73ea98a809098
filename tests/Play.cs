/*
 * Base class for the scene tests. Its constructor wipes saved preferences, seeds the random
 * generator, empties the recorded analytics events, sounds, opened links and ad count, and only
 * then rebuilds the scene through Host. Helpers turn test actions into Host text commands, and the
 * pair helpers find free tiles, shuffling when none fit, so a test can clear the whole board.
 * Tests run one at a time, as the assembly attribute sets, since they all share Host and these
 * static records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's scene anew with nothing saved, and plays it with the host's commands.
/// </summary>
public abstract class Play
{
    protected Play()
    {
        PlayerPrefs.DeleteAll();
        // A fixed seed makes boards and shuffles repeat from run to run.
        UnityEngine.Random.InitState(7);
        AppMetrica.Instance.events.Clear();
        AudioSource.played.Clear();
        Application.openedUrls.Clear();
        AdService.shown = 0;
        // The build comes after the clearing so that events sent at startup, such as the session
        // start, are counted for this test.
        Host.Build();
    }

    protected static GameplayManager Game => Host.Game;
    protected static Block[] Board => Host.Board;

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands) Host.Command(command);
    }

    /// <summary>
    /// The command names the tile by its index in Board, so the block must come from Board.
    /// </summary>
    protected static void Tap(Block block) => Do("tap " + Array.IndexOf(Board, block));

    protected static void StartLevel(int world, int level)
    {
        LevelManager.Instance.UnlockLevel(world, level);
        Do("click world" + world, "level " + level);
    }

    protected static IEnumerable<Dictionary<string, object>> Events(string name) =>
        AppMetrica.Instance.events.Where(e => e.Key == name).Select(e => e.Value);

    /// <summary>
    /// Each entry reads "type name", for example "restart Game".
    /// </summary>
    protected static List<string> LevelEvents() => Events("Level").Select(e => e["type"] + " " + e["name"]).ToList();

    protected static int SecondsLeft()
    {
        // The timer text is minutes and seconds around a colon, so "1:05" gives 65.
        var parts = Game.timerStars.GetLeftTimeStr().Split(':');
        return int.Parse(parts[0]) * 60 + int.Parse(parts[1]);
    }

    protected static Block[] Free() => Board.Where(b => b.OnBoard && b.CanSelected).ToArray();

    /// <summary>Two free tiles of one kind (match) or of two kinds, shuffling until the board has them.</summary>
    protected static Block[] FreePair(bool match)
    {
        // The board is shuffled up to 50 times before the search gives up and throws.
        for (int i = 0; i < 50; i++)
        {
            var free = Free();
            foreach (var a in free)
                foreach (var b in free)
                    if (a != b && (a.typeBlock == b.typeBlock) == match) return new[] { a, b };
            Do("click shuffle");
        }
        throw new Exception("no pair");
    }

    protected static Block[] RemovePair()
    {
        var pair = FreePair(true);
        foreach (var block in pair) Tap(block);
        return pair;
    }

    /// <summary>
    /// The loop ends once nothing is on the board; if no matching pair turns up, FreePair throws
    /// rather than looping forever.
    /// </summary>
    protected static void ClearBoard()
    {
        while (Board.Any(b => b.OnBoard)) RemovePair();
    }
}
