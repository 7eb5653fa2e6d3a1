using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Notice badge controller.
/// </summary>
public class NoticeBadgeController : MonoBehaviour
{
	#region Properties

	public Image imgBackground;
	public Sprite sprRedNotice;
	public Sprite sprGreenNotice;
	#endregion

	#region Public Methods

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetData(NoticeBadgeType type)
	{
		// Any type other than Red gets the green sprite.
		if (type == NoticeBadgeType.Red)
		{
			imgBackground.sprite = sprRedNotice;
		}
		else
		{
			imgBackground.sprite = sprGreenNotice;
		}
	}
	#endregion
}
