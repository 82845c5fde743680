/*
 * A serializable group of clip variants sharing one mixer group. GetAudioClip picks one uniformly
 * at random, because the integer Random.Range excludes its upper bound.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using Random = UnityEngine.Random;

namespace TELLETOR.Audio
{
    [Serializable]
    public struct SFXTrack
    {
        public AudioClip[] clips;
        public AudioMixerGroup mixerGroup;
        public AdaptiveAudioVariable variable;

        public AudioClip GetAudioClip()
        {
            return clips[Random.Range(0, clips.Length)];
        }
    }
}
