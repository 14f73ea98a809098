/*
 * Fills and handles one entry of the level list. UpdateInfo has to run before a click, because
 * world and level start at 0 and OnClick reads them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyneVik.Mahjong
{
    /// <summary>
    /// One level of the level list: its number, its stars and its lock. A click on an unlocked level starts
    /// it.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class LevelItemPrefab : MonoBehaviour
    {
        public Text numberText;
        public GameObject lockObject;
        public GameObject[] stars;

        private int world, level;

        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        public void UpdateInfo(int world, int level)
        {
            this.world = world;
            this.level = level;
            // The shown number is one-based, so level 0 shows as "1".
            numberText.text = (level + 1).ToString();
            var countStars = LevelManager.Instance.GetCountStars(world, level);
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(i < countStars);
            }
            lockObject.SetActive(!LevelManager.Instance.IsUnlockedLevel(world, level));
        }

        void OnClick()
        {
            // The lock is read from LevelManager again at click time rather than from whether
            // lockObject is shown.
            if (!LevelManager.Instance.IsUnlockedLevel(world, level)) return;
            // Only the level index is saved here, under "selectedLevel".
            PlayerPrefsX.SetInt("selectedLevel", level);
            GameplayManager.Instance.OpenInGamePanel();
        }
    }
}
