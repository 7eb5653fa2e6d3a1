/*
 * Keeps the first instance and its prefab list alive across scene loads and destroys later
 * duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetPreloader : MonoBehaviour {
	public List<GameObject> prefabs;
	static AssetPreloader instance;

	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} 
		else {
			Destroy (gameObject);
		}
	}
}
