/*
 * Fills a leaderboard player's profile panel from one entry and plays a show tween. The entry
 * supplies name, level, score, VIP badge, model sprite and evolution stars, equipment and pet
 * slots, and an avatar loaded from a URL. Back, from the button or the back key, plays the hide
 * tween, calls onBack and deactivates the panel.
 */
using UnityEngine;
using UnityEngine.UI;

// Show the profile of the player with the rank
public class ViewPlayerInfoController : MonoBehaviour
{
	public System.Action onBack;

	public VipUiInfo vipUiInfo;
	public RawImage imgAvatar;
	public Texture2D defaultAvatar;
	public Image imgVipLevel;
	public Text txtName;
	public Text txtLevel;
	public Text txtScore;

	public Image imgQuadevia;
	public GameObject[] starsQuadevia;
	public Text txtLevelQuadevia;

	public ViewPlayerInfoEquipmentController weaponCtrl;
	public ViewPlayerInfoEquipmentController hatCtrl;
	public ViewPlayerInfoEquipmentController jewelCtrl;

	public ViewPlayerInfoPetController leftPetCtrl;
	public ViewPlayerInfoPetController rightPetCtrl;

	/// <summary>
	/// Avatar URL of the previously shown player; it is passed to DeleteImageOnFinishedAction on
	/// the next Show.
	/// </summary>
	string lastAvatarUrl;

	#region Show/Hide Anim
	[Header("Show/Hide Anim")]
	public RectTransform panelContents;
	public Image imageBackground;
	public Button buttonBack;
	#endregion

	#region Life cycle
	public void Show(MonsterTrainer.WSLeaderBoardItem item)
	{
		if (GoogleAnalyticsV4.instance != null)
		{
			GoogleAnalyticsV4.instance.LogScreen("ViewPlayerInfo");
		}

		// Registered on each Show and removed in OnButtonBackClicked, so each show pairs with one
		// removal.
		PressBackKeyController.instance.RegisterNewCallback(OnButtonBackClicked);

		gameObject.SetActive(true);

		// Stats
		txtName.text = item.name;
		txtLevel.text = item.level.ToString();
		txtScore.text = item.score.ToString();
		// vipLevel is used directly as an index into vipLevelSprites.
		imgVipLevel.sprite = vipUiInfo.vipLevelSprites[item.vipLevel];

		// Quadevia model & level
		if (item.quadeviaType > -1)
		{
			imgQuadevia.enabled = true;
			// The evolution level is 1-based: level 1 uses models[0].
			imgQuadevia.sprite = GameInformation.instance
				.GetMountInfo((IMountInfo.MountType)item.quadeviaType)
				.models[item.quadeviaLevelEvolution - 1].modelSprite;
		}
		else
		{
			imgQuadevia.enabled = false;
		}

		// Lights the first quadeviaLevelEvolution stars; level 2 lights stars 0 and 1.
		for (int i = 0; i < starsQuadevia.Length; i++)
		{
			if (i < item.quadeviaLevelEvolution)
			{
				starsQuadevia[i].SetActive(true);
			}
			else
			{
				starsQuadevia[i].SetActive(false);
			}
		}

		// A level of -1 hides the level label.
		if (item.quadeviaLevel > -1)
		{
			txtLevelQuadevia.enabled = true;
			txtLevelQuadevia.text = I2.Loc.LocalizationManager.GetTermTranslation("Leaderboard/Leaderboard_Level2") + " " + item.quadeviaLevel;
		}
		else
		{
			txtLevelQuadevia.enabled = false;
		}

		weaponCtrl.SetData(item.weaponType, item.weaponRarity);
		hatCtrl.SetData(item.hatType, item.hatRarity);
		jewelCtrl.SetData(item.jewelType, item.jewelRarity);
		leftPetCtrl.SetData(item.leftPetType, item.leftPetLevelEvolution, item.leftPetLevel);
		rightPetCtrl.SetData(item.rightPetType, item.rightPetLevelEvolution, item.rightPetLevel);

		// Cleared so that the previous player's avatar is not shown while the new one loads.
		imgAvatar.texture = null;
		if (!string.IsNullOrEmpty(lastAvatarUrl))
		{
			WebserviceHelper.Instance.DeleteImageOnFinishedAction(lastAvatarUrl, this);
		}

		if (!string.IsNullOrEmpty(item.avatar))
		{
			// A null texture from the load falls back to the default avatar.
			WebserviceHelper.Instance.GetImage(item.avatar, this, delegate (Texture2D obj) {
				if (obj)
				{
					imgAvatar.texture = obj;
				}
				else
				{
					imgAvatar.texture = defaultAvatar;
				}
			});
		}
		else
		{
			imgAvatar.texture = defaultAvatar;
		}

		lastAvatarUrl = item.avatar;

		StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack, null, false));
	}
	#endregion

	#region Events
	// on back button clicked
	public void OnButtonBackClicked()
	{
		// The back-key callback is removed before the hide starts, so a second back press does not
		// reach this panel.
		PressBackKeyController.instance.RemoveCurrentCallback();
		StartCoroutine(
			CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, delegate () {
				if (onBack != null)
				{
					onBack();
				}
				// Deactivation waits for the hide tween to finish and comes after onBack.
				gameObject.SetActive(false);
			}, false)
		);
	}
	#endregion
}
