/*
 * Scene references for mouse hunt: owl transform, attack path walked forward, return path walked
 * backward, otter parts and sound objects.
 */
using TELLETOR.Audio;
using UnityEngine;

public class MouseHunt_SceneSettings : BaseSceneSettings
{
    [Header("Owl")]
    public Transform owlTransform;
    public Transform[] owlAttackPath;
    public Transform[] owlReturnPath;
    public SFXObject owlSFXObject;

    [Header("Otter")]
    public Transform otterTransform;
    public SFXObject otterSFXObject;
    public SpriteRenderer otterSpriteRenderer;
    public Animator otterAnimator;
}
