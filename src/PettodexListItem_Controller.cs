/*
 * Shows one grid cell of the pettodex list and reports clicks upward through callbackOnClickItem,
 * passing the cell's pet type.
 */
using MonsterTrainer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PettodexListItem_Controller : MonoBehaviour
{
    [Header("[Setup]")]
    public PettodexListItem_Panel viewObject;
    public Sprite spriteFrameWater;
    public Sprite spriteFrameLeaf;
    public Sprite spriteFrameFire;

    [Header("[Debug]")]
    public IPetInfo.PetType petType;
    public System.Action<IPetInfo.PetType> callbackOnClickItem;

    public void OnClickItem()
    {
        if(callbackOnClickItem != null)
        {
            callbackOnClickItem(petType);
        }
    }
    public void StartShow(IPetInfo.PetType newPetType)
    {
        petType = newPetType;
        // None marks an empty cell past the end of the list, so all three images are switched off
        // and the slot shows nothing.
        if(petType == IPetInfo.PetType.None)
        {
            viewObject.imagePetAvatar.enabled = false;
            viewObject.imageItemFrame.enabled = false;
            viewObject.imageItemSelect.enabled = false;
        }
        else
        {
            viewObject.imagePetAvatar.enabled = true;
            viewObject.imageItemFrame.enabled = true;
            // The highlight reads the selected type from the pettodex manager's controller, so it
            // only changes when the row is shown again.
            viewObject.imageItemSelect.enabled = Pettodex_Manager.instance.controller.selectedPetType == petType;
            IPetInfo petInfo = GameInformation.instance.GetPetInfo(petType);
            viewObject.imagePetAvatar.sprite = petInfo.models[0].icon;
            viewObject.imageItemFrame.sprite = petInfo.element == ICharacterController.Element.fire ? spriteFrameFire : (petInfo.element == ICharacterController.Element.water ? spriteFrameWater : spriteFrameLeaf);
            // Black turns the icon into a silhouette for pets not in the player's pettodex list,
            // where IndexOf returns -1.
            viewObject.imagePetAvatar.color = GameInformation.instance.GetPettoDex().IndexOf(petType) < 0 ? Color.black : Color.white;
        }
    }
    public void StartChange(IPetInfo.PetType newPetType)
    {
    }

}
