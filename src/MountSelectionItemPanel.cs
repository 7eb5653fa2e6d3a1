/*
 * A component with empty Start and Update methods and no fields.
 */
using UnityEngine;

public class MountSelectionItemPanel : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
