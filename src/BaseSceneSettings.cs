/*
 * Scene references shared by both hunt modes: prey pool parent and spawn points.
 */
using UnityEngine;

public class BaseSceneSettings : MonoBehaviour
{
    [Header("Prey")]
    public Transform preyPoolTransform;
    public Transform[] preyLocations;
}
