/*
 * Static wrappers over Unity's Social API, backed by the Google Play Games plugin. Auth configures
 * and activates the plugin and signs the user in; it must run before the other calls go through
 * Play Games. Leaderboard and achievement methods take small integer ids and turn them into
 * platform ids through GameConstructor's lookup. Each request's result goes to an optional success
 * or error callback, and a missing callback is skipped.
 */
using GooglePlayGames;

using GooglePlayGames.BasicApi;

using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace CyneVik.Utils
{
    public class GpGames
    {
        public delegate void MyCallback();
        /// <summary>
        /// True only once the local user has signed in.
        /// </summary>
        public static bool IsAvailable()
        {
            return Social.localUser.authenticated;
        }

        public static string GetUserName()
        {
            return Social.localUser.userName;
        }

        public static Texture2D GetUserAvatar()
        {
            return Social.localUser.image;
        }

        public static void Auth(MyCallback callbackSuccess = null, MyCallback callbackError = null)
        {
            var config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            // Plugin debug logging is switched on with every Auth call.
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
            // The outcome arrives later through the lambda; Auth itself returns without waiting.
            Social.localUser.Authenticate((bool success) => {
                if (success) {
                    if (callbackSuccess != null) {
                        callbackSuccess();
                    }
                }
                else {
                    if (callbackError != null) {
                        callbackError();
                    }
                }
            });
        }

        public static void ShowAllLeaderboardsUI()
        {
            Social.ShowLeaderboardUI();
        }

        public static void ShowLeaderboardUI(int id = 0)
        {
            // Opens a single leaderboard chosen by id, 0 by default, unlike ShowAllLeaderboardsUI,
            // which opens the full list.
            PlayGamesPlatform.Instance.ShowLeaderboardUI(GameConstructor.GameConstructor.Instance.getGpGamesLeaderboardId(id));
        }
        /// <summary>
        /// Отправляет результат текущего пользователя совместно с его логином.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="score">Score.</param>
        public static void ReportLeaderboardScore(
            int id, long score, MyCallback callbackSuccess = null, MyCallback callbackError = null)
        {
            Social.ReportScore(score, GameConstructor.GameConstructor.Instance.getGpGamesLeaderboardId(id), (bool success) => {
                if (success) {
                    if (callbackSuccess != null) {
                        callbackSuccess();
                    }
                }
                else {
                    if (callbackError != null) {
                        callbackError();
                    }
                }
            });
        }

        public static void ShowAchievementsUI()
        {
            Social.ShowAchievementsUI();
        }

        public static void UnlockAchievement(int id, MyCallback callbackSuccess = null, MyCallback callbackError = null)
        {
            // Unlocking reports progress 100 and revealing reports 0, both through ReportProgress.
            ReportAchievement(id, 100f, callbackSuccess, callbackError);
        }

        public static void RevealAchievement(int id, MyCallback callbackSuccess = null, MyCallback callbackError = null)
        {
            ReportAchievement(id, 0.0f, callbackSuccess, callbackError);
        }

        private static void ReportAchievement(int id, float progress, MyCallback callbackSuccess = null, MyCallback callbackError = null)
        {
            Social.ReportProgress(GameConstructor.GameConstructor.Instance.getGpGamesAchievementsId(id), progress, (bool success) => {
                if (success) {
                    if (callbackSuccess != null) {
                        callbackSuccess();
                    }
                }
                else {
                    if (callbackError != null) {
                        callbackError();
                    }
                }
            });
        }

        public static void IncAchievement(int id, int steps, MyCallback callbackSuccess = null, MyCallback callbackError = null)
        {
            // Incremental achievements go to the plugin directly and add steps rather than setting
            // a percentage.
            PlayGamesPlatform.Instance.IncrementAchievement(GameConstructor.GameConstructor.Instance.getGpGamesAchievementsId(id), steps, (bool success) => {
                if (success) {
                    if (callbackSuccess != null) {
                        callbackSuccess();
                    }
                }
                else {
                    if (callbackError != null) {
                        callbackError();
                    }
                }
            });
        }


    }
}
