// Stand-in for Unity: audio sources that only keep time (no sound), clips with a length, mixers that keep their floats.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        // Host: a silent clip; its length is lengthSamples / frequency seconds.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // The channels and stream arguments are ignored, and only the name and length are
            // kept.
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // Playing lasts the clip's length over |pitch| in unscaled time (audio ignores timeScale); a loop lasts until Stop.
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip sourceClip;
        [SerializeField] private float sourceVolume = 1f;
        [SerializeField] private float sourcePitch = 1f;
        [SerializeField] private bool sourceLoop;
        [SerializeField] private bool sourcePlayOnAwake = true;
        [SerializeField] private bool sourceMute;
        [SerializeField] private AudioMixerGroup sourceOutput;
        [SerializeField] private float sourcePan;
        [SerializeField] private float sourceSpatialBlend;
        [SerializeField] private float sourceReverbZoneMix = 1f;
        [SerializeField] private int sourcePriority = 128;

        [NonSerialized] private bool playing;
        [NonSerialized] private bool playingLoop;
        [NonSerialized] private float playEnd;
        [NonSerialized] private float oneShotEnd;

        public AudioClip clip { get { return sourceClip; } set { sourceClip = value; } }
        public float volume { get { return sourceVolume; } set { sourceVolume = Math.Clamp(value, 0f, 1f); } }
        public float pitch { get { return sourcePitch; } set { sourcePitch = value; } }
        public bool loop { get { return sourceLoop; } set { sourceLoop = value; } }
        public bool playOnAwake { get { return sourcePlayOnAwake; } set { sourcePlayOnAwake = value; } }
        public bool mute { get { return sourceMute; } set { sourceMute = value; } }
        public AudioMixerGroup outputAudioMixerGroup { get { return sourceOutput; } set { sourceOutput = value; } }
        public float panStereo { get { return sourcePan; } set { sourcePan = value; } }
        public float spatialBlend { get { return sourceSpatialBlend; } set { sourceSpatialBlend = value; } }
        public float reverbZoneMix { get { return sourceReverbZoneMix; } set { sourceReverbZoneMix = value; } }
        public int priority { get { return sourcePriority; } set { sourcePriority = value; } }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                {
                    return false;
                }
                float now = Time.unscaledTime;
                return (playing && (playingLoop || now < playEnd)) || now < oneShotEnd;
            }
        }

        public void Play()
        {
            playing = clip != null;
            playingLoop = loop;
            playEnd = EndOf(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>
        /// volumeScale is ignored, and a one-shot only extends how long isPlaying stays true, while
        /// Unity mixes the clip in at that scale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            oneShotEnd = Math.Max(oneShotEnd, EndOf(clip));
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = 0f;
        }

        private float EndOf(AudioClip played)
        {
            if (played == null || pitch == 0f)
            {
                return 0f;
            }
            return Time.unscaledTime + played.length / Math.Abs(pitch);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>
        /// Any name is accepted and stored, so this always returns true, while Unity returns false
        /// for a name that is not an exposed parameter of the mixer.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return floats.TryGetValue(name, out value);
        }

        public bool ClearFloat(string name)
        {
            return floats.Remove(name);
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
