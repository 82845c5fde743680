using System;

namespace TELLETOR.Audio
{
    /// <summary>
    /// The adaptive music value an SFX track is tied to; no script reads one yet.
    /// </summary>
    [Serializable]
    public class AdaptiveAudioVariable
    {
    }
}
