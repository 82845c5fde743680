using System;
using UnityEngine;
using UnityEngine.Audio;

namespace TELLETOR.Audio
{
    /// <summary>
    /// One music or ambience layer: the clip and the mixer group it plays through.
    /// </summary>
    [Serializable]
    public class AudioTrack
    {
        public AudioClip clip;
        public AudioMixerGroup mixerGroup;
    }
}
