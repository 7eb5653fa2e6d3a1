/*
 * Keeps at most one highlighter per Image through a single instance. StartSetVisible routes to
 * Show or Hide coroutines on that instance, which add a HighlighterController to the image, record
 * it in hashController and later tear it down. Showing an image that is already registered only
 * restarts its sweep, and Clear hides every registered image.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HighlighterManager : MonoBehaviour
{
    #region Variables

    static HighlighterManager instance;

    public RectTransform prefabHighlight;
    public Dictionary<Image, HighlighterController> hashController;

    #endregion

    #region Unity events

    public void Awake()
    {
        // A second manager destroys its own GameObject and leaves the first as the instance.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;

        hashController = new Dictionary<Image, HighlighterController>();
    }

    public void OnApplicationExit()
    {
        Clear();
    }

    #endregion

    #region Public Coroutine

    static Coroutine StartShow(Image imageSource)
    {
        // Before any Awake has set the instance, requests do nothing and return null.
        if (instance == null)
            return null;

        // Coroutines run only on an active GameObject, so the manager is activated first.
        instance.gameObject.SetActive(true);
        return instance.StartCoroutine(instance.Show(imageSource));
    }

    public IEnumerator Show(Image imageSource)
    {
        if (imageSource == null) yield break;

        if (instance.hashController == null) yield break;

        // An image that is already highlighted gets its coroutines stopped and a fresh sweep, with
        // no second controller.
        if (instance.hashController.ContainsKey(imageSource))
        {
            HighlighterController lcontroller = instance.hashController[imageSource];
            lcontroller.StopAllCoroutines();
            lcontroller.StartMove();
            Debug.Log("img is being used");
            yield break;
        }

        // Inactive images are skipped, so nothing is attached to an image that is not shown.
        if (!imageSource.gameObject.activeInHierarchy) yield break;

        HighlighterController controller = GetNewController(imageSource);
        yield return controller.StartShow();
        yield return controller.StartMove();
    }

    static Coroutine StartHide(Image imageSource)
    {
        if (instance == null)
            return null;

        instance.gameObject.SetActive(true);
        return instance.StartCoroutine(instance.Hide(imageSource));
    }

    public IEnumerator Hide(Image imageSource)
    {
        if (instance == null)
            yield break;

        if (!instance.hashController.ContainsKey(imageSource))
            yield break;

        HighlighterController controller = instance.hashController[imageSource];
        // Stopping the sweep before StartHide destroys the strip keeps Move from touching a
        // destroyed transform; the component and the dictionary entry are removed last.
        controller.StopAllCoroutines();
        controller.StartHide();
        Destroy(controller);
        instance.hashController.Remove(imageSource);
    }

    #endregion

    #region Static methods

    public static Coroutine StartSetVisible(Image imageSource, bool isVisible)
    {
        if (isVisible)
        {
            return StartShow(imageSource);
        }
        else
        {
            return StartHide(imageSource);
        }
    }

    public static Coroutine Clear()
    {
        // Keys are copied first because each StartHide removes its entry from the dictionary while
        // the loop is running.
        List<Image> _keys = instance.hashController.Keys.ToList();
        for (int i = 0; i < _keys.Count; i++)
        {
            Image _key = _keys[i];
            StartHide(_key);
        }

        return null;
    }

    #endregion

    #region Getter

    public HighlighterController GetNewController(Image imageSource)
    {
        HighlighterController controller = imageSource.gameObject.AddComponent<HighlighterController>();
        // Add throws on a duplicate key, so Show checks ContainsKey before calling this.
        hashController.Add(imageSource, controller);
        controller.imageSource = imageSource;
        controller.prefabHighlight = instance.prefabHighlight;

        return controller;
    }

    #endregion
}
