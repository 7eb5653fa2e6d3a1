/*
 * Keeps the mail list in memory and claims mail rewards through the webservice. LoadFromServer
 * replaces the list from a server response. ClaimMail checks that the mail is in the list and that
 * there is room for an equipment or pet reward, then calls MailDetail.Claim. Claim applies the
 * returned reward and balances, and ClaimMail removes the mail from the list only on success.
 */
using UnityEngine;

using System.Collections.Generic;
using System;
using MonsterTrainer;

[System.Serializable]
public class MailBoxData
{
	/// <summary>
	/// Not serialized, so the list exists only after construction or after Init from a server
	/// response.
	/// </summary>
	[NonSerialized]public List<MailDetail> listMails;

	public MailBoxData ()
	{
		listMails = new List<MailDetail>();
	}

	public MailBoxData (WSMailBoxResponse _WSMailBoxResponse)
	{
		Init(_WSMailBoxResponse);
	}

	/// <summary>
	/// Rebuilds the list from scratch, so any earlier mails are dropped rather than merged.
	/// </summary>
	public void Init (WSMailBoxResponse _WSMailBoxResponse)
	{
		listMails = new List<MailDetail>();
		for (int i = 0; i < _WSMailBoxResponse.mails.Count; i++) {
			MailDetail tmpDetail = new MailDetail(_WSMailBoxResponse.mails[i]);
			listMails.Add(tmpDetail);
		}
	}


	public void LoadFromServer(Action<GetMailBoxResult> _result)
	{
		LoadingCanvas.Instance.Show();

		WebserviceHelper.Instance.GetMailBox( (_isSuccess, _error, _res) =>
			{
				LoadingCanvas.Instance.Hide();
				GetMailBoxResult tmpResult = new GetMailBoxResult();

				if (_isSuccess)
				{
					Init(_res);

					tmpResult.Init(GetMailBoxResult.Status.Successful);
					if (_result != null)
					{
						_result(tmpResult);
					}
				}
				else
				{
					tmpResult.Init(GetMailBoxResult.Status.ErrorFromServer , _error);
					if (_result != null)
					{
						_result(tmpResult);
					}
				}

			});
	}


	/// <summary>
	/// Each early exit still calls the callback, with Unknown or a full-slot status. MailDetail
	/// defines no Equals, so Contains only matches the same instance that is in the list.
	/// </summary>
	public void ClaimMail (MailDetail _mail , Action<ClaimMailResult> _result)
	{
		ClaimMailResult tmpClaimMailResult = new ClaimMailResult();
		if (listMails == null || listMails.Count == 0)
		{
			if (GameSetting.gameMode == GameSetting.GameMode.test)
			{
				Debug.LogError("List Mail is empty!");
			}

			tmpClaimMailResult.Init(ClaimMailResult.Status.Unknown);
			if (_result != null)
			{
				_result(tmpClaimMailResult);
			}
			return;
		}

		if (!listMails.Contains(_mail))
		{
			if (GameSetting.gameMode == GameSetting.GameMode.test)
			{
				Debug.LogError("Mail does not belong to List!");
			}

			tmpClaimMailResult.Init(ClaimMailResult.Status.Unknown);
			if (_result != null)
			{
				_result(tmpClaimMailResult);
			}
			return;
		}



		//pre-check
		//equipment
		if (_mail.reward.equipment != null)
		{
			if (DataManager.Instance.inventoryData.totalEquipmentSlotsEmpty <= 0)
			{
				tmpClaimMailResult.Init(ClaimMailResult.Status.FullEquipmentSlot);
				if (_result != null)
				{
					_result(tmpClaimMailResult);
				}
				
				return;
			}
		}
		else if (_mail.reward.pet != null)// pet
		{
			if (DataManager.Instance.petData.totalPetSlotsEmpty <= 0)
			{
				tmpClaimMailResult.Init(ClaimMailResult.Status.FullPetSot);
				if (_result != null)
				{
					_result(tmpClaimMailResult);
				}
				
				return;
			}
		}


		_mail.Claim((_claimResult) =>
				{
					if (_claimResult.status == ClaimMailResult.Status.Successful)
					{
						// The mail stays in the list on failure, so it can be claimed again.
						listMails.Remove(_mail);//remove
					}

					if (_result != null)
					{
						_result(_claimResult);
					}

				});

	}

}


public class GetMailBoxResult
{
	public enum Status
	{
		Unknown,
		Successful,
		ErrorFromServer
	}
	
	public Status status;
	public WSError error;

	public GetMailBoxResult()
	{
	}

	public void Init(Status _status, WSError _error = null)
	{
		status = _status;
		error = _error;
	}

}



[System.Serializable]
public class MailDetail
{
	public enum MailType
	{
		Person = 0,
		Event = 1,
		Error = 2,
		Vip = 3,
		SpecialPack = 4,
		LeaderBoard = 5,
		SocialPoint = 6
	}

	public string id;
	public string name;
	public MailType kind;
	public string avatar;
	[NonSerialized]public WSRewardData reward;
	public bool hasSeen;
	public int timeLeft;
	public string friendName;

	

	/// <summary>
	/// Every kind except Person counts as sent by the admin.
	/// </summary>
	public bool mailFromAdmin
	{
		get
		{
			switch (this.kind)
			{
					case MailType.Person:
					return false;

					default:
					return true;
			}
		}
	}
	
	/// <summary>
	/// Copies the server mail's fields; the reward object is shared with the response rather than
	/// cloned.
	/// </summary>
	public MailDetail(WSMail _mail)
	{
		id = _mail.id;
		name = _mail.name;
		kind = _mail.kind;
		avatar = _mail.avatar;
		timeLeft = _mail.timeLeft;
		reward = _mail.reward;
		friendName = _mail.friendName;
		hasSeen = _mail.hasSeen;
	}

	public void Claim(Action<ClaimMailResult> _result)
	{
		LoadingCanvas.Instance.Show();
		WebserviceHelper.Instance.ClaimMailBoxReward(this.id, (_isSuccess, _error, _res) =>
		{
			LoadingCanvas.Instance.Hide();

			ClaimMailResult tmpClaimResult = new ClaimMailResult();

			if (_isSuccess)
			{
				// Only one reward kind is applied, in this order: equipment, then stackable item,
				// then pet.
				if (_res.reward.equipment != null)
				{
					EquipmentItemData tmpItem = _res.reward.equipment;
					DataManager.Instance.inventoryData.AddEquipment(tmpItem);
				}
				else if (_res.reward.item != null)
				{
					StackableItemData tmpItem = _res.reward.item;
					DataManager.Instance.inventoryData.AddStackableItem(tmpItem.infoId , tmpItem.quantity);
				}
				else if (_res.reward.pet != null)
				{
					PetDetail tmpItem = new PetDetail(_res.reward.pet , true);
					DataManager.Instance.petData.AddNewPet(tmpItem);
				}

				// Balances are taken from the server after the reward is applied, replacing the
				// local values.
				DataManager.Instance.playerData.gold = _res.gold;
				DataManager.Instance.playerData.diamond = _res.diamond;


				tmpClaimResult.Init(ClaimMailResult.Status.Successful , _res.reward);

				if (_result != null)
				{
					_result(tmpClaimResult);
				}

			}
			else
			{
				tmpClaimResult.Init(ClaimMailResult.Status.ErrorFromServer, null ,_error);

				if (_result != null)
				{
					_result(tmpClaimResult);
				}
			}

		});
	}
}


/// <summary>
/// reward is filled only on Successful; error is filled only on ErrorFromServer.
/// </summary>
public class ClaimMailResult
{
	public enum Status
	{
		Unknown,
		Successful,
		FullPetSot,
		FullEquipmentSlot,
		ErrorFromServer
	}

	public Status status;
	public WSRewardData reward;
	public WSError error;

	public ClaimMailResult()
	{
	}

	public void Init(Status _status, WSRewardData _reward = null, WSError _error = null)
	{
		status = _status;
		reward = _reward;
		error = _error;
	}

}
