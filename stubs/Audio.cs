// Stand-in for Unity's audio: not the engine and no device; a source plays a blank placeholder
// clip for the clip's length.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    /// <summary>
    /// Plays from Play() until the clip's length has passed, unless it loops; a new clip stops it.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private AudioClip currentClip;
        private bool playing;
        private float time;

        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float spatialBlend { get; set; }

        public AudioClip clip
        {
            get { return this.currentClip; }
            set
            {
                this.currentClip = value;
                this.playing = false;
            }
        }

        public bool isPlaying => this.playing && this.enabled && this.gameObject.activeInHierarchy;

        public void Play()
        {
            this.time = 0.0f;
            this.playing = this.currentClip != null && this.enabled;
        }

        internal override void Advance(float deltaTime)
        {
            if (!this.isPlaying)
                return;
            this.time += deltaTime;
            if (!this.loop && this.time >= this.currentClip.length)
                this.playing = false;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }

    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
        /// <summary>
        /// The snapshot last transitioned to.
        /// </summary>
        public static AudioMixerSnapshot active { get; private set; }

        public void TransitionTo(float timeToReach)
        {
            active = this;
        }
    }
}
