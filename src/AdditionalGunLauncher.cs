/*
 * Holds up to three extra gun slots; each slot instantiates its prefab's IWeaponXController,
 * parents it and places it at a fixed local offset.
 */
using UnityEngine;

[System.Serializable]
public class AdditionalGunLauncher
{
	public AdditionalGunDetail weaponX00;
	public AdditionalGunDetail weaponX01;
	public AdditionalGunDetail weaponX02;
}

[System.Serializable]
public class AdditionalGunDetail
{
	[System.NonSerialized]
	public IWeaponXController controller;
	public GameObject prefab;
	public Vector3 localPos;

	public bool isActive { get; set;}

	/// <summary>
	/// Does nothing once the slot is active, so repeated calls spawn the gun only once.
	/// </summary>
	public void Create (Transform _parent) {
		if (isActive)
			return;
		
		controller = Object.Instantiate (prefab).GetComponent <IWeaponXController> ();
		controller.transform.SetParent (_parent);
		controller.transform.localPosition = localPos;
		
		isActive = true;
	}
}
