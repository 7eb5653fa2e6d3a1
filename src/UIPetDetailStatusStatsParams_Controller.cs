/*
 * Writes a power-up value and the pet's main stat at its current level into two parameter widgets.
 * CommandShow puts a pet into data and refreshes immediately, finishing without waiting a frame.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIPetDetailStatusStatsParams_Controller : MonoBehaviour
{
	public UIParameterController powerUpController;
	public UIParameterController mainStatController;
	public Data data;

	public void Refesh()
	{
		var petDetail = data.petDetail;
		var myInfo = petDetail.myInfo;
		var levelDetail = myInfo.MainStat (petDetail.level);
		powerUpController.textValue.text = string.Format ("{0:D}", GameSetting.TODO);
		mainStatController.textLabel.text = string.Format ("{0} : ", levelDetail.myName);
		// The D format specifier accepts only integral values, so the stat value must be an
		// integer type.
		mainStatController.textValue.text = string.Format ("{0:D}", levelDetail.value);
	}

	[Serializable]
	public class CommandShow
	{
		public PetDetail petDetail;

		public IEnumerator GetRoutine (UIPetDetailStatusStatsParams_Controller target)
		{
			target.data.petDetail = petDetail;
			target.Refesh ();
			yield break;
		}
	}

	[Serializable]
	public class Data
	{
		public PetDetail petDetail;
	}
}
