using UnityEngine;

/// <summary>
/// Its transform is the parent of the selection slots, and Start and Update are empty.
/// </summary>
public class MountSelectionListPanel : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
