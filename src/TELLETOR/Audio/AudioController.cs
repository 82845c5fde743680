/*
 * Turns database assets into looping AudioSources on this GameObject and starts them. Start loads
 * the adaptive track named in the inspector, then the ambient set, then plays both. The load calls
 * fill the source arrays that the play calls walk, so a play call before its load finds no array.
 */
using DG.Tweening;
using TELLETOR.Managment;
using TELLETOR.Managment.GameMode;
using TELLETOR.States;
using UnityEngine;
using UnityEngine.Audio;

namespace TELLETOR.Audio
{
    public class AudioController : MonoBehaviour
    {
        public string adaptiveAudioTrack = "Base_Track_01";
        public AudioMixer audioMixer;
        public AudioDatabase audioDatabase;

        /// <summary>
        /// Copy of the looked-up track, made with Instantiate. The sources below are built from the
        /// database asset itself.
        /// </summary>
        private AdaptiveAudioTrack currentAdaptiveTrack;
        /// <summary>
        /// One looping source per clip layer. An empty array when the label lookup fails.
        /// </summary>
        private AudioSource[] adaptiveAudioSources;
        private AudioSource[] ambientAudioSources;

        public void Start()
        {
            this.LoadAdaptiveAudio(adaptiveAudioTrack);
            this.LoadAmbientAudio();
            this.PlayAdaptiveAudio();
            this.PlayAmbientAudio();
        }

        public void LoadAdaptiveAudio(string trackLabel)
        {
            AdaptiveAudioTrack loadedAdaptiveTrack;
            // On a missing label no adaptive layer is loaded, so PlayAdaptiveAudio plays none.
            if (!audioDatabase.GetTrack(trackLabel, out loadedAdaptiveTrack))
            {
                Debug.LogErrorFormat(this, "[AudioController].Load: Adaptive track with label '{0}' could not be found!", trackLabel);
                this.adaptiveAudioSources = new AudioSource[0];
                return;
            }

            this.currentAdaptiveTrack = Instantiate(loadedAdaptiveTrack); // Poor mans copy
            int count = loadedAdaptiveTrack.clips.Length;
            this.adaptiveAudioSources = new AudioSource[count];
            for (int i = 0; i < count; i++)
            {
                // Each layer gets its own AudioSource on this GameObject. PlayAdaptiveAudio starts
                // them all in one call.
                this.adaptiveAudioSources[i] = this.gameObject.AddComponent<AudioSource>();
                this.adaptiveAudioSources[i].clip = loadedAdaptiveTrack.clips[i].clip;
                this.adaptiveAudioSources[i].loop = true;
                this.adaptiveAudioSources[i].outputAudioMixerGroup = loadedAdaptiveTrack.clips[i].mixerGroup;

            }

            // Switches the mixer to the track's snapshot at once, since the transition time is
            // zero.
            loadedAdaptiveTrack.mixerSnapshot.TransitionTo(0.0f);
        }

        public void PlayAdaptiveAudio()
        {
            for (int i = 0; i < adaptiveAudioSources.Length; i++)
            {
                adaptiveAudioSources[i].Play();
            }
        }

        public void LoadAmbientAudio()
        {
            // Uses the database's single ambient asset. There is no label lookup, so a null
            // ambients field fails here.
            var count = audioDatabase.ambients.clips.Length;
            this.ambientAudioSources = new AudioSource[count];
            for (int i = 0; i < count; i++)
            {
                this.ambientAudioSources[i] = this.gameObject.AddComponent<AudioSource>();
                this.ambientAudioSources[i].clip = audioDatabase.ambients.clips[i].clip;
                this.ambientAudioSources[i].loop = true;
                this.ambientAudioSources[i].outputAudioMixerGroup = this.audioDatabase.ambients.clips[i].mixerGroup;
            }
        }

        public void PlayAmbientAudio()
        {
            for (int i = 0; i < this.ambientAudioSources.Length; i++)
            {
                this.ambientAudioSources[i].Play();
            }
        }
    }
}
