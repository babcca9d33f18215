/*
 * Drives an options panel that maps four volume sliders and four mute toggles onto an AudioMixer.
 * It stores them, plus a fullscreen toggle, through PlayerPrefsUtility. Awake restores saved
 * values, or on the first run saves the inspector values, and then caches each channel's mixer
 * level. Slider and toggle handlers write to exposed mixer parameters named with the same strings
 * as the stored volume keys. Leaving the panel, by a Cancel action or the return button, saves
 * everything and returns to the previous game state.
 */
using UnityEngine.Audio;
using UnityEngine.UI;
using DorsaNix;
using UnityEngine;

public class OptionsPanel : InteractivePanel
{
	
	//persistant unique keys
	private static readonly string masterVolumeKey = "masterVolume";
	private static readonly string musicVolumeKey = "musicVolume";
	private static readonly string sfxVolumeKey = "sfxVolume";
	private static readonly string uiVolumekey = "uiVolume";
	
	private static readonly string masterToggleKey = "masterToggle";
	private static readonly string musicToggleKey = "musicToggle";
	private static readonly string sfxToggleKey = "sfxToggle";
	private static readonly string uiToggleKey = "uiToggle";
	
	private static readonly string fullscreenToggleKey = "fullscreenToggle";
	/// <summary>
	/// Set on the first run, and its presence is what makes InitializeOptions load instead of save.
	/// </summary>
	private static readonly string initializedKey = "optionsInitialized";
	
	//sliders
	public AudioMixer MasterMixer;
	public Text MasterValueText;
	public Text MusicValueText;
	public Text SFXValueText;
	public Text UIValueText;

	public Slider MasterSlider;
	public Slider MusicSlider;
	public Slider SfxSlider;
	public Slider UiSlider;

	public Toggle MasterToggle;
	public Toggle MusicToggle;
	public Toggle SfxToggle;
	public Toggle UiToggle;

	/// <summary>
	/// Cached mixer levels that are restored when a channel is unmuted.
	/// </summary>
	private float _masterVolume;
	private float _musicVolume;
	private float _sfxVolume;
	private float _uiVolume;

	/// <summary>
	/// audioMaximum is never assigned, so it holds 0 and levels range from -80 to 0.
	/// </summary>
	private static readonly float audioMinimum = -80f;
	private static readonly float audioMaximum;

	public Toggle FullScreenToggle;

	private void Awake()
	{
		InitializeOptions();
	}

	private void InitializeOptions()
	{
		if (PlayerPrefsUtility.GetBool(initializedKey))
		{
			Debug.Log("<color=blue>Playerprefs initialization bool found</color> <i>Loading saved player settings.</i>");
			LoadSettings();
		}
		else
		{
			Debug.Log("<color=blue>Playerprefs initialization bool not found</color> <i>Setting initialize bool and saving current settings as new!</i>");
			PlayerPrefsUtility.SetBool(initializedKey, true);
			SaveSettings();
		}
		// A slider whose value did not change fired no callback, so unmuting reads these levels.
		_masterVolume = CalculateVolume(MasterSlider.value/100);
		_musicVolume = CalculateVolume(MusicSlider.value/100);
		_sfxVolume = CalculateVolume(SfxSlider.value/100);
		_uiVolume = CalculateVolume(UiSlider.value/100);
	}
	
	private void SaveSettings()
	{
		// Slider values are stored as ints, so a fractional value such as 42.7 is saved as 42.
		PlayerPrefsUtility.SetInt(masterVolumeKey, (int) MasterSlider.value);
		PlayerPrefsUtility.SetInt(musicVolumeKey, (int)MusicSlider.value);
		PlayerPrefsUtility.SetInt(sfxVolumeKey, (int)SfxSlider.value);
		PlayerPrefsUtility.SetInt(uiVolumekey, (int)UiSlider.value);
		
		PlayerPrefsUtility.SetBool(masterToggleKey, MasterToggle.isOn);
		PlayerPrefsUtility.SetBool(musicToggleKey, MusicToggle.isOn);
		PlayerPrefsUtility.SetBool(sfxToggleKey, SfxToggle.isOn);
		PlayerPrefsUtility.SetBool(uiToggleKey, UiToggle.isOn);
		PlayerPrefsUtility.SetBool(fullscreenToggleKey, FullScreenToggle.isOn);

		PlayerPrefsUtility.Save();

	}

	/// <summary>
	/// Sliders are restored before toggles. If the UI change events are wired to the handlers
	/// below, a mute toggle that changes here runs after the level update and leaves the channel
	/// muted.
	/// </summary>
	private void LoadSettings()
	{
		MasterSlider.value = PlayerPrefsUtility.GetInt(masterVolumeKey);
		MusicSlider.value = PlayerPrefsUtility.GetInt(musicVolumeKey);
		SfxSlider.value = PlayerPrefsUtility.GetInt(sfxVolumeKey);
		UiSlider.value = PlayerPrefsUtility.GetInt(uiVolumekey);
		
		MasterToggle.isOn = PlayerPrefsUtility.GetBool(masterToggleKey);
		MusicToggle.isOn = PlayerPrefsUtility.GetBool(musicToggleKey);
		SfxToggle.isOn = PlayerPrefsUtility.GetBool(sfxToggleKey);
		UiToggle.isOn = PlayerPrefsUtility.GetBool(uiToggleKey);
		
		FullScreenToggle.isOn = PlayerPrefsUtility.GetBool(fullscreenToggleKey);
	}

	/// <summary>
	/// Any CANCEL action exits, whether pressed or released. The transition flag in ExitOptions
	/// turns the second call of a press-release pair into a no-op.
	/// </summary>
	public override void InputReceived(InputAction action, InputState state, InputData? data = null)
	{
		if (action == InputAction.CANCEL)
		{
			ExitOptions();
		}
	}

	public void OnMasterVolumeChange()
	{
		UpdateMasterValues();
	}

	public void OnMusicVolumeChange()
	{
		UpdateMusicValues();
	}

	public void OnSFXVolumeChange()
	{
		UpdateSfxValues();
	}

	public void OnUIVolumeChange()
	{
		UpdateUiValues();
	}

	/// <summary>
	/// Slider values are treated as percentages and divided by 100 before mapping to a mixer level.
	/// </summary>
	private void UpdateMasterValues()
	{
		//update text
		MasterValueText.text = MasterSlider.value.ToString();
		//update mixer
		_masterVolume = CalculateVolume(MasterSlider.value/100);
		MasterMixer.SetFloat(masterVolumeKey, _masterVolume);
	}

	private void UpdateMusicValues()
	{
		//update text
		MusicValueText.text = MusicSlider.value.ToString();
		//update mixer
		_musicVolume = CalculateVolume(MusicSlider.value/100);
		MasterMixer.SetFloat(musicVolumeKey, _musicVolume);
	}

	private void UpdateSfxValues()
	{
		//update text
		SFXValueText.text = SfxSlider.value.ToString();
		//update mixer
		_sfxVolume = CalculateVolume(SfxSlider.value/100);
		MasterMixer.SetFloat(sfxVolumeKey, _sfxVolume);
	}

	private void UpdateUiValues()
	{
		//update text
		UIValueText.text = UiSlider.value.ToString();
		//update mixer
		_uiVolume = CalculateVolume(UiSlider.value/100);
		MasterMixer.SetFloat(uiVolumekey, _uiVolume);
	}

	/// <summary>
	/// A linear map from a 0-to-1 fraction onto the mixer range. Example: slider 50 gives 0.5, and
	/// -80 + 80 * 0.5 = -40; 100 gives 0 and 0 gives -80.
	/// </summary>
	private float CalculateVolume(float percentage)
	{
		return audioMinimum + (audioMaximum - audioMinimum) * percentage;
	}

	public void OnMasterToggle()
	{
		UpdateMasterToggle();
	}

	public void OnMusicToggle()
	{
		UpdateMusicToggle();
	}

	public void OnSfxToggle()
	{
		UpdateSfxToggle();
	}

	public void OnUiToggle()
	{
		UpdateUiToggle();
	}

	/// <summary>
	/// An on toggle means muted: the parameter is pinned to the minimum and the slider is locked.
	/// Turning the toggle off restores the cached level rather than re-reading the slider.
	/// </summary>
	private void UpdateMasterToggle()
	{
		if (MasterToggle.isOn)
		{
			MasterMixer.SetFloat(masterVolumeKey, audioMinimum);
			MasterSlider.interactable = false;
		}
		else
		{
			MasterMixer.SetFloat(masterVolumeKey, _masterVolume);
			MasterSlider.interactable = true;
		}
	}

	/// <summary>
	/// Same mute rule as the master channel.
	/// </summary>
	private void UpdateMusicToggle()
	{
		if (MusicToggle.isOn)
		{
			MasterMixer.SetFloat(musicVolumeKey, audioMinimum);
			MusicSlider.interactable = false;
		}
		else
		{
			MasterMixer.SetFloat(musicVolumeKey, _musicVolume);
			MusicSlider.interactable = true;
		}
	}

	private void UpdateSfxToggle()
	{
		if (SfxToggle.isOn)
		{
			MasterMixer.SetFloat(sfxVolumeKey, audioMinimum);
			SfxSlider.interactable = false;
		}
		else
		{
			MasterMixer.SetFloat(sfxVolumeKey, _sfxVolume);
			SfxSlider.interactable = true;
		}
	}

	private void UpdateUiToggle()
	{
		if (UiToggle.isOn)
		{
			MasterMixer.SetFloat(uiVolumekey, audioMinimum);
			UiSlider.interactable = false;
		}
		else
		{
			MasterMixer.SetFloat(uiVolumekey, _uiVolume);
			UiSlider.interactable = true;
		}
	}

	public void OnReturnButtonClick()
	{
		ExitOptions();
	}
	
	/// <summary>
	/// The inherited transition flag lets an exit run at most once. This class never clears the
	/// flag, so later exit requests on this instance are ignored.
	/// </summary>
	private void ExitOptions()
	{
		if (_isTransitioning) { return; }
		_isTransitioning = true;
		SaveSettings();
		GameStateManager.Instance.GoToPreviousState();
		
	}

}
