/*
 * Provides the single entry point to the gift code screen. ShowController shows the controller
 * with OnBack as its back callback, so a back press hides the screen through HideController and
 * then runs the caller's callback. HideController runs the controller's hide transition, invokes
 * the finish callback and then deactivates the controller's GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIGiftCodeManager : MonoBehaviour
{
    #region Setup

    public static UIGiftCodeManager instance { get; private set; }

    public UIGiftCodeController controller;

    #endregion

    #region Unity events

    public void Awake()
    {
        if (instance != null)
        {
            // A duplicate manager is removed at once, and the first one stays the instance.
            DestroyImmediate(gameObject);
            return;
        }
        instance = this;

        // Toggling on and then off lets the controller run its own Awake and OnEnable if it had
        // never been active, and leaves it hidden.
        controller.gameObject.SetActive(true);
        controller.gameObject.SetActive(false);
    }

    #endregion

    #region Public methods

    [ContextMenu("Show")]
    public Coroutine ShowController(System.Action callbackOnBack = null)
    {
        CommandShow command = new CommandShow();

        command.callbackOnBack = callbackOnBack;

        return StartCoroutine(command.GetRoutine(this));
    }

    /// <summary>
    /// Hides the controller.
    /// </summary>
    public Coroutine HideController(System.Action callbackOnFinish = null)
    {
        CommandHide command = new CommandHide();

        command.callbackOnFinish = callbackOnFinish;

        return StartCoroutine(command.GetRoutine(this));
    }

    #endregion

    #region Custom class

    [System.Serializable]
    public class CommandShow
    {
        UIGiftCodeManager target;
        public System.Action callbackOnBack;

        public IEnumerator GetRoutine(UIGiftCodeManager target)
        {
            this.target = target;

            yield return target.controller.Show(OnBack);
        }

        private void OnBack()
        {
            // Hiding goes through the manager so the controller is deactivated once its transition
            // ends.
            target.HideController(OnBackFinish);
        }

        private void OnBackFinish()
        {

            if (callbackOnBack != null)
            {
                callbackOnBack.Invoke();
            }
        }
    }

    public class CommandHide
    {
        UIGiftCodeManager target;
        public System.Action callbackOnFinish;

        public IEnumerator GetRoutine(UIGiftCodeManager target)
        {
            this.target = target;

            yield return target.controller.Hide(OnFinish);
        }

        private void OnFinish()
        {
            if (callbackOnFinish != null)
            {
                callbackOnFinish.Invoke();
            }
            
            // Deactivation comes after the callback, so the callback runs while the controller is
            // still active.
            target.controller.gameObject.SetActive(false);
        }
    }

    #endregion
}
