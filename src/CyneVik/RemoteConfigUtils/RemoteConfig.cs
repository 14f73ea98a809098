/*
 * Keeps a table of remote string variables that starts from a copy cached in PlayerPrefs and is
 * replaced by a server reply fetched over HTTP. On Awake the singleton loads the cache and starts
 * a first fetch. Every typed getter also calls FetchIfNeed, so reads drive retries until one reply
 * parses, capped at five tries spaced at least five seconds apart. Server replies and the cache
 * share one JSON shape, an object whose data array holds name and value pairs, parsed by
 * FetchResponse.FromJSON. Only a reply that parses is stored and written back to the cache, so a
 * failed fetch keeps the previous values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CyneVik.RemoteConfigUtils
{


    [System.Serializable]
    public class FetchResponse
    {
        public VariableData[] data;

        /// <summary>
        /// Returns null instead of throwing when parsing fails, including when two entries share a
        /// name, since Dictionary.Add throws on a duplicate key; callers treat null as "keep what
        /// we have". Valid JSON with no entries gives an empty table.
        /// </summary>
        public static Dictionary<string, string> FromJSON(string jsonString)
        {
            var result = new Dictionary<string, string>();

            try
            {
                var fetchResponse = UnityEngine.JsonUtility.FromJson<FetchResponse>(jsonString);

                if (fetchResponse != null && fetchResponse.data != null && fetchResponse.data.Length > 0)
                {
                    foreach (var variableData in fetchResponse.data)
                    {
                        result.Add(variableData.name, variableData.value);
                    }
                }
            }
            catch (System.Exception)
            {

                return null;
            }
          

            return result;
        }
    }


    [System.Serializable]
    public class VariableData
    {
        public string name;
        public string value;
    }

    public class RemoteConfig : SingletonPrefab<RemoteConfig>
    {
        private const string SERVER_URL = "http://config.remote-settings.example/api/variables";
        private const string API_KEY = "YOUR_API_KEY";

        public bool debug = false;
        private bool isFetched = false;
        private bool isFetching = false;
        /// <summary>
        /// Static so the static getters can read it; FetchFromCache and a parsed fetch replace the
        /// whole dictionary rather than merging keys into it.
        /// </summary>
        private static Dictionary<string, string> data = new Dictionary<string, string>();

        private int fetchTry = 0;
        private const int maxFetchTry = 5;

        /// <summary>
        /// Starts far below zero so the time check in FetchIfNeed passes on the very first call.
        /// </summary>
        private float lastFetchTime = -100000;
        private float delayBetweenFetch = 5;

        protected override void Awake()
        {
            base.Awake();

            FetchFromCache();

            FetchIfNeed();
        }

        void FetchFromCache()
        {
            var jsonString = PlayerPrefs.GetString("remoteConfigDataJson");
            Log("Data from cache\n" + jsonString);
            data = FetchResponse.FromJSON(jsonString) ?? new Dictionary<string, string>();
        }

        void SaveToCache(string jsonString)
        {
            PlayerPrefs.SetString("remoteConfigDataJson", jsonString);
            PlayerPrefs.Save();
        }



        void FetchIfNeed()
        {
            // Example: a failed try started at Time.time 3 blocks new tries until after 8. Once
            // five tries have been counted, no more start, even if none succeeded.
            if (!isFetched && !isFetching && fetchTry < maxFetchTry && lastFetchTime < Time.time - delayBetweenFetch)
            {
                fetchTry++;
                lastFetchTime = Time.time;
                StartCoroutine(Fetch());
            }

        }

        IEnumerator Fetch()
        {
            Log("Start fetching");
            isFetching = true;
            var url = SERVER_URL + "?token=" + API_KEY + "&bundleId=" + Application.bundleIdentifier + "&versionCode=" + Application.version;
            var fetchRequest = new WWW(url);
            yield return fetchRequest;

            // Cleared before the result is checked, so an error or an unparsable body lets a later
            // FetchIfNeed try again; isFetched is set only when the body parses.
            isFetching = false;
            if (fetchRequest.error == null)
            {
                Log(fetchRequest.text);
                var newData = FetchResponse.FromJSON(fetchRequest.text);
                if (newData != null)
                {
                    Log("Fetched");
                    isFetched = true;
                    data = newData;
                    SaveToCache(fetchRequest.text);
                }

                if (debug)
                {
                    this.TestData();
                }
            }
            else
            {
                Log(fetchRequest.error);
            }
            fetchRequest.Dispose();

        }

        private void Log(string message)
        {
            if (debug)
            {
                Debug.Log(message);
            }
        }

        /// <summary>
        /// Returns defaultValue when the name is missing or its text doesn't parse as an int; for
        /// example, a stored "2.5" gives the default.
        /// </summary>
        public static int GetInt(string name, int defaultValue = 0)
        {
            RemoteConfig.Instance.FetchIfNeed();
            int iValue = 0;
            if (data.ContainsKey(name) && int.TryParse(data[name], out iValue))
            {
                return iValue;
            }

            return defaultValue;
        }

        public static string GetString(string name, string defaultValue = "")
        {
            RemoteConfig.Instance.FetchIfNeed();
            if (data.ContainsKey(name))
            {
                return data[name];
            }

            return defaultValue;
        }

        public static float GetFloat(string name, float defaultValue = 0)
        {
            RemoteConfig.Instance.FetchIfNeed();
            float floatValue = 0;
            if (data.ContainsKey(name) && float.TryParse(data[name], out floatValue))
            {
                return floatValue;
            }

            return defaultValue;
        }

        public static bool GetBool(string name, bool defaultValue = false)
        {
            RemoteConfig.Instance.FetchIfNeed();
            if (data.ContainsKey(name))
            {
                // Only the exact text "1" reads as true; any other stored value, such as "true",
                // gives false rather than the default.
                return data[name] == "1";
            }

            return defaultValue;
        }

        /// <summary>
        /// Runs each stored value through every getter, so the logs show how one raw string reads
        /// as each type.
        /// </summary>
        private void TestData()
        {
            foreach (var pair in data)
            {
                Log("==========================");
                Log("test var = " + pair.Key);
                Log("raw value = " + pair.Value);
                Log("string = " + GetString(pair.Key, "lodka"));
                Log("int = " + GetInt(pair.Key, 999));
                Log("bool = " + GetBool(pair.Key, true));
                Log("float = " + GetFloat(pair.Key, 999));
            }
        }


    }
}
