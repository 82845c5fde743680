/*
 * Mouse-hunt tuning asset: owl box and claw offset, attack and return timing, otter catch radius,
 * speed range, damping and footstep sound intervals.
 */
using TELLETOR.Utils;
using UnityEngine;

[CreateAssetMenu(fileName = "MouseHunt_GameplaySettings", menuName = "ScriptableObjects/MouseHunt_GameplaySettings", order = 1)]
public class MouseHunt_GameplaySettings : BaseGameplaySettings
{
    [Header("Owl Settings")]
    public Rect owlDimension;
    /// <summary>
    /// Added to the owl position to get the claw point that must reach each attack path point.
    /// </summary>
    public Vector3 owlClawOffset;

    [Header("Otter Settings")]
    public float otterEffectRadius;

    /// <summary>
    /// MouseHuntGameMode also uses this as the SmoothDamp smooth time on both owl paths and as the
    /// first attack time.
    /// </summary>
    public float owlAttackDuration = 2.0f;
    /// <summary>
    /// The delay from the end of an attack until the owl flies back.
    /// </summary>
    public float owlOffScreenCooldown = 1.0f;
    public float owlReturnDuration = 1.0f;
    public MinMaxValue otterSpeed = new MinMaxValue(0.1f, 0.2f);
    public float otterSpeedDamping = 0.1f;
    public float otterRotationDamping = 0.1f;
    public float otterSFXFootstepInterval = 2.0f;

    [Header("Mouse Settings")]
    public float mouseSFXFootstepInterval= 1.0f;
}
