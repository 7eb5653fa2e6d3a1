/*
 * A component with empty Start and Update methods and no state.
 */
using UnityEngine;

public class InterchangeEventMountSelectionController : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
