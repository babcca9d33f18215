using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace ValsaNex.SoundControl
{
	/// <summary>
	/// Audio Mixer volume handler that attaches to a GameObject for ease of use.
	/// </summary>
	public class SoundVolumeSlider : MonoBehaviour
	{
		/// <summary>
		/// Audio Mixer to alter
		/// </summary>
		public AudioMixer mixer;
		/// <summary>
		/// Volume parameter to set in mixer
		/// </summary>
		public string volumeParameter;
		/// <summary>
		/// Slider volume control (simple)
		/// </summary>
		public Slider volumeSlider;
		/// <summary>
		/// Volume text to show slider value
		/// </summary>
		public Text volumeText;

		private float volume;
		private string key;

		/// <summary>
		/// Awake, finds components
		/// </summary>
		private void Awake()
		{
			//Get component
			if(volumeSlider == null)
			{
				// Searches this object and its children. If none is found it stays null, and the
				// slider path in Update is skipped.
				volumeSlider = gameObject.GetComponentInChildren<Slider>();
			}
		}

		/// <summary>
		/// Enable, updates volume on enable to prevent conflicts
		/// </summary>
		private void OnEnable()
		{
			//Get key
			key = SoundManager.GetKey(mixer, volumeParameter);

			volume = SoundManager.GetVolumeByKey(mixer, key);

			//Force update of volume
			if(volumeSlider != null)
			{
				volumeSlider.value = volume;
			}
			if(volumeText != null)
			{
				// Truncates, so 0.999 shows as 99%.
				volumeText.text = ((int)(volume * 100)) + "%";
			}
		}

		/// <summary>
		/// Update, checks slider value and updates mixer accordingly, or checks mixer and
		/// updates slider
		/// </summary>
		private void Update()
		{
			float value = 0;
			//If using slider, update with correct value
			if(volumeSlider != null)
			{
				//Check slider value
				value = volumeSlider.value;

				// An exact float compare, so any slider movement writes to the mixer.
				if(value != volume)
				{
					//Update mixer
					SoundManager.SetVolume(mixer, volumeParameter, value);

					UpdateVolume(value);
				}
			}

			//Get volume from mixer to make sure volume is in sync
			value = SoundManager.GetVolumeByKey(mixer, key);
			//If out of sync, update the state and UI
			if(value != volume)
			{
				// Runs after the slider check, so the mixer value wins. If another component mutes
				// the mixer, the slider jumps to 0.
				UpdateVolume(value);
			}
		}

		/// <summary>
		/// Updates the UI with optionally new values
		/// </summary>
		/// <param name="v"></param>
		private void UpdateVolume(float v)
		{
			volume = v;
			if(volumeSlider != null)
			{
				volumeSlider.value = volume;
			}
			if(volumeText != null)
			{
				volumeText.text = ((int)(volume * 100)) + "%";
			}
		}
	}
}
