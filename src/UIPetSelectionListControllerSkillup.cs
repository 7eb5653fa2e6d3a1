/*
 * Inherits all behaviour from the base selection list unchanged, as a separate component.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPetSelectionListControllerSkillup : UIPetSelectionListController
{
}
