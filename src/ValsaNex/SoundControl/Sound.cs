/*
 * Keeps a sound's settings in serialized fields behind properties whose setters store the value
 * and then call Changed, so every listener on onSoundChange hears each assignment; Play passes the
 * asset itself to SoundManager.Play.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

namespace ValsaNex.SoundControl
{
    /// <summary>
    /// Sound asset: a clip with its playback settings, played through SoundManager. Changing a
    /// setting raises onSoundChange, so playing copies update at once.
    /// </summary>
    [CreateAssetMenu(menuName = "ValsaNex/Sound")]
    public class Sound : ScriptableObject
    {
        [SerializeField] protected AudioClip _clip;
        [SerializeField] protected AudioMixerGroup _output;
        /// <summary>
        /// These defaults match those of Unity's AudioSource: volume 1, pitch 1, priority 128 and
        /// reverb zone mix 1.
        /// </summary>
        [SerializeField] protected float _volume = 1f;
        [SerializeField] protected float _pitch = 1f;
        [SerializeField] protected SoundVariation _volumeVariation = new SoundVariation();
        [SerializeField] protected SoundVariation _pitchVariation = new SoundVariation();
        [SerializeField] protected int _priority = 128;
        [SerializeField] protected float _stereoPan;
        [SerializeField] protected float _spatialBlend;
        [SerializeField] protected float _reverbZoneMix = 1f;

        public event Action onSoundChange;

        /// <summary>
        /// A setter raises the event even when the new value equals the old one; the inspector and
        /// deserialization write the fields directly, so neither raises it.
        /// </summary>
        public AudioClip clip { get { return _clip; } set { _clip = value; Changed(); } }
        public AudioMixerGroup output { get { return _output; } set { _output = value; Changed(); } }
        public float volume { get { return _volume; } set { _volume = value; Changed(); } }
        public float pitch { get { return _pitch; } set { _pitch = value; Changed(); } }
        public int priority { get { return _priority; } set { _priority = value; Changed(); } }
        public float stereoPan { get { return _stereoPan; } set { _stereoPan = value; Changed(); } }
        public float spatialBlend { get { return _spatialBlend; } set { _spatialBlend = value; Changed(); } }
        public float reverbZoneMix { get { return _reverbZoneMix; } set { _reverbZoneMix = value; Changed(); } }

        /// <summary>
        /// A new random factor on every read; 1 when the variation is off.
        /// </summary>
        public float volumeVariation { get { return _volumeVariation.value; } }
        /// <summary>
        /// Reads _pitchVariation.value anew on every access, as volumeVariation does.
        /// </summary>
        public float pitchVariation { get { return _pitchVariation.value; } }

        public void Play()
        {
            // The SoundPlayer returned by SoundManager.Play is dropped here; call
            // SoundManager.Play directly to keep it.
            SoundManager.Play(this);
        }

        protected void Changed()
        {
            onSoundChange?.Invoke();
        }
    }
}
