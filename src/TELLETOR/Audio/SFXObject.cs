/*
 * Keeps a small pool of 3D AudioSources on its GameObject and plays SFXDatabase tracks through
 * them. A source with a null clip counts as free. PlaySFX claims a source, and Update frees each
 * one whose sound has ended by disabling it and clearing its clip.
 */
using UnityEngine;

namespace TELLETOR.Audio
{
    public class SFXObject : MonoBehaviour
    {
        public int sourceCount = 1;
        public SFXDatabase sfxDatabase;
        public SFXCommand[] commands;

        private AudioSource[] audioSources;

        private void Awake()
        {
            // Creates sourceCount disabled sources. A spatialBlend of 1 makes them fully 3D, so
            // position affects volume and panning.
            this.audioSources = new AudioSource[sourceCount];
            for (int i = 0; i < audioSources.Length; i++)
            {
                this.audioSources[i] = this.gameObject.AddComponent<AudioSource>();
                this.audioSources[i].enabled = false;
                this.audioSources[i].spatialBlend = 1.0f;
            }
        }

        private void Update()
        {
            for (int i = 0; i < audioSources.Length; i++)
            {
                // A source is released only once it is enabled and has stopped playing, and its
                // null clip then marks it reusable.
                if (this.audioSources[i].enabled && !this.audioSources[i].isPlaying)
                {
                    this.audioSources[i].enabled = false;
                    this.audioSources[i].clip = null;
                }
            }
        }

        public void PlaySFX(int commandIndex)
        {
            // Plays the command stored at this index of the commands array, with no priority.
            PlaySFX(commands[commandIndex]);
        }

        public void PlaySFX(SFXCommand command, bool priority = false)
        {
            // On an inactive object nothing plays, so callers must play a sound before
            // deactivating the object.
            if (!this.gameObject.activeInHierarchy)
                return;
            
            var track = sfxDatabase.GetTrack(command);
            for (int i = 0; i < audioSources.Length; i++)
            {
                // With one source, that source is always reused and cut off. Otherwise the first
                // free slot is taken, and priority takes slot 0 whatever it is doing. For example,
                // with 3 sources where 0 and 1 are busy, slot 2 plays. If none is free, the sound
                // is dropped.
                if ((this.sourceCount == 1 || this.audioSources[i].clip == null) || priority)
                {
                    this.audioSources[i].clip = track.GetAudioClip();
                    this.audioSources[i].outputAudioMixerGroup = track.mixerGroup;
                    this.audioSources[i].enabled = true;
                    this.audioSources[i].Play();
                    break;
                }
            }
        }

        /// <summary>
        /// Marks every slot free for the next PlaySFX.
        /// </summary>
        public void ClearSFX()
        {
            for (int i = 0; i < audioSources.Length; i++)
            {
                this.audioSources[i].clip = null;
            }
        }
    }
}
