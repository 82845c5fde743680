/*
 * A ScriptableObject asset that holds a labelled set of clip layers for looping background
 * ambience.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace TELLETOR.Audio
{
    [CreateAssetMenu(fileName = "AmbientAudioTrack", menuName = "ScriptableObjects/Audio/AmbientAudioTrack", order = 1)]
    public class AmbientAudioTrack : ScriptableObject
    {
        public string label;
        public AudioTrack[] clips;
    }
}
