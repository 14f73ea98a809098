/*
 * Runs the game from the console. Build makes the scene. Each typed line then goes through
 * Command, which sets the mouse, key, toggle or push state and steps frames through PlayerLoop so
 * that components' Update methods see the change. Print writes the resulting state after every
 * command. A command that fails to parse or to find its target is reported, and the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CyneVik.Mahjong;
using CyneVik.RemoteConfigUtils;

/// <summary>
/// The host that Unity would be: it loads the scene, turns typed commands into a player's input, runs the
/// frames and prints the screen. Lines printed in brackets are what happened since the last command.
/// </summary>
public static partial class Host
{
    public static GameplayManager Game => GameplayManager.Instance;

    /// <summary>The tiles of the board, in the order of the level's points.</summary>
    public static Block[] Board => Game.levelContainer.gameObject.GetComponentsInChildren<Block>(true);

    public static void Main()
    {
        Build();
        Print();
        string line;
        // The loop ends when PlayerLoop.quit is set or standard input runs out, which is when
        // ReadLine returns null.
        while (!PlayerLoop.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Command(line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("cannot do that: " + e.Message);
            }
            // The state is printed after every line, including lines that failed.
            Print();
        }
        // When input ends without a quit, the game is still made to quit.
        if (!PlayerLoop.quit) Application.Quit();
    }

    /// <summary>
    /// A click takes two frames: the first sees the button go down and the second sees it go up.
    /// The position does not change, so TouchInputController treats the release as a click rather
    /// than a drag. onRelease runs between the two frames.
    /// </summary>
    static void Click(Vector3 position, Action onRelease = null)
    {
        Input.mousePosition = position;
        Input.SetMouseButton(0, true);
        PlayerLoop.Frame();
        onRelease?.Invoke();
        Input.SetMouseButton(0, false);
        PlayerLoop.Frame();
    }

    static void Press(Component target, Action onRelease)
    {
        // A missing or inactive target runs no frames at all.
        if (target == null || !target.gameObject.activeInHierarchy) Console.WriteLine("not shown");
        else Click(((RectTransform)target.transform).rect.center, onRelease);
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects. So of the two buttons named "mainmenu" or
    /// "resume", this finds the one on the panel that is open, and it gives null when neither is
    /// shown.
    /// </summary>
    static T Shown<T>(string name) where T : Component => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);

    public static void Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // An empty arg makes a later int.Parse or float.Parse throw FormatException, which Main
        // reports.
        var arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click":
                var button = Shown<Button>(arg);
                Press(button, () => button.onClick.Invoke());
                break;
            case "level":
                // N is zero-based: "level 0" is the first child of the level list. Its click goes
                // to LevelItemPrefab.OnClick, which ignores locked levels.
                var item = Game.selectLevelContainer.GetChild(int.Parse(arg)).GetComponent<Button>();
                Press(item, () => item.onClick.Invoke());
                break;
            case "tap":
                // The tile's world position becomes a screen point. The release then reaches the
                // game through TouchInputController.OnInputClick and the raycast wired in Build.
                Click(Camera.main.WorldToScreenPoint(Board[int.Parse(arg)].transform.position));
                break;
            case "mouse":
                Click(new Vector3(float.Parse(arg), float.Parse(words[2]), 0));
                break;
            case "drag":
                // The drag starts at the screen centre (integer halves) and moves in ten equal
                // steps with a frame after each. For example, "drag 100 0" makes ten moves of 10
                // pixels, so the camera pans and the release is not taken as a click.
                Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
                Input.SetMouseButton(0, true);
                PlayerLoop.Frame();
                for (int i = 0; i < 10; i++)
                {
                    Input.mousePosition += new Vector3(float.Parse(arg) / 10, float.Parse(words[2]) / 10, 0);
                    PlayerLoop.Frame();
                }
                Input.SetMouseButton(0, false);
                PlayerLoop.Frame();
                break;
            case "key":
                // A single digit maps to the number-row key, so "3" becomes Alpha3. Any other word
                // is a KeyCode name matched without case, so "escape" becomes Escape. An unknown
                // name throws ArgumentException.
                var key = arg.Length == 1 && char.IsDigit(arg[0]) ? (KeyCode)Enum.Parse(typeof(KeyCode), "Alpha" + arg) : (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
                Input.SetKey(key, true);
                PlayerLoop.Frame();
                Input.SetKey(key, false);
                PlayerLoop.Frame();
                break;
            case "toggle":
                var toggle = Shown<Toggle>(arg);
                if (toggle == null) Console.WriteLine("not shown");
                else toggle.isOn = !toggle.isOn;
                PlayerLoop.Frame();
                break;
            case "wait":
                PlayerLoop.Run(float.Parse(arg));
                break;
            case "push":
                // This opens a notification, carrying a "reward" entry only when an argument is
                // given.
                OneSignal.Open(words.Length > 1 ? new Dictionary<string, object> { { "reward", arg } } : new Dictionary<string, object>());
                PlayerLoop.Frame();
                break;
            case "setting":
                Console.WriteLine(arg + " = " + RemoteConfig.GetString(arg));
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("commands: click NAME, level N, tap N, mouse X Y, drag DX DY, key NAME, toggle highlight|music, wait SECONDS, push [REWARD], setting NAME, quit");
                break;
        }
    }

    /// <summary>
    /// The count of active stars is padded with dots to three characters, so two active stars print
    /// as "**.".
    /// </summary>
    static string Stars(GameObject[] stars) => new string('*', stars.Count(s => s.activeSelf)).PadRight(3, '.');

    public static void Print()
    {
        if (PlayerLoop.quit)
        {
            Console.WriteLine("== quit");
            return;
        }
        var panels = new[] { Game.mainMenuPanel, Game.selecteLevelPanel, Game.inGamePanel, Game.pauseDialogPanel, Game.finishDialogPanel, Game.howToPlayPanel };
        var timer = Game.timerStars;
        Console.WriteLine("== " + Game.gameState + ", time scale " + Time.timeScale + ", panels: " + string.Join(" ", panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
        // Level list buttons are left out here because they are printed on the "levels" line.
        Console.WriteLine("buttons: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.transform.parent != Game.selectLevelContainer).Select(b => b.name))
            + "; toggles: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<Toggle>().Select(t => t.name + (t.isOn ? " on" : " off"))));
        if (Game.inGamePanel.activeInHierarchy)
        {
            Console.WriteLine("timer " + timer.timeText.text + " " + Stars(timer.stars));
        }
        // Tiles are listed in every state except the two menus.
        if (Game.gameState != GameState.MainMenu && Game.gameState != GameState.SelectLevel)
        {
            var board = Board;
            for (int i = 0; i < board.Length; i++)
            {
                var b = board[i];
                Console.WriteLine("tile " + i + ": " + b.typeBlock + " at " + b.transform.position + (b.OnBoard ? " on board" : " removed")
                    + (b.OnBoard && b.CanSelected ? ", selectable" : "") + (b.IsSelected ? ", selected" : "") + ", " + b.rendererBlock.material);
            }
        }
        if (Game.selecteLevelPanel.activeInHierarchy)
        {
            Console.WriteLine("levels: " + string.Join(" | ", Game.selectLevelContainer.gameObject.GetComponentsInChildren<LevelItemPrefab>(false)
                .Select(l => l.numberText.text + (l.lockObject.activeSelf ? " locked" : " " + Stars(l.stars)))));
        }
        if (Game.finishDialogPanel.activeInHierarchy)
        {
            Console.WriteLine("finish: " + Stars(Game.starsFinish) + " " + Game.timeLeftFinish.text);
        }
        // First throws if no camera is enabled, and the music lookup throws if no AudioSource is
        // named "Music".
        var camera = UnityEngine.Object.FindObjectsOfType<Camera>().First(c => c.enabled);
        var music = UnityEngine.Object.FindObjectsOfType<AudioSource>().First(a => a.name == "Music");
        Console.WriteLine("camera " + camera.name + " at " + camera.transform.position + ", fov " + camera.fieldOfView
            + "; canvas " + UnityEngine.Object.FindObjectOfType<Canvas>().renderMode + "; music volume " + music.volume.ToString("0.00"));
        foreach (var label in GUI.shownLabels)
        {
            Console.WriteLine("gui: " + label);
        }
    }
}
