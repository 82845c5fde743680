/*
 * Fish-hunt tuning asset: playground extent, fish lifetime, owl sight radius and smoothing, otter
 * catch radius, speed range, damping and swim-sound intervals.
 */
using TELLETOR.Utils;
using UnityEngine;

[CreateAssetMenu(fileName = "FishHunt_GameplaySettings", menuName = "ScriptableObjects/FishHunt_GameplaySettings", order = 1)]
public class FishHunt_GameplaySettings : BaseGameplaySettings
{
    [Header("Fishhunt Settings")]
    public Vector2 playgroundArea = new Vector2(1, 1);
    public float preyDuration = 2.0f;

    [Header("Owl Settings")]
    public float owlSightRadius = 5.0f;
    public float owlSpeedDamping = 0.1f;

    [Header("Otter Settings")]
    public float otterEffectRadius = 0.75f;
    public MinMaxValue otterSpeed = new MinMaxValue(0.1f, 0.2f);
    public float otterSpeedDamping = 0.1f;
    public float otterRotationDamping = 0.1f;
    public float otterSFXSwimInterval = 0.2f;

    [Header("Otter Settings")]
    public float fishSFXSwimInterval = 0.5f;
}
