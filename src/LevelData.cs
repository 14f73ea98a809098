/*
 * Per-level inspector values: timePerLevel, held to 1–400, and three percentByStar entries
 * defaulting to 0, 50 and 70.
 */
using UnityEngine;

public class LevelData : MonoBehaviour
{
    [Range(1, 400)]
    public float timePerLevel;

    public float[] percentByStar = new float[3] { 0, 50, 70 };
}
