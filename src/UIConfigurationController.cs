/*
 * Binds the configuration view's sliders to audio and sensitivity settings. Awake makes sure a
 * view exists and wires its callbacks. Each change writes the new value to AudioManager or
 * DataManager, then redraws the slider from the stored value. Volume slider totals are ten times
 * the stored volume, so values are multiplied or divided by 10 each time they cross between the
 * two.
 */
using UnityEngine;
using I2.Loc;

public class UIConfigurationController : MonoBehaviour 
{
	[Header("[Setup]")]
	public UIConfiguration prefabConfigurationView;

	[Header("[Debug]")]
	public UIConfiguration configurationView;

	public void Awake()
	{
		// Uses a view assigned in the inspector if there is one; otherwise it spawns one from the
		// prefab under this transform and keeps the prefab's local placement.
		if (configurationView == null) {
			configurationView = (UIConfiguration)Instantiate(prefabConfigurationView, transform, false);
		}

		configurationView.sliderMusicVolume.callbackOnChangeValue = OnChangeMusicValue;
		configurationView.sliderMusicVolume.callbackOnClickToggleButton = OnClickToggleButtonMusic;
		configurationView.sliderSfxVolume.callbackOnChangeValue = OnChangeSoundValue;
		configurationView.sliderSfxVolume.callbackOnClickToggleButton = OnClickToggleButtonSound;

		// Sensitivity gets only a value callback and has no toggle handler.
		configurationView.sliderTouchSensitivity.callbackOnChangeValue = OnChangeSensitivityValue;
	}

	/// <summary>
	/// Redraws all three sliders from the stored settings; for example, a musicVolume of 0.4 gives
	/// a slider total of 4.
	/// </summary>
	public void Refresh()
	{
		UILabelSlider.CommandRefresh refreshMusic = new UILabelSlider.CommandRefresh ();
		refreshMusic.totalValue = AudioManager.instance.musicVolume * 10;
		StartCoroutine (refreshMusic.GetRoutine (configurationView.sliderMusicVolume));

		UILabelSlider.CommandRefresh refreshSound = new UILabelSlider.CommandRefresh ();
		refreshSound.totalValue = AudioManager.instance.soundVolume * 10;
		StartCoroutine (refreshSound.GetRoutine (configurationView.sliderSfxVolume));

		UILabelSlider.CommandRefresh refreshSensitivity = new UILabelSlider.CommandRefresh ();
		refreshSensitivity.totalValue = DataManager.Instance.sensitivity;
		StartCoroutine (refreshSensitivity.GetRoutine (configurationView.sliderTouchSensitivity));
	}

	public void OnChangeMusicValue(float totalValue)
	{
		// A slider total of 7 becomes a stored volume of 0.7.
		AudioManager.instance.musicVolume = totalValue / 10f;

		// Redraws from the stored value rather than the argument, so the slider shows whatever
		// AudioManager actually kept.
		RefreshSliderMusic ();
	}

	public void OnChangeSoundValue(float totalValue)
	{
		AudioManager.instance.soundVolume = totalValue / 10f;

		RefreshSliderSound ();
	}

	public void OnClickToggleButtonMusic(bool isOn)
	{
		// Only the enable flag changes; the stored volume is kept, and the slider is redrawn from
		// it.
		AudioManager.instance.isEnableMusic = isOn;

		RefreshSliderMusic ();
	}

	public void OnClickToggleButtonSound(bool isOn)
	{
		AudioManager.instance.isEnableSound = isOn;

		RefreshSliderSound ();
	}

	void RefreshSliderMusic()
	{
		UILabelSlider.CommandRefresh refreshMusic = new UILabelSlider.CommandRefresh ();
		refreshMusic.totalValue = AudioManager.instance.musicVolume * 10;
		StartCoroutine (refreshMusic.GetRoutine (configurationView.sliderMusicVolume));
	}

	void RefreshSliderSound()
	{
		UILabelSlider.CommandRefresh refreshSound = new UILabelSlider.CommandRefresh ();
		refreshSound.totalValue = AudioManager.instance.soundVolume * 10;
		StartCoroutine (refreshSound.GetRoutine (configurationView.sliderSfxVolume));
	}

	public void OnChangeSensitivityValue(float value)
	{
		// Sensitivity is stored unscaled, unlike the two volumes.
		DataManager.Instance.sensitivity = value;

		UILabelSlider.CommandRefresh refreshSensitivity = new UILabelSlider.CommandRefresh ();
		refreshSensitivity.totalValue = DataManager.Instance.sensitivity;
		StartCoroutine (refreshSensitivity.GetRoutine (configurationView.sliderTouchSensitivity));
	}
}
