using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace ValsaNex.SoundControl
{
	/// <summary>
	/// Audio Mixer mute handler that attaches to a toggle for ease of use.
	/// </summary>
	public class SoundMuteToggle : MonoBehaviour
	{
		public AudioMixer mixer;
		public string volumeParameter;
		public Toggle muteToggle;

		private bool volumeEnabled;
		private string key;

		/// <summary>
		/// Awake, finds component
		/// </summary>
		private void Awake()
		{
			//Get component
			if(muteToggle == null)
			{
				// Searches this object and its children. If none is found the toggle stays null,
				// and every later use checks for that.
				muteToggle = gameObject.GetComponentInChildren<Toggle>();
			}
		}

		/// <summary>
		/// Enable, updates volume on enable to prevent conflicts
		/// </summary>
		private void OnEnable()
		{
			//Get key
			key = SoundManager.GetKey(mixer, volumeParameter);

			// Any volume above 0 counts as unmuted.
			volumeEnabled = SoundManager.GetVolumeByKey(mixer, key) > 0;

			//Force mute check
			if(muteToggle != null)
			{
				muteToggle.isOn = volumeEnabled;
			}
		}

		/// <summary>
		/// Update, checks mute toggle value and updates mixer accordingly, or checks mixer and
		/// updates toggle
		/// </summary>
		private void Update()
		{
			float value = 0;

			//If mute, update with correct value
			if(muteToggle != null && muteToggle.isOn != volumeEnabled)
			{
				volumeEnabled = muteToggle.isOn;

				// Unmuting sets full volume 1, not the level the volume had before muting.
				value = volumeEnabled ? 1 : 0;

				//Update mixer
				SoundManager.SetVolume(mixer, volumeParameter, value);

				UpdateVolume(value);
			}

			//Get volume from mixer to make sure volume is in sync
			value = SoundManager.GetVolumeByKey(mixer, key);
			//If out of sync, update the state and UI
			if((volumeEnabled && value == 0) || (!volumeEnabled && value > 0))
			{
				// The mixer is read every frame, so a change made elsewhere flips the toggle. For
				// example, a slider dragged to 0 turns the toggle off.
				UpdateVolume(value);
			}
		}

		/// <summary>
		/// Updates the UI with optionally new values
		/// </summary>
		/// <param name="v"></param>
		private void UpdateVolume(float v)
		{
			volumeEnabled = v > 0;
			if(muteToggle != null)
			{
				muteToggle.isOn = volumeEnabled;
			}
		}
	}
}
