/*
 * Central asset that links the adaptive tracks, the one ambient set and the SFX database that
 * AudioController reads.
 */
using UnityEngine;

namespace TELLETOR.Audio
{
    [CreateAssetMenu(fileName = "AdaptiveAudioDatabase", menuName = "ScriptableObjects/Audio/AdaptiveAudioDatabase", order = 0)]
    public class AudioDatabase : ScriptableObject
    {
        public AdaptiveAudioTrack[] tracks;
        public AmbientAudioTrack ambients;
        public SFXDatabase sfxDatabase;

        /// <summary>
        /// Linear search where the first track with an equal label wins. On a miss it returns false
        /// and hands out a fresh track, so callers must test the bool.
        /// </summary>
        public bool GetTrack(string label, out AdaptiveAudioTrack track)
        {
            for (int i = 0; i < tracks.Length; i++)
            {
                if (tracks[i].label == label)
                {
                    track = tracks[i];
                    return true;
                }
            }

            track = new AdaptiveAudioTrack();
            return false;
        }
    }
}
