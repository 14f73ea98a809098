/*
 * Shows sample GameAnalytics calls in one Start: screens and buttons, the ways to start a level by
 * name, number or scene, level outcomes with and without data, custom level events and general
 * events, and purchases.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CyneVik.Utils
{
    public class GameAnalyticsExamples : MonoBehaviour
    {
        void Start()
        {
            GameAnalytics.OnScreen("Logo");

            GameAnalytics.OnButtonClicked("Play");
            GameAnalytics.OnScreen("Select car");

            GameAnalytics.OnButtonClicked("Select car", GameAnalytics.Data("car", "honda"));
            GameAnalytics.OnScreen("Select race track");

            GameAnalytics.OnLevelStart("Old stadium track");
            GameAnalytics.OnLevelStart(12);
            GameAnalytics.OnLevelStart(SceneManager.GetActiveScene().name);
            GameAnalytics.OnLevelStart(SceneManager.GetActiveScene().buildIndex);

            // Data builds the same dictionary as the literal passed in the next call.
            GameAnalytics.OnLevelStart(SceneManager.GetActiveScene().name, GameAnalytics.Data("car", "honda", "carLevel", 2));
            GameAnalytics.OnLevelStart(SceneManager.GetActiveScene().name, new System.Collections.Generic.Dictionary<string, object> {
            { "car", "honda" },
            { "carLevel", 2 }
        });

            // Restart clears the level name, so the fail, finish and level custom calls after it
            // only log warnings and send nothing.
            GameAnalytics.OnLevelRestart();

            GameAnalytics.OnLevelFail();

            GameAnalytics.OnLevelFinish();
            GameAnalytics.OnLevelFinish(GameAnalytics.Data("stars", 3, "score", 12333));
            GameAnalytics.OnLevelCustomEvent("kill player");
            GameAnalytics.OnLevelCustomEvent("kill player", GameAnalytics.Data("playerName", "Jonh Connor", "weapon", "bazuka"));

           
            GameAnalytics.OnCustomEvent("Change language", GameAnalytics.Data("lang", "fr"));

            GameAnalytics.OnBuyItem("bazuka");
            GameAnalytics.OnBuyItem("SpeedBoost", GameAnalytics.Data("count", 3, "money", 12000));
        }
    }
}
