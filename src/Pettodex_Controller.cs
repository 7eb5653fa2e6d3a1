/*
 * Runs the top-level pettodex screen by coordinating the list, detail and background controllers.
 * StartShow first makes sure the player's pettodex list is loaded, fetching it from the web
 * service behind a loading overlay when GameInformation holds none. It then starts all three
 * intros together. Picking a list cell sets selectedPetType, refreshes the detail card and redraws
 * the list highlight. Hide calls the back callback and plays the three outros.
 */
using System.Collections;
using System.Collections.Generic;
using MonsterTrainer;
using UnityEngine;

public class Pettodex_Controller : MonoBehaviour
{
    public PettodexDetail_Controller pettodexDetailController;
    public PettodexList_Controller pettodexListController;
    public PettodexBackground_Controller pettodexBackgroundController;

    public IPetInfo.PetType selectedPetType;

    public System.Action callbackOnClickBack;

    public void Start()
    {

    }
    
    public void OnClickButtonBack()
    {
        StartHide();
    }
    public void StartShow(System.Action newCallbackOnClickBack)
    {
        if(GameInformation.instance.GetPettoDex() == null)
        {
            LoadingCanvas.Instance.Show();
            WebserviceHelper.Instance.GetPettoDex((bool isSuccess, WSError error, WSGetPettoDexResponse response) =>
            {
                LoadingCanvas.Instance.Hide();
                // On failure an error popup is shown and the screen is never activated.
                if(isSuccess)
                {
                    GameInformation.instance.SetNewPettoDex(response.pettodex);
                    gameObject.SetActive(true);
                    StartCoroutine(Show(newCallbackOnClickBack));
                }
                else
                {
                    PopupManager.Instance.CreatePopupMessage(Constant.kError, error.message, Constant.kClose, null);
                }
            });
        }
        else
        {
            gameObject.SetActive(true);
            StartCoroutine(Show(newCallbackOnClickBack));
        }
    }
    public IEnumerator Show(System.Action newCallbackOnClickBack)
    {
        callbackOnClickBack = newCallbackOnClickBack;
        pettodexListController.callbackOnClickItem = OnClickItem;
        pettodexListController.StartShowList();
        // Alpha is zeroed first so the card's opening fade-out is invisible and the card simply
        // fades in.
        pettodexDetailController.viewObject.canvasGroup.alpha = 0.0f;
        pettodexDetailController.StartShowPet(selectedPetType);
        pettodexBackgroundController.StartShow();
        yield break;
    }
    public Coroutine StartHide()
    {
        return StartCoroutine(Hide());
    }
    public IEnumerator Hide()
    {
        if(callbackOnClickBack != null)
        {
            callbackOnClickBack();
        }
        pettodexListController.StartHide();
        pettodexDetailController.StartHide();
        // Only the background outro is awaited before deactivating; the list and detail hides are
        // started but not waited on.
        yield return pettodexBackgroundController.StartHide();
        gameObject.SetActive(false);
        yield break;
    }
    public void OnClickItem(IPetInfo.PetType petType)
    {
        StartShowPet(petType);
    }
    public void StartShowPet(IPetInfo.PetType newPetType)
    {
        selectedPetType = newPetType;
        pettodexDetailController.StartShowPet(selectedPetType);
        // The list is redrawn because each cell compares itself with selectedPetType to set its
        // highlight.
        pettodexListController.StartChangeList();
    }
}
