using UnityEngine;

namespace CyneVik.GameConstructor
{
    /// <summary>
    /// The game's settings for the company's utilities: music, push and Play Games ids.
    /// </summary>
    public class GameConstructor : SingletonPrefab<GameConstructor>
    {
        public AudioClip[] musicMain;
        public string oneSignalAppId;
        public string[] gpGamesLeaderboardIds;
        public string[] gpGamesAchievementsIds;

        public string getGpGamesLeaderboardId(int index)
        {
            return gpGamesLeaderboardIds[index];
        }

        public string getGpGamesAchievementsId(int index)
        {
            return gpGamesAchievementsIds[index];
        }

        /// <summary>
        /// Sent by OneSignalInit when an opened notification carries a reward: the saved flag of that name
        /// is set, e.g. "unlockLevel_1_3".
        /// </summary>
        void OnPushReward(string rewardVarName)
        {
            PlayerPrefsX.SetBool(rewardVarName, true);
        }
    }
}
