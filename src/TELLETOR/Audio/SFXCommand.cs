namespace TELLETOR.Audio
{
    /// <summary>
    /// The sound effects a game object can ask for; SFXDatabase.GetTrack maps each to its track.
    /// </summary>
    public enum SFXCommand
    {
        otterQuick,
        otterFootstep,
        owlQuick,
        owlAttack,
        owlCatch,
        mouseQuick,
        mouseSpawnQuick,
        mouseDespawnQuick,
        mouseFootstep,
        otterSwim,
        otterCatch,
        otterCatchQuick,
        fishSpawn,
        fishIdle,
        fishDespawn,
    }
}
