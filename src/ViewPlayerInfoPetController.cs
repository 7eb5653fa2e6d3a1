/*
 * Shows one pet slot: evolution stars, model sprite and a localized level label when a pet type is
 * given, otherwise the icon and label are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewPlayerInfoPetController : MonoBehaviour
{
	public Image imageIcon;
	public GameObject[] stars;
	public Text txtLevel;

	public void SetData(int petType, int levelEvolution, int level)
	{
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(false);
		}
		if(petType > 0)
		{
			imageIcon.gameObject.SetActive(true);
			txtLevel.gameObject.SetActive(true);

			for (int i = 0; i < stars.Length; i++)
			{
				// Lights levelEvolution stars; 3 lights stars 0 to 2.
				if (i < levelEvolution)
				{
					stars[i].SetActive(true);
				}
			}
			// levelEvolution is 1-based here and must be at least 1 for the models index.
			imageIcon.sprite = GameInformation.instance.GetPetInfo((IPetInfo.PetType)petType).models[levelEvolution - 1].modelSprite;
			txtLevel.text = I2.Loc.LocalizationManager.GetTermTranslation("Leaderboard/Leaderboard_Level2") + " " + level;
		}
		else
		{
			imageIcon.gameObject.SetActive(false);
			txtLevel.gameObject.SetActive(false);
		}
	}
}
