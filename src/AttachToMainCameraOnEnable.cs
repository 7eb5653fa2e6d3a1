/*
 * Gives the canvas the main camera when it has no world camera, on start and on every enable.
 */
using UnityEngine;

public class AttachToMainCameraOnEnable : MonoBehaviour {
	public Canvas canvas;

	void Start() {
		
		if (canvas.worldCamera == null) {
			canvas.worldCamera = Camera.main;
		}
	}

	void OnEnable() {
		if (canvas.worldCamera == null) {
			canvas.worldCamera = Camera.main;
		}
	}
}
