/*
 * Collects the pet types from GameInformation whose info allows a Pettodex entry, once at scene
 * start, and exposes them through a static instance that is cleared on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pettodex_Manager : MonoBehaviour
{
	public Pettodex_Controller controller;
	public static Pettodex_Manager instance;

	public List<IPetInfo.PetType> listPetCanShow { get; set; }

	public void Awake()
	{
		// A second copy returns early and leaves the first instance and its list untouched.
		if (instance != null)
			return;
		instance = this;

		listPetCanShow = new List<IPetInfo.PetType> ();

		if (GameInformation.instance.petInfos != null) 
		{
			for (int i = 0; i < GameInformation.instance.petInfos.Count; i++) 
			{
				IPetInfo petInfo = GameInformation.instance.petInfos [i];
				if (petInfo != null && petInfo.canAddToPettodex) 
				{
					listPetCanShow.Add (petInfo.petType);
				}
			}
		}
	}

	void OnDestroy()
	{
		instance = null;
	}
}
