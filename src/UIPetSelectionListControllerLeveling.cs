/*
 * Adds nothing to the base selection list and is kept as a separate component type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPetSelectionListControllerLeveling : UIPetSelectionListController
{

}
