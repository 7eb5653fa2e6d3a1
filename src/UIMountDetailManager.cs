/*
 * Keeps one mount detail screen manager in the scene. On first use it loads the
 * UIMountDetailController prefab from pathController and parents the copy under itself. Show
 * stores the caller's close callback, makes sure the controller exists, tells the main menu that a
 * popup is coming and then runs the controller's show. The controller calls OnClose back, which
 * runs the stored callback and then hides the screen.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIMountDetailManager : MonoBehaviour
{
    #region SINGLETON
    static UIMountDetailManager _instance;
    /// <summary>
    /// Falls back to a scene search when no instance has registered yet.
    /// </summary>
    public static UIMountDetailManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<UIMountDetailManager>();

            return _instance;
        }
    }

    public void Awake()
    {
        // A later copy destroys itself, so the first registered instance stays.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
    }
    #endregion
    #region DATA
    [Header("[Setup]")]
    [DelayedAssetType(typeof(UIMountDetailController))]
    [SerializeField] public DelayedAsset pathController;
    [Header("[Debug]")]
    public UIMountDetailController controller;
    public Action callbackOnClose;
    #endregion
    #region GET_CONTROLLER
    public Coroutine StartGetController()
    {
        return StartCoroutine(GetController());
    }

    public IEnumerator GetController()
    {
        // Loads and instantiates only once and reuses the controller on later calls; the copy
        // starts inactive until Show enables it.
        if (controller == null)
        {
            LoadingCanvas.Instance.Show();

            controller = Instantiate((UIMountDetailController)pathController.Load());
            controller.gameObject.SetActive(false);
            controller.transform.SetParent(transform, false);

            LoadingCanvas.Instance.Hide();
        }

        // The load above is synchronous, so this coroutine finishes in its first step.
        yield break;
    }
    #endregion
    #region COMMAND_SHOW
    public Coroutine StartShow(MountDetail mountDetail, Action onClose = null, bool isShowEquipment = false)
    {
        return StartCoroutine(Show(mountDetail, onClose, isShowEquipment));
    }

    public IEnumerator Show(MountDetail mountDetail, Action onClose, bool isShowEquipment = false)
    {
        callbackOnClose = onClose;

        yield return StartGetController();

        MainMenuScreenController.instance.WillShowPopUp();

        controller.gameObject.SetActive(true);
        yield return controller.StartShow(mountDetail, OnClose, isShowEquipment);
    }
    #endregion
    #region COMMAND_HIDE
    public void OnClose()
    {
        if (callbackOnClose != null)
            callbackOnClose();

        StartHide();
    }

    public Coroutine StartHide()
    {
        return controller.StartHide();
    }
    #endregion
}
