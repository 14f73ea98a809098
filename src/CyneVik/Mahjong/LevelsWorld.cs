using UnityEngine;

namespace CyneVik.Mahjong
{
    [System.Serializable]
    public class LevelsWorld
    {
        public WorldDifficult difficult;
        public GameObject[] levelPrefabs;
        /// <summary>
        /// The camera's zoom for each level, in the order of levelPrefabs.
        /// </summary>
        public int[] levelDefaultZoom;
        public int countUniqBlockPair;
    }
}
