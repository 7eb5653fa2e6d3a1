/*
 * Shows one mount in a list cell. SetData stores the MountDetail and shows its current model icon
 * and an element border, or hides both images when given null. OnClick passes the cell to onClick
 * only while data and a listener are both set.
 */
using UnityEngine;
using UnityEngine.UI;

public class IdleQuadeviaCell : MonoBehaviour
{
	public System.Action<IdleQuadeviaCell> onClick;
	public Image imgIcon;
	public Image imgBorder;
	public MountDetail data;
	public Sprite sprWood;
	public Sprite sprFire;
	public Sprite sprWater;

	public void SetData(MountDetail data)
	{
		this.data = data;
		if (data != null)
		{
			imgIcon.gameObject.SetActive(true);
			imgBorder.gameObject.SetActive(true);

			imgIcon.sprite = data.GetCurrentModelInfo().icon;
			// Any element other than wood or fire gets the water border.
			imgBorder.sprite = data.element == ICharacterController.Element.wood ? sprWood : data.element == ICharacterController.Element.fire ? sprFire : sprWater;
		}
		else
		{
			imgIcon.gameObject.SetActive(false);
			imgBorder.gameObject.SetActive(false);
		}
	}

	public void OnClick()
	{
		if (data != null && onClick != null)
		{
			onClick(this);
		}
	}
}
