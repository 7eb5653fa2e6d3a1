/*
 * Manages a strip of selection slots for the pets in listPetSelected. StartRefresh grows the slot
 * list to maxAmount, then gives each slot petDetailMain and the pet at its position, hiding slots
 * past maxAmount. SacrificePet plays each selected slot's absorb animation in turn toward the main
 * avatar. Slot clicks come back through OnClickPet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPetSelectionListController : MonoBehaviour
{
    [Header("[Setup]")]
    public HorizontalLayoutGroup layoutGroup;
    public UIPetSelectionController prefabItemController;
    public ParticleSystem particleSacrifice;

    [Header("[Debug]")]
    public int maxAmount;
    public Image imageAvatar;
    public PetDetail petDetailMain;
    public List<UIPetSelectionController> listItemController;
    public List<PetDetail> listPetSelected;
    public Action<PetDetail> callbackOnClickPet;

    //Functions
    public void OnClickPet(PetDetail petDetail)
    {
        if (callbackOnClickPet != null) callbackOnClickPet(petDetail);
    }

    public void StartReset()
    {
        prefabItemController.gameObject.SetActive(false);
        listPetSelected.Clear();
        for (int i = 0; i < listItemController.Count; i++)
        {
            var itemController = listItemController[i];
            itemController.StartReset();
        }
    }
    public virtual void StartRefresh()
    {
        RefreshListQuantity();
        RefreshItem();
    }

    //Event function
    public void OnSacrificePet()
    {
        StartCoroutine(SacrificePet());
    }

    public void RefreshListQuantity()
    {
        // This only ever adds slots: with 3 existing and maxAmount 5, two are created. A lower
        // maxAmount later leaves the extra slots for RefreshItem to hide.
        for (int i = listItemController.Count; i < maxAmount; i++)
        {
            var controller = (UIPetSelectionController)UIPetSelectionController.Instantiate(prefabItemController, transform, false);
            listItemController.Add(controller);
            // Each new slot animates toward the main pet avatar shown by the pet detail panel.
            controller.toPanel = UIPetDetail_Manager.Instance.controller.mainController.viewObject.imageAvatar.rectTransform;
            controller.callbackOnClick = OnClickPet;
        }
    }
    public void RefreshItem()
    {
        for (int i = 0; i < listItemController.Count; i++)
        {
            var controller = listItemController[i];


            // Positions beyond the selection get null, which draws the empty-slot look of the
            // slot's subclass.
            PetDetail detail = listPetSelected.Count > i ? listPetSelected[i] : null;
            if (i < maxAmount)
            {
                controller.gameObject.SetActive(true);
                controller.petDetailMain = petDetailMain;
                controller.petDetail = detail;
                controller.StartRefresh();
            }
            else
            {
                controller.gameObject.SetActive(false);
            }
        }
    }

    public System.Collections.IEnumerator SacrificePet()
    {
        for (int i = 0; i < listItemController.Count; i++)
        {
            var itemController = listItemController[i];
            // Icons are hidden on all slots up front, before any slot starts animating.
            itemController.selectionView.imageIcon.enabled = false;
        }

        // There must be at least as many slots as selected pets, so RefreshListQuantity must have
        // run with a large enough maxAmount.
        for (int i = 0; i < listPetSelected.Count; i++)
        {
            var itemController = listItemController[i];
            itemController.toPanel = UIPetDetail_Manager.Instance.controller.mainController.viewObject.imageAvatar.rectTransform;
            if (DataAudioList.Instance.listAudioInUi.petSacrifice != null)
            {
                AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.petSacrifice, 1);
            }
            // Each 0.2 s absorb finishes before the particle burst plays and the loop moves on, so
            // three pets take about 0.6 s in sequence.
            yield return StartCoroutine(itemController.SacrificePet());
            UIPetDetail_Manager.Instance.controller.mainController.viewObject.particleSacrifice.Play(true);
        }
    }
}
