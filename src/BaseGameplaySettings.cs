/*
 * Tuning asset shared by both hunt modes: prey prefab and size, round length, spawn timing, and
 * the food figures UIManager turns into the end-of-round summary.
 */
using TELLETOR.Utils;
using UnityEngine;

public class BaseGameplaySettings : ScriptableObject
{
    [Header("Prey Settings")]
    public GameObject preyPrefab;
    public Vector2 preyDimension;

    [Header("General Settings")]
    public float gameDuration = 60.0f;
    /// <summary>
    /// Seconds; MouseHuntGameMode also draws the owl's wait between attacks from this range.
    /// </summary>
    public MinMaxValue preySpawnInterval = new MinMaxValue(1, 3);
    public float preyChanceOfSpawn = 1.0f;
    public bool spawnOnlyWhenLocationFree = true;

    [Header("Summary")]
    public float preyToDayFactor = 0.1f;   // hard estimate: 10 preys is one day (food of predator)
    public float foodPerDayPreditor = 1.0f;
    public string preditorName = "";
    public string preyName = "";
}
