/*
 * Singleton config for music. MusicPlayer uses musicOutput when a track has no output group of its
 * own, and defaultCrossfadeTime when a fade setting is null or negative.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace ValsaNex.SoundControl
{
    public class MusicConfig : SingletonConfig<MusicConfig>
    {
        [Tooltip("Set whether the music should play through an Audio Mixer first or directly to the Audio Listeners.")]
        [SerializeField] protected AudioMixerGroup _musicOutput;

        [Header("Music Configuration")]
        [Tooltip("Time to complete a crossfade between two music tracks")]
        [SerializeField] protected float _defaultCrossfadeTime = 2f;

        public float defaultCrossfadeTime { get { return _defaultCrossfadeTime; } }

        public AudioMixerGroup musicOutput { get { return _musicOutput; } }
    }
}
