/*
 * Adds nothing to the base selection list and exists as its own component type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPetSelectionListControllerEvolution : UIPetSelectionListController
{

}
