/*
 * Sends analytics events through AppMetrica. On Start it reports a session start, hooks scene
 * loads and logged exceptions, and sends device info once, guarded by a PlayerPrefs flag. Static
 * helpers report screens, buttons, purchases, ads and custom events, and custom events may not use
 * the names of built-in ones. All level events share one static level name that OnLevelStart sets
 * and restart, quit, finish and fail clear, so those calls must follow a start. Each Update
 * samples frames per second and sends the samples in groups of five.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace CyneVik.Utils
{
    public class GameAnalytics : SingletonPrefab<GameAnalytics>
    {
        /// <summary>
        /// Level event types sent by the built-in level methods; OnLevelCustomEvent refuses them so
        /// custom types cannot pose as these.
        /// </summary>
        private static string[] FORBIDDEN_LEVEL_EVENT_NAMES = { "start", "fail", "restart", "finish", "quit" };
        /// <summary>
        /// Event names this class sends itself; OnCustomEvent refuses them.
        /// </summary>
        private static string[] FORBIDDEN_EVENT_NAMES = {
        "Exception", "Session finish", "Session start", "Fps",
        "Level", "Scene loaded", "Screen", "Buy item", "Device info", "Button", "Ad start"
    };


        /// <summary>
        /// Level name shared by all level events; null means no level is in progress.
        /// </summary>
        static string currentLevelName;
        private bool onSessionFinishSent;


        /// <summary>
        /// FPS samples are grouped into pools of five one-second slots, and each pool is sent as
        /// one event.
        /// </summary>
        const int poolSize = 5;

        private int poolIndex = 0;
        /// <summary>
        /// The last whole second of Time.time already handled, and the frame count at that moment.
        /// </summary>
        private int currentSecondTotal = 0;
        private int prevFrameCount = 0;
        private int[] fpsPool = new int[poolSize];

        void Start()
        {
            OnSessionStart();
            SceneManager.sceneLoaded += OnLevelFinishedLoading;
            Application.logMessageReceived += OnException;
            // The flag persists in PlayerPrefs, so device info is reported once on this device
            // unless the prefs are cleared.
            if (!PlayerPrefs.HasKey("GameAnalyticsDeviceInfoSent")) {
                SendDeviceInfo();
                PlayerPrefs.SetInt("GameAnalyticsDeviceInfoSent", 1);
            }
        }

        void Update()
        {
            FpsUpdate();
        }

        static void W(String message)
        {
            Debug.LogWarning("Game Analytics Error: " + message);
        }

        /// <summary>
        /// Builds a dictionary from alternating key and value arguments, with keys turned to
        /// strings: Data("car", "honda", "carLevel", 2) gives {car: honda, carLevel: 2}. An odd
        /// count logs an error and returns null, which the reporting methods treat as no data. A
        /// repeated key makes Dictionary.Add throw.
        /// </summary>
        public static Dictionary<string, object> Data(params object[] args)
        {
            Dictionary<string, object> result = new Dictionary<string, object>(args.Length/2);
            if (args.Length % 2 != 0) {
                Debug.LogError("GameAnalytics Error: Dictionary requires an even number of arguments!");
                return null;
            }
            for (int i = 0; i < args.Length - 1; i = i + 2) {
                result.Add(args[i].ToString(), args[i + 1]);
            }
            return result;
        }

        //----------------Errors---------------------
        void OnException(string condition, string stackTrace, LogType type)
        {
            // Only LogType.Exception is reported; errors, warnings and plain logs are ignored.
            if (type == LogType.Exception) {
                AppMetrica.Instance.ReportEvent("Exception", new Dictionary<string, object> {
                { "condition", condition },
                { "stackTrace", stackTrace }
            });
            }
        }

        //----------------Session---------------------
        void OnApplicationQuit()
        {
            OnSessionFinish();
        }

        public static void OnCustomEvent(String eventName, Dictionary<string, object> myData = null)
        {
            if (FORBIDDEN_EVENT_NAMES.Contains(eventName)) {
                W("Forbidden event name: " + eventName);
                return;
            }
            // Without data the event is sent by name alone.
            if (myData != null) {
                AppMetrica.Instance.ReportEvent(eventName, myData);
            }
            else {
                AppMetrica.Instance.ReportEvent(eventName);
            }
        }

        void OnSessionFinish()
        {
            // The flag limits the finish event to at most once per instance.
            if (!onSessionFinishSent) {
                AppMetrica.Instance.ReportEvent("Session finish");
                onSessionFinishSent = true;
            }
        }

        void OnSessionStart()
        {
            AppMetrica.Instance.ReportEvent("Session start", new Dictionary<string, object> {
            { "appVersion", Application.version },
            { "bundleIdentifier", Application.bundleIdentifier },
            { "internetReachability", Application.internetReachability.ToString() },
            { "unityVersion", Application.unityVersion }
        });
        }

        //----------------Scene events---------------------
        void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
        {
            AppMetrica.Instance.ReportEvent("Scene loaded", new Dictionary<string, object> {
            { "name", scene.name }
        });
        }

        //----------------UX events---------------------
        public static void OnScreen(String screenName)
        {
            AppMetrica.Instance.ReportEvent("Screen", new Dictionary<string, object> {
            { "name", screenName }
        });
        }

        public static void OnBuyItem(String itemName, Dictionary<string, object> myData = null)
        {

            Dictionary<string, object> data = new Dictionary<string, object> {
            { "name", itemName },
        };
            // Caller data is nested under a single "data" key rather than merged into the top
            // level.
            if (myData != null) {
                data.Add("data", myData);
            }
            AppMetrica.Instance.ReportEvent("Buy item", data);
        }

        void SendDeviceInfo()
        {
            Dictionary<string, object> data = new Dictionary<string, object> {
            { "deviceModel", SystemInfo.deviceModel },
            { "deviceName", SystemInfo.deviceName },
            { "operatingSystem", SystemInfo.operatingSystem },
            { "processorCount", SystemInfo.processorCount },
            { "processorFrequency", SystemInfo.processorFrequency },
            { "processorType", SystemInfo.processorType },
            { "systemMemorySize", SystemInfo.systemMemorySize },
            { "graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor },
            { "graphicsMemorySize", SystemInfo.graphicsMemorySize },
            { "graphicsShaderLevel", SystemInfo.graphicsShaderLevel },
            { "maxTextureSize", SystemInfo.maxTextureSize },
        };
            AppMetrica.Instance.ReportEvent("Device info", data);
        }

        public static void OnButtonClicked(String uiElementName, Dictionary<string, object> myData = null)
        {
            Dictionary<string, object> data = new Dictionary<string, object> {
            { "name", uiElementName },
        };
            if (myData != null) {
                data.Add("data", myData);
            }
            AppMetrica.Instance.ReportEvent("Button", data);
        }

        public static void OnAdStart(string network, string type)
        {
            Dictionary<string, object> data = new Dictionary<string, object> {
                { "network", network }, { "type", type }
            };
            AppMetrica.Instance.ReportEvent("Ad start", data);
        }

        //----------------Level---------------------
        public static void OnLevelStart(int levelNumber)
        {
            OnLevelStart(levelNumber.ToString());
        }

        public static void OnLevelStart(String levelName, Dictionary<string, object> myData = null)
        {
            currentLevelName = levelName;
            OnLevelEvent("start", myData);
        }

        /// <summary>
        /// Every level event is sent as one "Level" event carrying its type and the level name;
        /// with no current name it logs a warning and sends nothing.
        /// </summary>
        static void OnLevelEvent(string eventName, Dictionary<string, object> myData = null)
        {
            if (currentLevelName == null) {
                W("Имя уровня пустое! Скорее всего неправильная последовательность вызовов. OnLevelStart - должен вызываться перед остальными событиями уровня, например, перед OnLevelFinish");
                return;
            }

            Dictionary<string, object> data = new Dictionary<string, object> {
            { "type", eventName },
            { "name", currentLevelName }
        };
            if (myData != null) {
                data.Add("data", myData);
            }
            AppMetrica.Instance.ReportEvent("Level", data);
        }

        public static void OnLevelRestart(Dictionary<string, object> myData = null)
        {
            // The event is sent before the name is cleared, so it still carries the level name;
            // after this, any level event needs a new OnLevelStart.
            OnLevelEvent("restart", myData);
            currentLevelName = null;
        }

        public static void OnLevelQuit(Dictionary<string, object> myData = null)
        {
            OnLevelEvent("quit", myData);
            currentLevelName = null;
        }

        public static void OnLevelFinish(Dictionary<string, object> myData = null)
        {
            OnLevelEvent("finish", myData);
            currentLevelName = null;
        }

        public static void OnLevelFail(Dictionary<string, object> myData = null)
        {
            OnLevelEvent("fail", myData);
            currentLevelName = null;
        }

        /// <summary>
        /// Custom level events leave the current name in place, so several can be sent during one
        /// level.
        /// </summary>
        public static void OnLevelCustomEvent(String eventName, Dictionary<string, object> data = null)
        {
            if (FORBIDDEN_LEVEL_EVENT_NAMES.Contains(eventName)) {
                W("Forbidden level event name: " + eventName);
                return;
            }
            OnLevelEvent(eventName, data);
        }

        /// <summary>
        /// On the first frame of each new whole second of Time.time (game time, which follows the
        /// time scale), the frames since the last tick go into that second's slot. Trace: at second
        /// 1, slot 0 gets second 0's frames; at 5, slot 4; at 6, (6−1)/5 = 1 exceeds pool 0, so
        /// pool 0 is sent with time 0 and a fresh pool starts at slot 5 − 5 = 0.
        /// </summary>
        private void FpsUpdate()
        {
            int totalNow = Mathf.FloorToInt(Time.time);
            if (totalNow > currentSecondTotal) {

                int poolNowIndex = (totalNow - 1) / poolSize;
                if (poolNowIndex > poolIndex) {
                    SendFpsPool(poolIndex * poolSize, fpsPool);
                    poolIndex = poolNowIndex;
                    fpsPool = new int[poolSize];
                }

                int index = currentSecondTotal - poolIndex * poolSize;

                fpsPool[index] = Time.frameCount - prevFrameCount;
                prevFrameCount = Time.frameCount;
                currentSecondTotal = totalNow;
            }
        }

        /// <summary>
        /// time is the first second the pool covers (0, 5, 10, …), sent alongside the five counts.
        /// </summary>
        private void SendFpsPool(int time, int[] fpsPool)
        {
            AppMetrica.Instance.ReportEvent("Fps", new Dictionary<string, object> {
                { "fps", fpsPool }, { "time", time }
            });
        }
    }
}
