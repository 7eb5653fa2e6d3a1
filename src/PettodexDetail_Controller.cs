/*
 * Fills the detail card for one pet type. It fades the card's canvas group out over 0.2 seconds,
 * writes the name, description, skill and element artwork while the card is invisible, then fades
 * it back in. Data comes from GameInformation, and pets missing from the player's pettodex list
 * get a black avatar.
 */
using System.Collections;
using System.Collections.Generic;
using MonsterTrainer;
using UnityEngine;

public class PettodexDetail_Controller : MonoBehaviour
{
    public PettodexDetail_Panel viewObject;
    public Sprite spriteFire;
    public Sprite spriteLeaf;
    public Sprite spriteWater;
    public IPetInfo.PetType petType;

    public Coroutine StartShowPet(IPetInfo.PetType newPetType)
    {
        gameObject.SetActive(true);
        return StartCoroutine(ShowPet(newPetType));
    }
    public IEnumerator ShowPet(IPetInfo.PetType newPetType)
    {
        petType = newPetType;
        IPetInfo petInfo = GameInformation.instance.GetPetInfo(petType);
        yield return viewObject.TweenCanvasGroupAlpha(viewObject.canvasGroup, 0.0f, 0.2f);
        // With no info for the type, the fields keep the previous pet's content, though both fades
        // still run.
        if(petInfo != null)
        {
            viewObject.imagePetAvatar.sprite = petInfo.models[0].modelSprite;
            viewObject.imagePetAvatar.color = GameInformation.instance.GetPettoDex().IndexOf(petType) < 0 ? Color.black : Color.white;
            viewObject.textPetName.text = petInfo.petName;
            viewObject.textPetDescription.text = petInfo.description;
            viewObject.textSkillName.text = petInfo.basicAttackInfo.myName;
            viewObject.textSkillDescription.text = petInfo.basicAttackInfo.description;
            viewObject.imageSkillIcon.sprite = petInfo.basicAttackInfo.sprite;
            // Fire and water pick their own sprites; every other element falls back to the leaf
            // sprite.
            viewObject.imagePetElemental.sprite = petInfo.element == ICharacterController.Element.fire ? spriteFire : (petInfo.element == ICharacterController.Element.water ? spriteWater : spriteLeaf);
        }
        yield return viewObject.TweenCanvasGroupAlpha(viewObject.canvasGroup, 1.0f, 0.2f);
    }
    public Coroutine StartHide()
    {
        gameObject.SetActive(true);
        return StartCoroutine(Hide());
    }
    public IEnumerator Hide()
    {
        // Hides at once, with no fade.
        gameObject.SetActive(false);
        yield return 0;
    }
}
