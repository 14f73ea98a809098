using UnityEngine;
using UnityEngine.UI;

namespace CyneVik.Mahjong
{
    /// <summary>
    /// The level's countdown. It runs only while playing and stops at 0; the share of time left gives the
    /// stars.
    /// </summary>
    public class TimerStars : MonoBehaviour
    {
        public Text timeText;
        public GameObject[] stars;

        private LevelData levelData;
        private float timeLeft;

        public void StartTimer()
        {
            levelData = FindObjectOfType<LevelData>();
            timeLeft = levelData.timePerLevel;
            UpdateView();
        }

        void Update()
        {
            if (GameplayManager.Instance.gameState != GameState.Playing) return;
            AddTime(-Time.deltaTime);
        }

        public void AddTime(float seconds)
        {
            timeLeft = Mathf.Max(0, timeLeft + seconds);
            UpdateView();
        }

        /// <summary>
        /// Star i is earned while the percent of the level's time left is at least percentByStar[i].
        /// </summary>
        public int GetCountStar()
        {
            var percentLeft = timeLeft / levelData.timePerLevel * 100;
            var count = 0;
            foreach (var percent in levelData.percentByStar)
            {
                if (percentLeft >= percent) count++;
            }
            return count;
        }

        public string GetLeftTimeStr()
        {
            var seconds = Mathf.FloorToInt(timeLeft);
            return seconds / 60 + ":" + (seconds % 60).ToString("00");
        }

        void UpdateView()
        {
            timeText.text = GetLeftTimeStr();
            var countStar = GetCountStar();
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(i < countStar);
            }
        }
    }
}
