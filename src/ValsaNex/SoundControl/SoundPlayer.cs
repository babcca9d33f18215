using UnityEngine;
using UnityEngine.Audio;

namespace ValsaNex.SoundControl
{
	/// <summary>
	/// Setable component that runs in SoundManager and handles playing sounds
	/// </summary>
	public class SoundPlayer : MonoBehaviour
	{
		/// <summary>
		/// Unity version AudioSource
		/// </summary>
		public AudioSource source
		{
			get;
			private set;
		}
		/// <summary>
		/// Sound that is played
		/// </summary>
		public Sound sound
		{
			get;
			private set;
		}
		/// <summary>
		/// Actual audio clip played
		/// </summary>
		protected AudioClip clip;
		/// <summary>
		/// Current volume variation
		/// </summary>
		protected float volumeModifier;
		/// <summary>
		/// Current pitch variation
		/// </summary>
		protected float pitchModifier;

		public void Play(Sound sound, float volumeModifier, float pitchModifier)
		{
			//If source does not exist yet, create the component
			if(source == null)
			{
				// Added once on first play, then reused by later plays on this object.
				source = gameObject.AddComponent<AudioSource>();
			}
			// Each Play subscribes SetAudioSource and Stop unsubscribes it, so every Play must be
			// matched by a Stop or the handler stacks.
			this.sound = sound;
			//Add event for when sound is edited so it can update on the fly
			//Sound has its own event handling when in Edit mode
			sound.onSoundChange += SetAudioSource;
			clip = sound.clip;
			// The caller's modifier is scaled by the sound's variation. For example, 1 × 0.95
			// plays at 95% of sound.volume.
			this.volumeModifier = volumeModifier * sound.volumeVariation;
			this.pitchModifier = pitchModifier * sound.pitchVariation;
			// Settings are applied before Play so the source starts with this clip, not the
			// previous one.
			SetAudioSource();
			source.Play();
		}

		/// <summary>
		/// Sets up the audio source with new settings
		/// </summary>
		protected void SetAudioSource()
		{
			source.outputAudioMixerGroup = sound.output;
			source.loop = false;
			source.clip = clip;
			source.playOnAwake = false;
			source.volume = sound.volume * volumeModifier;
			source.pitch = sound.pitch * pitchModifier;
			source.priority = sound.priority;
			source.panStereo = sound.stereoPan;
			source.spatialBlend = sound.spatialBlend;
			source.reverbZoneMix = sound.reverbZoneMix;
		}

		/// <summary>
		/// Update - checks to see if source is playing
		/// </summary>
		private void Update()
		{
			//If source is finished playing, cancel sound
			if(!source.isPlaying)
			{
				// loop is always forced off, so every clip eventually ends and lands here.
				Stop();
			}
		}

		/// <summary>
		/// Stops playing the sound and returns the game object back to the sound manager
		/// </summary>
		public void Stop()
		{
			source.Stop();
			// Deactivating stops Update, so Stop is not repeated every frame.
			gameObject.SetActive(false);
			sound.onSoundChange -= SetAudioSource;
		}

		/// <summary>
		/// Cleans up references
		/// </summary>
		private void OnDestroy()
		{
			Stop();
		}
	}
}
