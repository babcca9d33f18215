/*
 * Plays one clip, either a single-layer track or one layer of a multi-layer track, on its own
 * looping, non-spatial AudioSource. Volume is trackVolume times layerVolume. Update fades each
 * factor linearly toward 1 or 0 at a rate set by its fade time, and a fade time of zero jumps at
 * once. Stop fades the track volume to 0. StopCompleted then stops the audio, calls the stop
 * callback, deactivates the object so MusicManager can reuse it, and clears the track. Play must
 * come before SetLayerActive, which reads the track's layer fade default.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

namespace ValsaNex.SoundControl
{
    public class MusicPlayer : MonoBehaviour
    {
        /// <summary>
        /// Awake runs during AddComponent in MusicManager.GetMusicPlayer, so config is set before
        /// the first Play.
        /// </summary>
        protected MusicConfig config;

        /// <summary>
        /// Set by Stop, called once when the fade-out ends, then cleared.
        /// </summary>
        protected Action<MusicPlayer> stopCallback;

        public MusicTrack track { get; protected set; }
        public int musicLayer { get; protected set; }

        public AudioSource audioSource { get; protected set; }

        public bool trackActive { get; protected set; }
        public float trackVolume { get; protected set; }
        public float trackFadeTime { get; protected set; }

        public bool layerActive { get; protected set; }
        public float layerVolume { get; protected set; }
        public float layerFadeTime { get; protected set; }

        private void Awake()
        {
            config = MusicManager.instance.config;
        }

        public void Play(MusicTrack track, int layer, bool layerActive, MusicCrossFadeTime crossFadeTime)
        {
            SetupSource();

            SetTrackFadeTime(crossFadeTime);

            // Replaying the same track keeps the clip position and track volume and only restarts
            // the fade toward full.
            if (this.track != track)
            {
                this.track = track;

                // A new track starts silent and fades in through Update.
                trackVolume = 0f;
                // The layer level is set at once, not faded, so only the track volume fades on a
                // fresh start.
                layerVolume = (track.singleLayer || layerActive) ? 1 : 0;

                musicLayer = layer;

                audioSource.clip = track.singleLayer ? track.musicClip : track.musicLayers[layer];

                // The track's own group wins; otherwise the config's group is used.
                audioSource.outputAudioMixerGroup = track.output != null ? track.output : config.musicOutput;

                audioSource.Play();
            }
            else
            {
                // A replay with other layers fades them the way SetLayerActive does.
                SetLayerActive(track.singleLayer ? true : layerActive, crossFadeTime);
            }

            // Update skips fading when the fade time is 0, so full volume is set here.
            if (trackFadeTime == 0f)
            {
                trackVolume = 1f;
                UpdateSource();
            }

            //Force active when single layer
            this.layerActive = track.singleLayer ? true : layerActive;
            // Setting this also cancels a fade-out in progress: a stopping player that is replayed
            // with the same track fades back up instead of completing its stop.
            trackActive = true;

            gameObject.SetActive(true);
        }

        protected void SetupSource()
        {
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
                audioSource.panStereo = 0f;
                audioSource.spatialBlend = 0f;
                audioSource.volume = 0f;
                audioSource.pitch = 1f;
                audioSource.loop = true;
            }
        }

        /// <summary>
        /// The layer fade time comes from the track's default when the setting is null or negative.
        /// </summary>
        public void SetLayerActive(bool active, MusicCrossFadeTime crossFadeTime = null)
        {
            SetLayerFadeTime(crossFadeTime);

            layerActive = active;

            if (layerFadeTime == 0f)
            {
                layerVolume = active ? 1 : 0;
                UpdateSource();
            }
        }

        public void Stop(Action<MusicPlayer> callback, MusicCrossFadeTime crossFadeTime)
        {
            SetTrackFadeTime(crossFadeTime);
            stopCallback = callback;

            trackActive = false;
            layerActive = false;

            // With zero fade the stop completes right away, including the callback, which may
            // remove this player from the caller's list.
            if (trackFadeTime == 0f)
            {
                trackVolume = 0f;
                UpdateSource();
                StopCompleted();
            }
        }

        protected void SetTrackFadeTime(MusicCrossFadeTime crossFadeTime)
        {
            float val = crossFadeTime != null ? crossFadeTime.value : -1f;
            // E.g. a custom 0.5 gives 0.5 s; defaultValue gives -1, so the config's default is
            // used (2 s unless changed).
            trackFadeTime = val >= 0f ? val : config.defaultCrossfadeTime;
        }

        protected void SetLayerFadeTime(MusicCrossFadeTime crossFadeTime)
        {
            float val = crossFadeTime != null ? crossFadeTime.value : -1f;
            layerFadeTime = val >= 0f ? val : track.defaultLayerCrossFadeTime;
        }

        protected void StopCompleted()
        {
            audioSource.Stop();
            // The callback runs before deactivation, and the track is cleared last.
            stopCallback(this);
            stopCallback = null;
            gameObject.SetActive(false);
            track = null;
        }

        private void Update()
        {
            bool updateSource = false;

            float trackTarget = trackActive ? 1 : 0;
            if (trackVolume != trackTarget && trackFadeTime > 0f)
            {
                // The rate is 1/fadeTime per second; a 2 s fade moves 0.5 per second. MoveTowards
                // stops exactly at the target.
                trackVolume = Mathf.MoveTowards(trackVolume, trackTarget, (1f / trackFadeTime) * Time.deltaTime);
                updateSource = true;
            }

            float layerTarget = layerActive ? 1 : 0;
            if (layerVolume != layerTarget && layerFadeTime > 0f)
            {
                layerVolume = Mathf.MoveTowards(layerVolume, layerTarget, (1f / layerFadeTime) * Time.deltaTime);
                updateSource = true;
            }

            if (updateSource)
            {
                UpdateSource();
            }

            //Check if finished with stopping
            if (trackVolume <= 0f && !trackActive)
            {
                StopCompleted();
            }
        }

        protected void UpdateSource()
        {
            // A layer at 0 silences the clip even at full track volume; track 0.5 and layer 1 give
            // 0.5.
            audioSource.volume = trackVolume * layerVolume;
        }
    }
}
