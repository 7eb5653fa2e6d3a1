/*
 * Serialized references for the settings view: the music, sound-effect and touch-sensitivity
 * sliders plus the skill-button position group; FormerlySerializedAs keeps data saved under the
 * old field names.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class UIConfiguration : MonoBehaviour 
{
	[FormerlySerializedAs("musicController")]
	public UILabelSlider sliderMusicVolume;

	[FormerlySerializedAs("soundController")]
	public UILabelSlider sliderSfxVolume;

	[FormerlySerializedAs("sensitivityController")]
	public UILabelSlider sliderTouchSensitivity;

	[FormerlySerializedAs("skillPositionController")]
	public UISettingSkillPositionController toggleGroupSkillButtonPosition;
}
