/*
 * Holds an endless-mode reward snapshot from the server; GetReward zeroes the points, counts one
 * chest opening toward missions, grants each reward to inventory or pets and passes the list to
 * the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using MonsterTrainer;

[System.Serializable]
public class EndlessModeRewardData
{
	public int limitPoint;
	public int currentPoint;
	public int lastPoint;
	public bool canGetMoreReward;
	public bool canGetCurrentReward;
	public int rewardAvailableTimeLeft;
	public List<MonsterTrainer.WSRewardData> rewards;

	public EndlessModeRewardData()
	{
		lastPoint = currentPoint = 0;
	}

	public EndlessModeRewardData(WSEndlessModeRewardData _WSEndlessModeRewardData)
	{
		limitPoint = _WSEndlessModeRewardData.limitPoint;
		// The server's start point becomes lastPoint and its end point currentPoint.
		lastPoint = _WSEndlessModeRewardData.startPoint;
		currentPoint = _WSEndlessModeRewardData.endPoint;
		canGetMoreReward = _WSEndlessModeRewardData.canGetMoreReward;
		canGetCurrentReward = _WSEndlessModeRewardData.canGetCurrentReward;
		rewardAvailableTimeLeft = _WSEndlessModeRewardData.rewardAvailableTimeLeft;
		// The same list reference is kept, so later changes to it show up in both objects.
		rewards = _WSEndlessModeRewardData.rewards;
	}

	InventoryData inventoryData
	{
		get
		{
			return DataManager.Instance.inventoryData;
		}
	}

	/// <summary>
	/// Each reward is granted by its first non-null field, checked as equipment, then item, then
	/// pet, so a reward carrying several grants only the first. No save is written here.
	/// </summary>
	public void GetReward(Action<List<MonsterTrainer.WSRewardData>> _onFinished = null)
	{
		{
			lastPoint = currentPoint = 0;

			// The mission counter advances even when rewards is null.
			DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.OpenGameChest, 1);
			if (rewards != null)
			{
				for (int i = 0; i < rewards.Count; i++)
				{
					MonsterTrainer.WSRewardData reward = rewards[i];
					if (reward.equipment != null)
					{
						EquipmentItemData equipment = reward.equipment;
						DataManager.Instance.inventoryData.AddEquipment(equipment);
					}
					else if (reward.item != null)
					{
						StackableItemData item = reward.item;
						DataManager.Instance.inventoryData.AddStackableItem(item.infoId, item.quantity);
					}
					else if (reward.pet != null)
					{
						PetDetail petData = new PetDetail(reward.pet, true);
						DataManager.Instance.petData.AddNewPet(petData);
					}
					else
					{
						Debug.Log("WHAT THE FUCK IS THIS REWARD?");
					}
				}
			}
			if (_onFinished != null)
			{
				_onFinished(rewards);
			}
		}
	}
}
