/*
 * Builds the game's scene in code. Templates (the level list item, one tile per kind and the
 * levels) go under a hidden "Prefabs" root. Every live object goes under an inactive "Scene" root
 * while components are added and their fields wired, so nothing wakes up half set. At the end each
 * root is moved out of the holder, which activates it. The holder is then destroyed and frames run
 * on either side of the load notice.
 */
using System;
using System.Collections.Generic;
using BitBenderGames;
using CyneVik;
using CyneVik.Ads;
using CyneVik.Mahjong;
using CyneVik.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameConstructorScript = CyneVik.GameConstructor.GameConstructor;

/// <summary>
/// Builds what the game's Unity scene and prefabs hold: the objects, their components and the fields and
/// button calls the editor would wire. Art is left out: sprites, clips and materials are named blanks.
/// </summary>
public static partial class Host
{
    /// <summary>
    /// This is an inactive root for templates. It is also the parent that the default button layout
    /// counts children under for the level item.
    /// </summary>
    static Transform prefabs;

    static GameObject Make(string name, Transform parent, Rect? rect = null)
    {
        // A RectTransform is added only when a rect is given; scene objects such as the camera get
        // a plain Transform.
        var go = rect.HasValue ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (rect.HasValue) ((RectTransform)go.transform).rect = rect.Value;
        // Passing worldPositionStays false keeps the given layout relative to the parent.
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    static GameObject Panel(string name, Transform canvas, bool active = false)
    {
        // The panel is full screen. Its OnEnableCallback reports the panel's name to GameAnalytics
        // every time the panel is enabled, and only the main menu starts active.
        var panel = Make(name, canvas, new Rect(0, 0, Screen.width, Screen.height));
        var callback = Add<OnEnableCallback>(panel);
        callback.onEnable = new UnityEngine.Events.UnityEvent();
        callback.onEnable.AddListener(() => GameAnalytics.OnScreen(name));
        panel.SetActive(active);
        return panel;
    }

    // Buttons stand in a row along the top of the screen; the zoom buttons on the right.
    static GameObject Button(string name, Transform parent, Action onClick, Rect? rect = null)
    {
        // With no rect, the button goes at x = 10 + 110 × the parent's current child count, so the
        // third child (childCount 2) sits at x 230, y 650.
        var go = Make(name, parent, rect ?? new Rect(10 + 110 * parent.childCount, 650, 100, 60));
        Add<Image>(go);
        // A null onClick adds no Button. ToggleButton and the level item rely on this: the first
        // adds a Toggle, the second adds its own Button.
        if (onClick != null) Add<Button>(go).onClick.AddListener(() => onClick());
        return go;
    }

    static ToggleSprites ToggleButton(string name, Transform parent)
    {
        var go = Button(name, parent, null);
        Add<Toggle>(go);
        var sprites = Add<ToggleSprites>(go);
        sprites.onSprite = new Sprite(name + " on");
        sprites.offSprite = new Sprite(name + " off");
        return sprites;
    }

    static GameObject[] Stars(Transform parent, bool animated)
    {
        var stars = new GameObject[3];
        // The three 50-pixel squares sit at x 500, 560 and 620. Animated ones carry the id
        // "FinishStar", so DOTween.Restart("FinishStar") scales them in.
        for (int i = 0; i < 3; i++)
        {
            stars[i] = Make("star " + (i + 1), parent, new Rect(500 + 60 * i, 400, 50, 50));
            if (animated) Add<DOTweenAnimation>(stars[i]).id = "FinishStar";
        }
        return stars;
    }

    static Text Label(string name, Transform parent) => Add<Text>(Make(name, parent, new Rect(600, 500, 100, 40)));

    static GameObject Level(string name, float time, params Vector3[] points)
    {
        var level = Make(name, prefabs);
        // timePerLevel is the countdown in seconds that TimerStars starts from.
        Add<LevelData>(level).timePerLevel = time;
        for (int i = 0; i < points.Length; i++)
        {
            // Each point becomes a BlockPoint child at the given local position, one tile place
            // per point.
            Add<BlockPoint>(Make("point " + i, level.transform)).transform.localPosition = points[i];
        }
        return level;
    }

    /// <summary>
    /// Empties the player, builds the scene, wakes it, runs its first frame and tells that it is loaded.
    /// </summary>
    public static void Build()
    {
        PlayerLoop.Reset();
        prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        var scene = new GameObject("Scene").transform;
        // Components added under an inactive root wait to wake until the root is activated, after
        // all their fields are set.
        scene.gameObject.SetActive(false);

        var constructor = Add<GameConstructorScript>(Make("GameConstructor", scene));
        constructor.musicMain = new[] { new AudioClip("Main theme 1"), new AudioClip("Main theme 2") };
        constructor.oneSignalAppId = "example-onesignal-app-id";
        constructor.gpGamesLeaderboardIds = new[] { "leaderboard_completed_levels" };
        constructor.gpGamesAchievementsIds = new[] { "achievement_first_level", "achievement_ten_levels" };

        var sounds = Make("SoundManager", scene);
        Add<AudioSource>(sounds);
        var soundManager = Add<SoundManager>(sounds);
        soundManager.clickBlockSound = new AudioClip("click block");
        soundManager.unmovedClickSound = new AudioClip("blocked block");
        soundManager.droppedBlockSound = new AudioClip("dropped blocks");
        soundManager.finishSound = new AudioClip("finish");
        soundManager.startGameSound = new AudioClip("start game");
        soundManager.menuClickSound = new AudioClip("menu click");

        var eventSystem = Make("EventSystem", scene);
        Add<EventSystem>(eventSystem);
        Add<DragThreshold>(eventSystem);

        var cameraObject = Make("Main Camera", scene);
        // The tag is what lets Camera.main find this camera in Program.cs and in the raycast
        // below.
        cameraObject.tag = "MainCamera";
        // The camera sits 80 units in front of the level plane. MobileTouchCamera uses this
        // distance to turn a pixel drag into a world distance.
        cameraObject.transform.localPosition = new Vector3(0, 0, -80);
        Add<Camera>(cameraObject);
        Add<TouchInputController>(cameraObject);
        Add<MobileTouchCamera>(cameraObject);
        var dragZoom = Add<CameraDragZoom>(cameraObject);
        Add<Camera>(Make("TarantinoCamera", scene)).gameObject.AddComponent<TarantinoCamera>();

        var canvas = Make("Canvas", scene, new Rect(0, 0, Screen.width, Screen.height));
        Add<Canvas>(canvas);
        var ui = canvas.transform;
        var game = Add<GameplayManager>(Make("GameplayManager", scene));
        var mainMenu = Panel("MainMenu", ui, true);
        for (int i = 0; i < 4; i++)
        {
            // Copying i gives each lambda its own world index; capturing i itself would make every
            // button open world 4.
            var world = i;
            Button("world" + i, mainMenu.transform, () => game.OpenSelectLevelPanel(world));
        }
        // rateus is kept so it can be given to GameplayManager.rateUsButton below.
        var rateUs = Button("rateus", mainMenu.transform, game.RateUs);
        Button("exit", mainMenu.transform, game.ExitGame);
        var musicSprites = ToggleButton("music", mainMenu.transform);
        Add<MusicUpdater>(musicSprites.gameObject);

        var selectLevel = Panel("SelectLevel", ui);
        Button("back", selectLevel.transform, game.OpenMainMenu);
        var inGame = Panel("InGame", ui);
        var pause = Panel("Pause", ui);
        var finish = Panel("Finish", ui);
        var howTo = Panel("HowToPlay", ui);
        Button("howto", inGame.transform, game.OpenHowToPlayPanel);
        var highlight = ToggleButton("highlight", inGame.transform);
        Add<HighlightUpdater>(highlight.gameObject);
        Button("resume", pause.transform, game.ResumeGameButton);
        Button("restart", pause.transform, game.RestartGame);
        Button("mainmenu", pause.transform, game.OpenMainMenu);
        Button("next", finish.transform, game.NextLevelButton);
        Button("mainmenu", finish.transform, game.OpenMainMenu);
        Button("resume", howTo.transform, game.ResumeGameButton);

        var timer = Add<TimerStars>(Make("Timer", inGame.transform));
        timer.timeText = Label("time", timer.transform);
        timer.stars = Stars(timer.transform, false);

        var item = Button("LevelItem", prefabs, null);
        // The level item gets its Button here because Button() was called with no click.
        // LevelItemPrefab requires a Button and adds its listener in Awake.
        Add<Button>(item);
        var levelItem = Add<LevelItemPrefab>(item);
        levelItem.numberText = Label("number", item.transform);
        levelItem.lockObject = Make("lock", item.transform);
        levelItem.stars = Stars(item.transform, false);

        game.levelItemPrefab = item;
        // LayerMask.NameToLayer gives a layer index, and the shift turns it into a one-bit mask
        // for raycasts.
        game.layerBlock = 1 << LayerMask.NameToLayer("Block");
        game.layerBlockFalling = 1 << LayerMask.NameToLayer("FallingBlock");
        game.normalMaterial = new Material("normal");
        game.selectedMaterial = new Material("selected");
        game.unhighlightMaterial = new Material("unhighlight");
        // There is one tile template per TypeBlock value, stored at the same index as the enum
        // order.
        var kinds = (TypeBlock[])Enum.GetValues(typeof(TypeBlock));
        game.blockPrefabs = new GameObject[kinds.Length];
        for (int i = 0; i < kinds.Length; i++)
        {
            var tile = Make("Tile " + kinds[i], prefabs);
            tile.layer = LayerMask.NameToLayer("Block");
            // Tiles are 4 wide, so level points 4 units apart on x put neighbouring tiles side by
            // side.
            Add<BoxCollider>(tile).size = new Vector3(4, 8, 6);
            Add<Renderer>(tile).material = game.normalMaterial;
            Add<Block>(tile).typeBlock = kinds[i];
            game.blockPrefabs[i] = tile;
        }
        game.timerStars = timer;
        game.mainMenuPanel = mainMenu;
        game.selecteLevelPanel = selectLevel;
        game.inGamePanel = inGame;
        game.finishDialogPanel = finish;
        game.pauseDialogPanel = pause;
        game.howToPlayPanel = howTo;
        game.selectLevelContainer = (RectTransform)Make("Levels", selectLevel.transform, new Rect(100, 100, 1080, 500)).transform;
        game.levelContainer = Make("Level", scene).transform;
        game.shuffleButton = Button("shuffle", inGame.transform, () => game.ShuffleBlocks(true));
        game.undoButton = Button("undo", inGame.transform, game.UndoButton);
        game.pauseButton = Button("pause", inGame.transform, game.PauseButton);
        game.highlightUpdaters = new[] { highlight };
        game.starsFinish = Stars(finish.transform, true);
        game.timeLeftFinish = Label("finish time", finish.transform);
        game.rateUsButton = rateUs;
        game.zoomIn = (RectTransform)Button("zoomin", inGame.transform, dragZoom.ZoomIn, new Rect(1170, 300, 100, 60)).transform;
        game.zoomOut = (RectTransform)Button("zoomout", inGame.transform, dragZoom.ZoomOut, new Rect(1170, 200, 100, 60)).transform;

        var levels = Add<LevelManager>(Make("LevelManager", scene));
        // All four worlds share the same two layouts; only the names and the difficulty differ.
        levels.levelsWorld = new LevelsWorld[4];
        for (int i = 0; i < 4; i++)
        {
            // Difficulty is the world index cast to WorldDifficult. Zooms 60 and 50 go with the
            // two levels in order, and each world uses two kinds of pairs.
            levels.levelsWorld[i] = new LevelsWorld
            {
                difficult = (WorldDifficult)i,
                levelPrefabs = new[]
                {
                    Level("Level " + i + "-1", 30, new Vector3(0, 0, 0), new Vector3(4, 0, 0)),
                    // A row of three, its middle tile blocked at both sides, a tile lying on the row's end, and a pair apart.
                    Level("Level " + i + "-2", 60, new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(8, 0, 0), new Vector3(11, 0, -6),
                        new Vector3(16, 0, 0), new Vector3(20, 0, 0))
                },
                levelDefaultZoom = new[] { 60, 50 },
                countUniqBlockPair = 2
            };
        }

        Add<MusicManager>(Make("MusicManager", scene)).toggleSpriteses = new[] { musicSprites };
        Add<CheatcodeScript>(Make("Cheatcode", scene));
        Add<GpGamesInit>(Make("GpGamesInit", scene));
        Add<OneSignalInit>(Make("OneSignalInit", scene));
        Add<GameAnalytics>(Make("GameAnalytics", scene));
        Add<AdManager>(Make("AdManager", scene));

        // A tap that the touch camera takes, while zoomed in, reaches the game as a raycast.
        cameraObject.GetComponent<TouchInputController>().OnInputClick += position =>
        {
            RaycastHit hit;
            // The ray reaches at most 200 units and hits only the Block layer. On a miss, hit
            // stays default with a null collider and is still passed to RaycastCallback.
            Physics.Raycast(Camera.main.ScreenPointToRay(position), out hit, 200, game.layerBlock);
            game.RaycastCallback(hit);
        };

        foreach (Transform root in scene)
        {
            // Each root keeps its world position. Leaving the inactive holder activates it, so its
            // Awake and OnEnable run now with every field wired.
            root.SetParent(null, true);
        }
        UnityEngine.Object.Destroy(scene.gameObject);
        // One frame runs before SceneManager.Loaded reports scene "Game" at index 0, and one runs
        // after so that listeners can act on it.
        PlayerLoop.Frame();
        SceneManager.Loaded("Game", 0);
        PlayerLoop.Frame();
    }
}
