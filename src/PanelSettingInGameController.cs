/*
 * Links the in-game settings sliders to stored settings. Music and sound volumes are held in
 * AudioManager on a 0 to 1 scale and shown on the sliders on a 0 to 10 scale. Touch sensitivity
 * passes through unscaled from DataManager. Every change handler first writes the new value to
 * storage, then reads it back and starts a CommandRefresh coroutine that pushes it to the slider,
 * so the slider always shows the stored value. The mute toggles change only the enable flags and
 * redraw with the volume unchanged. RefreshPosOfButtonSkill moves the gameplay skill button to the
 * holder matching the saved position.
 */
using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

public class PanelSettingInGameController : MonoBehaviour {
    public PanelPauseManager manager;
	public CanvasGroup myCanvasGroup;
	[UnityEngine.Serialization.FormerlySerializedAs("musicController")]
	public UILabelSlider sliderMusicVolume;

	[UnityEngine.Serialization.FormerlySerializedAs("soundController")]
	public UILabelSlider sliderSfxVolume;

    [UnityEngine.Serialization.FormerlySerializedAs("sensitivityController")]
    public UILabelSlider sliderTouchSensitivity;

    [UnityEngine.Serialization.FormerlySerializedAs("skillPositionController")]
    public UISettingSkillPositionController toggleGroupSkillButtonPosition;

    void Awake()
    {
        // Sets the sliders from stored settings before any change callbacks are attached.
        Refresh();
        sliderMusicVolume.callbackOnChangeValue = this.OnChangeMusicValue;
        sliderMusicVolume.callbackOnClickToggleButton = this.OnClickToggleButtonMusic;
        sliderSfxVolume.callbackOnChangeValue = this.OnChangeSoundValue;
        sliderSfxVolume.callbackOnClickToggleButton = this.OnClickToggleButtonSound;
        sliderTouchSensitivity.callbackOnChangeValue = OnChangeSensitivityValue;

        myCanvasGroup.alpha = 0;
        myCanvasGroup.blocksRaycasts = false;
    }
	
    public void Show()
    {
        myCanvasGroup.alpha = 1;
        myCanvasGroup.blocksRaycasts = true;
    }

    public void Hide()
    {
        myCanvasGroup.alpha = 0;
        myCanvasGroup.blocksRaycasts = false;
    }

    public void Refresh()
    {
        UILabelSlider.CommandRefresh _commandRefreshMusic = new UILabelSlider.CommandRefresh();
        // The volume is multiplied by 10 for the slider; 0.7 is shown as 7.
        _commandRefreshMusic.totalValue = AudioManager.instance.musicVolume * 10f;
        StartCoroutine(_commandRefreshMusic.GetRoutine(sliderMusicVolume));

        UILabelSlider.CommandRefresh _commandRefreshSound = new UILabelSlider.CommandRefresh();
        _commandRefreshSound.totalValue = AudioManager.instance.soundVolume * 10f;
        StartCoroutine(_commandRefreshSound.GetRoutine(sliderSfxVolume));

        UILabelSlider.CommandRefresh _commandRefreshTouchSensitivty = new UILabelSlider.CommandRefresh();
        // Sensitivity is shown as stored, with no scaling.
        _commandRefreshTouchSensitivty.totalValue = DataManager.Instance.sensitivity;
        StartCoroutine(_commandRefreshTouchSensitivty.GetRoutine(sliderTouchSensitivity));
    }


    public void OnChangeMusicValue(float totalValue)
    {
        // The slider value is divided by 10; a slider value of 7 stores 0.7.
        AudioManager.instance.musicVolume = totalValue / 10f;
		UILabelSlider.CommandRefresh _commandRefreshMusic = new UILabelSlider.CommandRefresh();
        // Reads the value back from AudioManager so the slider shows what was actually stored.
        _commandRefreshMusic.totalValue = AudioManager.instance.musicVolume * 10f;
        StartCoroutine(_commandRefreshMusic.GetRoutine(sliderMusicVolume));
    }

    public void OnChangeSoundValue(float totalValue)
    {
        AudioManager.instance.soundVolume = totalValue / 10f;
        UILabelSlider.CommandRefresh _commandRefreshSound = new UILabelSlider.CommandRefresh();
        _commandRefreshSound.totalValue = AudioManager.instance.soundVolume * 10f;
        StartCoroutine(_commandRefreshSound.GetRoutine(sliderSfxVolume));
    }
    public void OnClickToggleButtonMusic(bool isOn)
    {
        // Changes only the enable flag; the slider is redrawn with the volume left as it was.
        AudioManager.instance.isEnableMusic = isOn;
        UILabelSlider.CommandRefresh _commandRefreshMusic = new UILabelSlider.CommandRefresh();
        _commandRefreshMusic.totalValue = AudioManager.instance.musicVolume * 10f;
        StartCoroutine(_commandRefreshMusic.GetRoutine(sliderMusicVolume));
    }
    public void OnClickToggleButtonSound(bool isOn)
    {
        AudioManager.instance.isEnableSound = isOn;
        UILabelSlider.CommandRefresh _commandRefreshSound = new UILabelSlider.CommandRefresh();
        _commandRefreshSound.totalValue = AudioManager.instance.soundVolume * 10f;
        StartCoroutine(_commandRefreshSound.GetRoutine(sliderSfxVolume));
    }

    public void OnChangeSensitivityValue(float value)
    {
        DataManager.Instance.sensitivity = value;
        UILabelSlider.CommandRefresh _commandRefreshTouchSensitivity = new UILabelSlider.CommandRefresh();
        _commandRefreshTouchSensitivity.totalValue = DataManager.Instance.sensitivity;
        StartCoroutine(_commandRefreshTouchSensitivity.GetRoutine(sliderTouchSensitivity));
    }

    public void RefreshPosOfButtonSkill()
    {
        // Each saved position moves the skill button to the matching holder's position; a value
        // without a case leaves the button where it is.
        switch (DataManager.Instance.positionOfButtonSkillInGame)
        {
            case DataManager.PositionOfButtonSkillInGame.BottomLeft:
                GamePlayManager.instance.btnSkill.transform.position = GamePlayManager.instance.btnSkill.holderBottomLeft.position;
                break;
            case DataManager.PositionOfButtonSkillInGame.BottomRight:
                GamePlayManager.instance.btnSkill.transform.position = GamePlayManager.instance.btnSkill.holderBottomRight.position;
                break;
            case DataManager.PositionOfButtonSkillInGame.MiddleLeft:
                GamePlayManager.instance.btnSkill.transform.position = GamePlayManager.instance.btnSkill.holderMiddleLeft.position;
                break;
            case DataManager.PositionOfButtonSkillInGame.MiddleRight:
                GamePlayManager.instance.btnSkill.transform.position = GamePlayManager.instance.btnSkill.holderMiddleRight.position;
                break;
        }
    }
}
