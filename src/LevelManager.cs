/*
 * Looks up level prefabs and zoom values for each world and keeps progress in PlayerPrefs.
 * Progress is stored under keys built from the world and level index, e.g. "unlockLevel_1_3" and
 * "starInfoOnLevel_1_3", plus a completed-level counter. UnlockNextLevel reads the selectedLevel
 * and selectedWorld prefs written by GameplayManager. It steps to the next level through
 * ClampLevels, which rolls the last level of a world over to level 0 of the next world.
 */
using CyneVik;
using CyneVik.Mahjong;
using CyneVik.Utils;
using System;
using UnityEngine;

public class LevelManager : Singleton<LevelManager>
{
    public LevelsWorld[] levelsWorld;

    private void Start()
    {
        // When Godmode.AmIGod returns true, every level of every world is unlocked at Start.
        if (Godmode.AmIGod())
        {
            UnlockAllLevels();
        }
    }

    public void UnlockAllLevels()
    {
        foreach (var item in levelsWorld) {
            for (int j = 0; j < item.levelPrefabs.Length; j++)
            {
                // Keys use the world's difficult value cast to int, the same index the other
                // methods take as difficult.
                PlayerPrefsX.SetBool("unlockLevel_" + (int)item.difficult + "_" + j, true);
            }
        }
    }

    public GameObject GetLevelPrefab(int difficult, int numberSelectedLevel)
    {
        // The world index is clamped to the WorldDifficult range and the level index to that
        // world's prefabs; level 50 in a 20-level world gives level 19.
        var clampWorldIndex = Mathf.Clamp(difficult, 0, Enum.GetValues(typeof(WorldDifficult)).Length - 1);
        var worldData = levelsWorld[clampWorldIndex];
        numberSelectedLevel = Mathf.Clamp(numberSelectedLevel, 0, worldData.levelPrefabs.Length - 1);
        return worldData.levelPrefabs[numberSelectedLevel];
    }
    public int GetLevelDefaultZoom(int difficult, int numberSelectedLevel)
    {
        var clampWorldIndex = Mathf.Clamp(difficult, 0, Enum.GetValues(typeof(WorldDifficult)).Length - 1);
        var worldData = levelsWorld[clampWorldIndex];
        numberSelectedLevel = Mathf.Clamp(numberSelectedLevel, 0, worldData.levelPrefabs.Length - 1);
        return worldData.levelDefaultZoom[numberSelectedLevel];
    }
    public int GetCountUniqPair()
    {
        // Reads the stored world index directly, without the clamping the getters above apply.
        var worldIndex = PlayerPrefsX.GetInt("selectedWorld", 0);
        return levelsWorld[worldIndex].countUniqBlockPair;
    }

    public void UnlockLevel(int difficult, int numberSelectedLevel)
    {
        PlayerPrefsX.SetBool("unlockLevel_" + difficult + "_" + numberSelectedLevel, true);
    }

    public bool IsUnlockedLevel(int difficult, int numberSelectedLevel)
    {
        // Level 0 of any world counts as unlocked, and asking for it writes the unlock flag.
        if (numberSelectedLevel == 0) UnlockLevel(difficult, numberSelectedLevel);
        return PlayerPrefsX.GetBool("unlockLevel_" + difficult + "_" + numberSelectedLevel, false);
    }

    public void UnlockNextLevel(bool setNextLvlVars = false)
    {
        var newSelectedLevel = PlayerPrefsX.GetInt("selectedLevel", 0);
        var worldIndex = PlayerPrefsX.GetInt("selectedWorld", 1);
        // Example: at index 19 of a 20-level Kinddle world, the next index is 20, which
        // ClampLevels turns into level 0 of Easy; that level is unlocked, and the prefs move to it
        // only when setNextLvlVars is true.
        newSelectedLevel++;
        ClampLevels(ref newSelectedLevel, ref worldIndex);
        UnlockLevel(worldIndex, newSelectedLevel);
        if (setNextLvlVars)
        {
            PlayerPrefsX.SetInt("selectedLevel", newSelectedLevel);
            PlayerPrefsX.SetInt("selectedWorld", worldIndex);
        }
    }

    public void IncreaseTotalCompletedLevels()
    {
        var totalCompletedLevels = PlayerPrefsX.GetInt("countCompletedLevels", 0);
        totalCompletedLevels++;
        PlayerPrefsX.SetInt("countCompletedLevels", totalCompletedLevels);
    }

    public int GetTotalCompletedLevels()
    {
        return PlayerPrefsX.GetInt("countCompletedLevels", 0);
    }

    public static string[] GetWorldNames()
    {
        return Enum.GetNames(typeof(WorldDifficult));
    }

    public int GetCountLevels(int difficult)
    {
        var clampWorldIndex = Mathf.Clamp(difficult, 0, Enum.GetValues(typeof(WorldDifficult)).Length - 1);
        return levelsWorld[clampWorldIndex].levelPrefabs.Length;
    }

    public int GetCountStars(int difficult, int indexLevel)
    {
        return PlayerPrefsX.GetInt("starInfoOnLevel_" + difficult + "_" + indexLevel, 0);
    }

    public void SetCountStars(int difficult, int indexLevel, int countStars)
    {
        PlayerPrefsX.SetInt("starInfoOnLevel_" + difficult + "_" + indexLevel, countStars);
    }

    void ClampLevels(ref int selectedLevel, ref int selectedWorld)
    {
        var totalLevelOnWorld = levelsWorld[selectedWorld].levelPrefabs.Length;
        // Kinddle, Easy and Normal each roll over to level 0 of the next world once the index
        // reaches the world's level count.
        switch ((WorldDifficult)selectedWorld)
        {
            case WorldDifficult.Kinddle:
                if (selectedLevel >= totalLevelOnWorld)
                {
                    selectedLevel = 0;
                    selectedWorld = (int)WorldDifficult.Easy;
                }
                break;
            case WorldDifficult.Easy:
                if (selectedLevel >= totalLevelOnWorld)
                {
                    selectedLevel = 0;
                    selectedWorld = (int)WorldDifficult.Normal;
                }
                break;
            case WorldDifficult.Normal:
                if (selectedLevel >= totalLevelOnWorld)
                {
                    selectedLevel = 0;
                    selectedWorld = (int)WorldDifficult.Hard;
                }
                break;
            // Past the end of the last world, the level stays on the last level.
            default:
                if (selectedLevel >= totalLevelOnWorld)
                {
                    selectedLevel = totalLevelOnWorld - 1;
                    selectedWorld = (int)WorldDifficult.Hard;
                }
                break;
        }
    }
}
