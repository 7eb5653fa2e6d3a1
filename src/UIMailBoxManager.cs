/*
 * Singleton host that creates the mailbox panel from a delayed asset on first use and opens and
 * closes it. Show stores the close callback, makes sure the panel exists, then hands OnClose to
 * the panel as its back action, so a back press runs the callback and then hides the panel.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIMailBoxManager : MonoBehaviour {
    public static UIMailBoxManager instance;
    [Header("[Setup]")]
    [SerializeField]
    [DelayedAssetType(typeof(UIMailBoxController))]
    public DelayedAsset pathController;

    [Header("[Debug]")]
    // Reference
    public UIMailBoxController controller;
    public Action callbackOnClose;
    public void Awake()
    {
        // Singleton
        if (instance != null)
        {
            // A second copy destroys itself and keeps the first instance.
            Destroy(gameObject);
            return;
        }
        instance = this;
    }
    // Initiation
    public UnityEngine.Coroutine StartGetController()
    {
        return StartCoroutine(GetController());
    }
    public IEnumerator GetController()
    {
        // Get UI prefab
        if (controller == null)
        {
            controller = Instantiate((UIMailBoxController)pathController.Load());
            // Created inactive; the panel's Show activates it.
            controller.gameObject.SetActive(false);
            controller.transform.SetParent(transform, false);
        }

        yield break;
    }
    // Behavior
    public void OnClose()
    {
        if (callbackOnClose!=  null)
        {
            callbackOnClose();
        }
        StartHide();
    }
    public UnityEngine.Coroutine StartShow(Action newCallbackOnClose = null)
    {
        return StartCoroutine(Show(newCallbackOnClose));
    }
    public IEnumerator Show(Action newCallbackOnClose)
    {
        callbackOnClose = newCallbackOnClose;
        yield return StartGetController();
        yield return controller.Show(OnClose);
    }
    public UnityEngine.Coroutine StartHide()
    {
        // Activated first because Unity cannot start a coroutine on an inactive object.
        gameObject.SetActive(true);
        return StartCoroutine(Hide());
    }
    public IEnumerator Hide()
    {
        yield return controller.Hide();
        // Deactivated only after the close tween has finished.
        controller.gameObject.SetActive(false);
    }
}
