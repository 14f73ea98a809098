using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using CyneVik.RemoteConfigUtils;
using CyneVik.Utils;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Newtonsoft.Json.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ServicesTests : Play
{
    [Fact]
    public void AnalyticsReportsSessionScreensLevelsAndRefusesForbiddenNames()
    {
        Assert.Single(Events("Session start"));
        Assert.Single(Events("Device info"));
        Assert.Equal("Game", Events("Scene loaded").Single()["name"]);
        Assert.Equal("MainMenu", Events("Screen").Single()["name"]);
        // A rebuild counts as a new session, but the device is not reported again.
        Host.Build();
        Assert.Equal(2, Events("Session start").Count());
        Assert.Single(Events("Device info"));

        // After 11 seconds, Fps events are expected at times 0 and 5, and every sample in them
        // must lie between 29 and 31.
        Do("wait 11");
        var fps = Events("Fps").ToArray();
        Assert.Equal(new object[] { 0, 5 }, fps.Select(e => e["time"]));
        Assert.All(fps, e => Assert.All((int[])e["fps"], n => Assert.InRange(n, 29, 31)));

        // With the debug camera on there is no main camera, so a tap throws in the game's script.
        StartLevel(0, 0);
        Do("key P", "mouse 640 360", "key P");
        // The thrown exception is sent as exactly one Exception event, and its condition begins
        // with the exception type.
        Assert.StartsWith("NullReferenceException", (string)Events("Exception").Single()["condition"]);

        var warnings = new List<string>();
        // Warnings are collected here because refused analytics names are logged as warnings and
        // not sent.
        Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Warning) warnings.Add(message); };
        AppMetrica.Instance.events.Clear();
        GameAnalytics.OnCustomEvent("Fps");
        GameAnalytics.OnLevelCustomEvent("finish");
        Do("key K");
        GameAnalytics.OnLevelCustomEvent("bonus");
        // Of these four calls and the K key, only a Screen event and a Level event get through,
        // and three warnings are logged.
        Assert.Equal(new[] { "Screen", "Level" }, AppMetrica.Instance.events.Select(e => e.Key));
        Assert.Equal(3, warnings.Count);

        AppMetrica.Instance.events.Clear();
        // The examples component runs during the short wait and sends the sequence below; its
        // refusals add five warnings, bringing the total to 8.
        new GameObject("examples").AddComponent<GameAnalyticsExamples>();
        Do("wait 0.1");
        Assert.Equal(new[] { "Screen", "Button", "Screen", "Button", "Screen", "Level", "Level", "Level", "Level", "Level", "Level", "Level", "Change language", "Buy item", "Buy item" },
            AppMetrica.Instance.events.Select(e => e.Key));
        Assert.Equal("honda", ((Dictionary<string, object>)Events("Button").Last()["data"])["car"]);
        Assert.Equal("restart Game", LevelEvents().Last());
        Assert.Equal(8, warnings.Count);
    }

    [Fact]
    public void RemoteSettingsAreFetchedFromTheServerAndCached()
    {
        var file = Path.GetTempFileName();
        File.WriteAllText(file, "{\"bonusTime\": 7, \"speed\": 1.5, \"greeting\": \"hello\", \"showAds\": \"1\"}");
        // Port 0 lets the system choose a free port, and the listener is stopped at once so the
        // settings server can bind that port.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        var port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var server = RemoteSettingsServer.Start(port, file);
        // Every HttpClient request now goes through the local server.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);

        // Frames are run, up to 500 of them, until the fetched value arrives.
        for (int i = 0; i < 500 && RemoteConfig.GetInt("bonusTime") != 7; i++) PlayerLoop.Frame();
        Assert.Equal(7, RemoteConfig.GetInt("bonusTime"));
        Assert.Equal(1.5f, RemoteConfig.GetFloat("speed"));
        Assert.Equal("hello", RemoteConfig.GetString("greeting"));
        // The string "1" reads as true.
        Assert.True(RemoteConfig.GetBool("showAds"));
        Assert.Equal(3, RemoteConfig.GetInt("missing", 3));

        server.Stop();
        Host.Build();
        // With the server stopped, the rebuilt scene still reads the values cached from the last
        // fetch.
        Assert.Equal(7, RemoteConfig.GetInt("bonusTime"));
        Do("wait 1");
        Assert.Equal("hello", RemoteConfig.GetString("greeting"));

        // Broken JSON stored under the cache key leaves only the defaults after a rebuild.
        PlayerPrefs.SetString("remoteConfigDataJson", "{\"data\": [");
        Host.Build();
        Assert.Equal(3, RemoteConfig.GetInt("bonusTime", 3));
    }

    [Fact]
    public void PlayGamesSignsInAndReportsThroughTheGameIds()
    {
        Assert.True(GpGames.IsAvailable());
        var output = new StringWriter();
        // Standard output is captured to read the Play Games log, and the next line after the
        // click restores it.
        Console.SetOut(output);
        Do("mouse 300 570");
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("[play games] achievements", output.ToString());

        int success = 0, failure = 0;
        GpGames.ReportLeaderboardScore(0, 42, () => success++, () => failure++);
        GpGames.UnlockAchievement(0, () => success++, () => failure++);
        GpGames.IncAchievement(1, 3, () => success++, () => failure++);
        // Indices 0 and 1 resolve to the named leaderboard and achievements; an unlock is stored
        // as 100 and an increment by its step.
        Assert.Equal(42, PlayGamesPlatform.Instance.scores["leaderboard_completed_levels"]);
        Assert.Equal(100, PlayGamesPlatform.Instance.achievements["achievement_first_level"]);
        Assert.Equal(3, PlayGamesPlatform.Instance.achievements["achievement_ten_levels"]);
        Assert.Equal(3, success);

        // After the platform is initialized again and activated, revealing fails and the failure
        // callback runs once.
        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
        PlayGamesPlatform.Activate();
        GpGames.RevealAchievement(0, () => success++, () => failure++);
        Assert.Equal(1, failure);
    }

    [Fact]
    public void OpenedPushGrantsItsReward()
    {
        Assert.Equal("example-onesignal-app-id", OneSignal.appId);
        Assert.Equal(Application.bundleIdentifier, OneSignal.tags["bundleId"]);
        // A push without data unlocks nothing, while one carrying a level key unlocks that level
        // so it can be played.
        Do("push");
        Assert.False(LevelManager.Instance.IsUnlockedLevel(1, 1));
        Do("push unlockLevel_1_1", "click world1", "level 1");
        Assert.Equal(GameState.Playing, Game.gameState);
    }

    [Fact]
    public void UtilitiesScaleTheDragThresholdCallOnEnableAndKeepGodmodeOff()
    {
        Assert.False(PlayerPrefs.HasKey("unlockLevel_0_1"));
        Do("click world0");
        Assert.Equal("SelectLevel", Events("Screen").Last()["name"]);
        // At the default 160 dpi the threshold is 10; a build at 480 dpi gives 10 × 480 / 160 =
        // 30.
        Assert.Equal(10, EventSystem.current.pixelDragThreshold);
        Screen.dpi = 480;
        Host.Build();
        // The dpi is restored right after the build, and the threshold keeps the value set during
        // that build.
        Screen.dpi = 160;
        Assert.Equal(30, EventSystem.current.pixelDragThreshold);
    }

    [Fact]
    public void ThreadSafeStoreMakesEachValueOnce()
    {
        var made = 0;
        var store = new ThreadSafeStore<string, int>(key => { made++; return key.Length; });
        Assert.Equal(3, store.Get("abc"));
        Assert.Equal(3, store.Get("abc"));
        Assert.Equal(2, store.Get("ab"));
        // The second request for "abc" reuses the stored value, so the factory runs only twice.
        Assert.Equal(2, made);
        Assert.Throws<ArgumentNullException>(() => new ThreadSafeStore<string, int>(null));
    }
}
