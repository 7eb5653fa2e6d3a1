/*
 * Shows one leaderboard entry in a list row and handles that row's buttons. SetData(rowType, item)
 * picks the normal or add-more-friend layout and sets up the send-energy button for friend rows.
 * It then calls SetData(item) for rank, name, score, avatar, own-row highlight, rank-change arrows
 * and top-three badges. Many references are null-checked, so prefabs without those parts still
 * work. The invite and send-energy handlers each open a Facebook dialog first and call the
 * webservice only when it was not cancelled and reported no error.
 */
using System;
using I2.Loc;
using MonsterTrainer;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardRowController : MonoBehaviour
{
	public Action<WSLeaderBoardItem> onClick;
	public Action onSendEnergySuccess;

	public enum RowType
	{
		League,
		Friend,
		AddMoreFriend
	}

	public GameObject normalRow;
	public GameObject addMoreFriendRow;
	public Image background;
	public GameObject myBackground;
	public Text txtRank;
	public Text txtName;
	public Text txtPoint;
	public RawImage imgAvatar;
	public Texture2D defaultAvatar;
	public GameObject top1;
	public GameObject top2;
	public GameObject top3;
	public Text txtRanchanged;
	public Image imgRankUp;
	public Image imgRankDown;
	public Button btnSendEnergy;
	public GameObject rightArrow;

	/// <summary>
	/// Kept so a row rebound to a new entry can hand its previous avatar URL to
	/// DeleteImageOnFinishedAction.
	/// </summary>
	private string lastAvatarUrl;
	private WSLeaderBoardItem item;

	public void SetData(RowType rowType, WSLeaderBoardItem item)
	{
		if (rowType == RowType.AddMoreFriend)
		{
			if (normalRow != null)
			{
				normalRow.SetActive(false);
			}
			if (addMoreFriendRow != null)
			{
				addMoreFriendRow.SetActive(true);
			}
		} else
		{
			if (normalRow != null)
			{
				normalRow.SetActive(true);
			}
			if (addMoreFriendRow != null)
			{
				addMoreFriendRow.SetActive(false);
			}
			// Only friend rows for other players get the button. It stays visible but disabled,
			// with the arrow hidden, when the friend cannot receive stamina.
			if (rowType == RowType.Friend && !item.isMe())
			{
				btnSendEnergy.gameObject.SetActive(true);
				if (!item.canReceiveStamina)
				{
					btnSendEnergy.interactable = false;
					rightArrow.SetActive(false);
				} else
				{
					btnSendEnergy.interactable = true;
					rightArrow.SetActive(true);
				}
			} else
			{
				if (btnSendEnergy != null)
					btnSendEnergy.gameObject.SetActive(false);
			}
		
			// AddMoreFriend rows skip this, so the hidden normal row keeps whatever it showed
			// before.
			SetData(item);
		}
	}

	public void SetData(WSLeaderBoardItem item)
	{
		this.item = item;
		if (txtRank != null)
		{
			txtRank.text = item.rank.ToString();
		}
		txtName.text = item.name;
		// The score goes through ToString and double.Parse to match the double the locale
		// formatter takes.
		txtPoint.text = Constant.convertMoneyToLocalLocale(double.Parse(item.score.ToString()));
		// Cleared first so a recycled row does not show the previous entry's avatar while the new
		// one loads.
		imgAvatar.texture = null;
		if (!string.IsNullOrEmpty(lastAvatarUrl))
			WebserviceHelper.Instance.DeleteImageOnFinishedAction(lastAvatarUrl, this);
		if (!string.IsNullOrEmpty(item.avatar))
		{
			WebserviceHelper.Instance.GetImage(item.avatar, this, delegate (Texture2D obj)
			{
				// The image arrives later, possibly after the row is destroyed, so imgAvatar is
				// checked again; a missing texture falls back to the default avatar.
				if (imgAvatar != null)
				{
					if (obj)
					{
						imgAvatar.texture = obj;
					} else
					{
						imgAvatar.texture = defaultAvatar;
					}
				}
			});
		} else
		{
			imgAvatar.texture = defaultAvatar;
		}
		lastAvatarUrl = item.avatar;
		if (item.isMe())
		{
			if (myBackground != null)
			{
				myBackground.SetActive(true);
			}
		} else
		{
			if (myBackground != null)
			{
				myBackground.SetActive(false);
			}
		}
		if (txtRanchanged != null)
		{
			txtRanchanged.gameObject.SetActive(false);
			imgRankUp.gameObject.SetActive(false);
			imgRankDown.gameObject.SetActive(false);
			// A negative change means a smaller rank number, so the player moved up: -2 shows "2"
			// with the up arrow. Zero would show the number with no arrow.
			if (item.isRankChanged)
			{
				txtRanchanged.gameObject.SetActive(true);
				txtRanchanged.text = Mathf.Abs(item.rankChangedValue).ToString();
				if (item.rankChangedValue < 0)
				{
					imgRankUp.gameObject.SetActive(true);
				} else if (item.rankChangedValue > 0)
				{
					imgRankDown.gameObject.SetActive(true);
				}
			}
		}
		// Exactly one badge is shown for ranks 1 to 3, and none for any other rank.
		if (top1 != null)
		{
			if (item.rank == 1)
			{
				top1.gameObject.SetActive(true);
				top2.gameObject.SetActive(false);
				top3.gameObject.SetActive(false);
			} else if (item.rank == 2)
			{
				top2.gameObject.SetActive(true);
				top1.gameObject.SetActive(false);
				top3.gameObject.SetActive(false);
			} else if (item.rank == 3)
			{
				top3.gameObject.SetActive(true);
				top1.gameObject.SetActive(false);
				top2.gameObject.SetActive(false);
			} else
			{
				top1.gameObject.SetActive(false);
				top2.gameObject.SetActive(false);
				top3.gameObject.SetActive(false);
			}
		}
	}

	public void OnAddMoreFriendClick()
	{
		// A cancelled or failed dialog does nothing. A successful invite is reported to the
		// server, and on success one InviteFriend step is added to the missions.
		FacebookAPI.InvitePlayer(new Uri(Constant.kApplinkUrl), new Uri("https://scontent-hkg3-1.xx.fbcdn.net/t39.2081-0/p128x128/14175272_1174471652611781_1346358828_n.png"), delegate (FBAPIInviteResult obj)
		{
			if (!obj.Cancelled)
			{
				if (string.IsNullOrEmpty(obj.Error))
				{
					LoadingCanvas.Instance.Show();
					WebserviceHelper.Instance.InviteFriend(delegate (bool success, WSError error, WSBaseDataResponse response)
					{
						LoadingCanvas.Instance.Hide();
						if (success)
						{
							DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.InviteFriend, 1);
						} else if (error != null)
						{
							PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk, null);
						}
					});
				}
			}
		});
	}

	public void OnSendEnergyClick()
	{
		// After the dialog succeeds, the server call sends stamina to this friend. A dialog error
		// shows an error popup, and a cancel does nothing.
		FacebookAPI.SendObject(LocalizationManager.GetTermTranslation("UI/MailPerson"), new System.Collections.Generic.List<string>() { item.fbId }, "YOUR_FB_ENERGY_OBJECT_ID", delegate(FBAPIAppRequestResult obj)
		{
			if (!obj.Cancelled)
			{
				if (string.IsNullOrEmpty(obj.Error))
				{
					LoadingCanvas.Instance.Show();
					WebserviceHelper.Instance.SendStamina(item.fbId, delegate (bool success, WSError error, WSSendEnergyResponse response)
					{
						LoadingCanvas.Instance.Hide();
						if (success)
						{
							// The item is marked too, so if the row is bound again the button
							// stays disabled.
							item.canReceiveStamina = false;
							btnSendEnergy.interactable = false;
							rightArrow.SetActive(false);
							DataManager.Instance.playerData.socialPoint = response.socialPoint;
							DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.SendEnergy, 1);
							if (onSendEnergySuccess != null)
							{
								onSendEnergySuccess();
							}
						} else if (error != null)
						{
							PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk, null);
						}
					});
				} else
				{
					PopupManager.Instance.CreatePopupMessage(Constant.kError, obj.Error, Constant.kOk, null);
				}
			}
		});
	}

	public void OnClick()
	{
		if (onClick != null)
		{
			onClick(item);
		}
	}

}
