/*
 * Gameplay variant of the settings panel; it adds nothing to the base behaviour.
 */
using UnityEngine;

public class UISettingControllerGameplay : UISettingController 
{

}
