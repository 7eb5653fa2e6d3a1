/*
 * Shows the current mount and two pets as monsters that wander inside their holder panels, with a
 * stone shown in any empty slot. Awake creates the three monster instances, hidden, from the
 * current mount and pet details. Start connects the holders' click callbacks to the public
 * actions. Refresh reads the current details again and restarts each shown monster's wander loop.
 */
using UnityEngine;
using System.Collections;
using System;

public class MonsterFarmController : MonoBehaviour
{
	public MonsterFarmControllerMonster prefabMonster;

	public MonsterFarmControllerHolder panelMountHolder;
	public MonsterFarmControllerHolder panelPet1Holder;
	public MonsterFarmControllerHolder panelPet2Holder;

	public Data data;

	public Action callbackOnClickButtonMount;
	public Action callbackOnClickButtonPet;

	[Serializable]
	public class Data
	{
		public MonsterFarmControllerMonster mountController;
		public MonsterFarmControllerMonster petControllerA;
		public MonsterFarmControllerMonster petControllerB;
	}

	#region UNITY_PHASE

	/// <summary>
	/// A monster is created only when none was assigned in the Inspector. The detail read here is
	/// replaced on every Refresh.
	/// </summary>
	public void Awake()
	{
		if (data.mountController == null)
		{
			data.mountController = GetNewMonster(DataManager.Instance.mountData.currentMountDetail,panelMountHolder.panelHolder);
			data.mountController.gameObject.SetActive(false);
			
		}

		if (data.petControllerA == null)
		{
			data.petControllerA = GetNewMonster(DataManager.Instance.petData.currentPetOnLeftDetail,panelPet1Holder.panelHolder);
			data.petControllerA.gameObject.SetActive(false);
		}

		if (data.petControllerB == null)
		{
			data.petControllerB = GetNewMonster(DataManager.Instance.petData.currentPetOnRightDetail,panelPet2Holder.panelHolder);
			data.petControllerB.gameObject.SetActive(false);
		}
	}

	public void Start()
	{
		panelMountHolder.callbacks.onClickMount += OnClickButtonMount;
		panelPet1Holder.callbacks.onClickPet += OnClickButtonPet;
		panelPet2Holder.callbacks.onClickPet += OnClickButtonPet;
	}

	#endregion

	/// <summary>
	/// Each slot shows its stone when empty and its monster when filled. Before restarting, the
	/// monster's coroutines are stopped so repeated Refresh calls never stack wander loops. The
	/// loop runs on the monster itself, so hiding it also stops the loop.
	/// </summary>
	public void Refresh()
	{
		MountDetail mountDetail = DataManager.Instance.mountData.currentMountDetail;
		PetDetail petDetailLeft = DataManager.Instance.petData.currentPetOnLeftDetail;
		PetDetail petDetailRight = DataManager.Instance.petData.currentPetOnRightDetail;

		// The holders keep the current details, and MonsterFarmControllerHolder uses them for its
		// click routing.
		panelMountHolder.mountDetail = mountDetail;
		panelPet1Holder.petDetail =petDetailLeft;
		panelPet2Holder.petDetail = petDetailRight;

		panelMountHolder.panelStone.gameObject.SetActive(mountDetail == null);
		data.mountController.gameObject.SetActive(mountDetail != null);
		if(mountDetail != null)
		{
			data.mountController.StopAllCoroutines();
			data.mountController.gameObject.SetActive(true);
			data.mountController.StartShow(mountDetail);
			data.mountController.StartCoroutine(GetRoutineMoveAround(data.mountController));
		}

		panelPet1Holder.panelStone.gameObject.SetActive(petDetailLeft == null);
		data.petControllerA.gameObject.SetActive(petDetailLeft != null);
		if(petDetailLeft != null)
		{
			data.petControllerA.StopAllCoroutines();
			data.petControllerA.StartShow(petDetailLeft);
			data.petControllerA.StartCoroutine(GetRoutineMoveAround(data.petControllerA));
		}

		panelPet2Holder.panelStone.gameObject.SetActive(petDetailRight == null);
		data.petControllerB.gameObject.SetActive(petDetailRight != null);
		if(petDetailRight != null)
		{
			data.petControllerB.StopAllCoroutines();
			data.petControllerB.StartShow(petDetailRight);
			data.petControllerB.StartCoroutine(GetRoutineMoveAround(data.petControllerB));
		}
	}

	#region EVENT_LISTENERS

	public void OnClickButtonMount()
	{
		if(callbackOnClickButtonMount != null)
		{
			callbackOnClickButtonMount();
		}
	}

	public void OnClickButtonPet()
	{
		if(callbackOnClickButtonPet != null)
		{
			callbackOnClickButtonPet();
		}
	}

	#endregion

	/// <summary>
	/// This loop never ends. It moves the monster for 1 to 2 s, rests for 0.1 to 1 s and repeats,
	/// until the monster's coroutines are stopped or it is deactivated.
	/// </summary>
	public IEnumerator GetRoutineMoveAround(MonsterFarmControllerMonster monster)
	{
		while(true)
		{
			MonsterFarmControllerMonster.CommandMove moveMonster = new MonsterFarmControllerMonster.CommandMove();
			moveMonster.duration = UnityEngine.Random.Range(1.0f,2.0f);
			// Yielding the nested coroutine waits until the move has finished before the rest
			// starts.
			yield return monster.StartCoroutine(moveMonster.GetRoutine(monster));

			float breakTime = UnityEngine.Random.Range(0.1f,1.0f);
			yield return new WaitForSeconds(breakTime);
		}
	}

	/// <summary>
	/// Parents the new monster to the holder without keeping its world position, so the prefab's
	/// local layout stays. The holder also becomes the area the monster moves in, and the unused
	/// detail field is cleared.
	/// </summary>
	public MonsterFarmControllerMonster GetNewMonster(PetDetail monsterDetail,RectTransform parent)
	{
		MonsterFarmControllerMonster result = Instantiate(prefabMonster) as MonsterFarmControllerMonster;
		result.transform.SetParent(parent,false);
		result.rectHolder = parent;
		result.mountDetail = null;
		result.petDetail = monsterDetail;
		return result;
	}

	public MonsterFarmControllerMonster GetNewMonster(MountDetail monsterDetail,RectTransform parent)
	{
		MonsterFarmControllerMonster result = Instantiate(prefabMonster) as MonsterFarmControllerMonster;
		result.transform.SetParent(parent,false);
		result.rectHolder = parent;
		result.petDetail = null;
		result.mountDetail = monsterDetail;
		return result;
	}
}
