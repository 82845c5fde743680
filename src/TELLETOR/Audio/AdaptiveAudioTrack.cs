/*
 * A ScriptableObject asset that groups labelled clip layers with a mixer snapshot into one
 * adaptive music track.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace TELLETOR.Audio
{
    [CreateAssetMenu(fileName = "AdaptiveAudioTrack", menuName = "ScriptableObjects/Audio/AdaptiveAudioTrack", order = 1)]
    public class AdaptiveAudioTrack : ScriptableObject
    {
        public string label;
        public AudioTrack[] clips;
        public AudioMixerSnapshot mixerSnapshot;
    }
}
