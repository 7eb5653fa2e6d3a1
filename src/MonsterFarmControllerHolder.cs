/*
 * Represents one farm slot. A click calls the mount callback if one is set and otherwise the pet
 * callback, so a holder with both set fires only the mount callback.
 */
using UnityEngine;
using System;

public class MonsterFarmControllerHolder : MonoBehaviour
{
	public RectTransform panelHolder;
	public RectTransform panelStone;

	[NonSerialized]
	public MountDetail mountDetail;
	[NonSerialized]
	public PetDetail petDetail;
	public Callbacks callbacks;

	public void OnClick()
	{
		if(callbacks.onClickMount != null)
		{
			callbacks.onClickMount();
		}else if(callbacks.onClickPet != null)
		{
			callbacks.onClickPet();
		}
	}

	[Serializable]
	public class Callbacks
	{
		public Action onClickMount;
		public Action onClickPet;
	}
}
