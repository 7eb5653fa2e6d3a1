/*
 * Reward popup that shows an item, pet or equipment with its icon, name, description, quantity and
 * stars. The ShowWith* methods turn their source data into a Type, star count and description, and
 * return ShowWithData's routine. That routine fills the view through SetData, registers the
 * back-key handler, and runs until the panel's GameObject is inactive. While the show animation
 * runs, OK skips it to the end; once isAnimating is cleared, OK calls onClose, destroys the popup
 * and removes the back-key callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RewardDetailPanelController : IPopupController
{
    /// <summary>
    /// The Type picks the border sprite and the icon layout in SetData.
    /// </summary>
    public enum Type
    {
        Normal,
        Soulstone,
        PetFire,
        PetWater,
        PetWood,
        Letter
    }

    public Animator anim;
    public Image imgBG;
    public Image imgItemIcon;
    public Image imgItemLargeIcon;
	public GameObject letterContainer;
	public Image imgLetter;
    public Text txtReward;
    public Text txtDescription;
    public Text txtRewardQuantity;
    public GameObject[] stars;

    public Image imgBorder;
    public Sprite normalBorder;
    public Sprite petFireBorder;
    public Sprite petWaterBorder;
    public Sprite petWoodBorder;

    public string soulStoneDesc;
    public string petDesc;
    public string equipmentDesc;

    /// <summary>
    /// True from show until OnShowAnimationFinished; it decides whether OK skips the animation or
    /// closes the popup.
    /// </summary>
    bool isAnimating;

    IEnumerator ShowWithData(Sprite icon, string name, string description, int quantity, int numberOfStar = 0, Type type = Type.Normal, System.Action _onClose = null)
    {
	    SetData(icon, name, description, quantity, numberOfStar, type);
	    onClose = _onClose;

        PressBackKeyController.instance.RegisterNewCallback(OnButtonOKClicked);
        anim.speed = 1f;
        gameObject.SetActive(true);
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.showRewardPanel);
        isAnimating = true;

	    // Keeps the routine alive until the panel is deactivated, so a caller yielding on it
	    // resumes only after the popup closes.
	    while (gameObject.activeSelf)
	    {
		    yield return null;
	    }
    }

    public IEnumerator ShowWithPetData(PetDetail pet, System.Action _onClose = null)
    {
        Type _type = Type.Normal;
        if (pet.element == ICharacterController.Element.fire)
        {
            _type = Type.PetFire;
        } else if (pet.element == ICharacterController.Element.water)
        {
            _type = Type.PetWater;
        } else if (pet.element == ICharacterController.Element.wood)
        {
            _type = Type.PetWood;
        }

        // This method is not an iterator itself: the type and pet data are read now, but
        // ShowWithData's body runs only when the returned routine is iterated. Stars equal the
        // evolution level, and quantity is 0, so no count shows. Elements other than the three
        // listed keep the Normal type.
        return ShowWithData(pet.GetCurrentModelInfo().icon, pet.myInfo.petName, I2.Loc.LocalizationManager.GetTermTranslation(petDesc), 0, pet.levelEvolution, _type, _onClose);
    }

    public IEnumerator ShowWithEquipmentData(EquipmentItemData equipment, System.Action _onClose = null)
    {
        // Stars are the rarity's enum value plus one, so the first rarity shows one star.
        return ShowWithData(equipment.myInfo.icon, equipment.myInfo.myName, I2.Loc.LocalizationManager.GetTermTranslation(equipmentDesc), 0, (int)equipment.rarity + 1, Type.Normal, _onClose);
    }

    public IEnumerator ShowWithStackableItemData(StackableItemData item, System.Action _onClose = null)
    {
        Type _type = Type.Normal;
        string _myDesc = string.Empty;
        // Only soulstones get a description; letters and other items show an empty one.
        if (item.myInfo.ItemType == ItemType.Soulstone)
        {
            _type = Type.Soulstone;
            _myDesc = I2.Loc.LocalizationManager.GetTermTranslation(soulStoneDesc);
        }
        else if (item.myInfo.ItemType == ItemType.Letter)
        {
	        _type = Type.Letter;
        }

        return ShowWithData(item.myInfo.icon, item.myInfo.myName, _myDesc, item.quantity, 0, _type, _onClose);
    }

    public void OnShowAnimationFinished()
    {
        SetFalseIsAnimating();
    }

    void SetFalseIsAnimating()
    {
        isAnimating = false;
    }

    void SetData(Sprite icon, string name, string description, int quantity, int numberOfStar = 0, Type type = Type.Normal)
    {
        // The first numberOfStar stars are shown and the rest hidden; a count above the array
        // length shows them all.
        for (int i = 0; i < stars.Length; i++)
        {
            if (i < numberOfStar)
            {
                stars[i].SetActive(true);
            } else
            {
                stars[i].SetActive(false);
            }
        }

        if (type == Type.PetWood)
        {
            imgBorder.sprite = petWoodBorder;
        }
        else if (type == Type.PetFire)
        {
            imgBorder.sprite = petFireBorder;
        }
        else if (type == Type.PetWater)
        {
            imgBorder.sprite = petWaterBorder;
        } else
        {
            imgBorder.sprite = normalBorder;
        }

        // Normal uses the small icon, Letter the letter container, and soulstones and pets the
        // large icon.
        if (type == Type.Normal)
        {
            imgItemIcon.gameObject.SetActive(true);
            imgItemLargeIcon.gameObject.SetActive(false);
            letterContainer.gameObject.SetActive(false);
        } else if (type == Type.Letter)
        {
			imgItemIcon.gameObject.SetActive(false);
			imgItemLargeIcon.gameObject.SetActive(false);
	        letterContainer.gameObject.SetActive(true);

		} else
        {
            imgItemLargeIcon.gameObject.SetActive(true);
            imgItemIcon.gameObject.SetActive(false);
            letterContainer.gameObject.SetActive(false);
        }

        if (type == Type.Soulstone)
        {
            imgBG.enabled = false;
            imgBorder.enabled = false;
        } else
        {
            imgBG.enabled = true;
            imgBorder.enabled = true;
        }

        // The same sprite goes to all three images, and only the one whose object is active is
        // seen.
        imgItemIcon.sprite = icon;
        imgItemLargeIcon.sprite = icon;
        imgLetter.sprite = icon;

        // A count shows only for quantities of 1 or more, and never for letters.
        if (quantity < 1 || type == Type.Letter)
        {
            txtRewardQuantity.text = string.Empty;
        } else
        {
            txtRewardQuantity.text = quantity.ToString();
        }

        txtReward.text = name;
        txtDescription.text = description;
    }

    public void OnButtonOKClicked()
    {
        if (isAnimating)
        {
            // Advancing the animator by the current state's length in seconds moves the show
            // animation to its end.
            anim.Update(anim.GetCurrentAnimatorStateInfo(0).length);
        }
        else
        {
            // onClose runs before the popup is destroyed and the back-key callback is removed.
            if (onClose != null)
                onClose();
            SelfDestruction();
            PressBackKeyController.instance.RemoveCurrentCallback();
        }
    }
}
