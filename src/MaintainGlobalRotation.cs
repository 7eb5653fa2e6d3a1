using UnityEngine;

public class MaintainGlobalRotation : MonoBehaviour
{
	public float x;
	public float y;
	public float z;
	
	// Update is called once per frame
	void Update () {
		// This overrides any rotation inherited from the parent every frame, pinning the world
		// rotation to these Euler angles.
		transform.rotation = Quaternion.Euler(x, y, z);
	}
}
