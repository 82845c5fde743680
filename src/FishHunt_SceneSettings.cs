/*
 * Scene references for fish hunt: the owl sight circle and its look-at pivot, the otter's
 * transform, sprite and animator, and the sound objects.
 */
using TELLETOR.Audio;
using UnityEngine;

public class FishHunt_SceneSettings : BaseSceneSettings
{
    [Header("Owl")]
    public Transform owlTransform;
    public Transform owlSightTransform;
    public Transform owlSightLookatTransform;
    public SFXObject otterSFXObject;

    [Header("Otter")]
    public Transform otterTransform;
    public SpriteRenderer otterSpriteRenderer;
    public SFXObject owlSFXObject;
    public Animator otterAnimator;
}
