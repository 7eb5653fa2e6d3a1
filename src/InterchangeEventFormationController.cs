/*
 * Displays the current formation by passing DataManager's current mount detail to the mount panel,
 * the current left pet to the first pet panel and the current right pet to the second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InterchangeEventFormationController : MonoBehaviour
{
    #region Setup

    [Header("Setup")]
    public InterchangeEventFormationMountController mountController;
    public List<InterchangeEventFormationPetController> listPetController;

    #endregion

    public void StartRefresh()
    {
        mountController.StartRefresh();
    }

    public Coroutine StartShow()
    {
        gameObject.SetActive(true);
        // The object is activated first because StartCoroutine cannot run on an inactive
        // GameObject.
        return StartCoroutine(Show());
    }

    public IEnumerator Show()
    {
        mountController.StartShow(DataManager.Instance.mountData.currentMountDetail);
        listPetController[0].StartShow(DataManager.Instance.petData.currentPetOnLeftDetail);
        listPetController[1].StartShow(DataManager.Instance.petData.currentPetOnRightDetail);

        yield return null;
    }
}
