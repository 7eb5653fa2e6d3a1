/*
 * Keeps one pet list manager, which loads the list controller from a delayed asset on first use
 * and opens it. instance falls back to a scene search, and Awake destroys any duplicate. StartShow
 * shows the loading canvas while the controller loads, then activates it, stores the close
 * callback and runs its main-menu show.
 */
using UnityEngine;
using System.Collections;

public class UIPetListManager : MonoBehaviour
{
    public static UIPetListManager _instance;

    [Header("[Setup]")]
    [DelayedAssetType(typeof(UIPetListController))]
    [SerializeField]
    public           DelayedAsset pathController;

    [Header("[Debug]")]
    public UIPetListController controller;

    public static UIPetListManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIPetListManager>();
            }
            return _instance;
        }
    }

    public void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }
    }

    public Coroutine StartGetController()
    {
        return StartCoroutine(GetController());
    }

    public IEnumerator GetController()
    {
        if (controller == null)
        {
            // Loaded only once and kept inactive under this object with worldPositionStays false,
            // so it keeps its UI layout; later shows reuse it.
            controller = Instantiate((UIPetListController)pathController.Load());
            controller.gameObject.SetActive(false);
            controller.transform.SetParent(transform, false);
        }
        yield break;
    }

    public Coroutine StartShow(System.Action onClose = null)
    {
        return StartCoroutine(Show(onClose));
    }

    protected IEnumerator Show(System.Action onClose)
    {
        LoadingCanvas.Instance.Show();
        yield return StartGetController();
        LoadingCanvas.Instance.Hide();

        MainMenuScreenController.instance.WillShowPopUp();

        controller.gameObject.SetActive(true);
        controller.enabled = true;
        controller.callbackOnClose = onClose;
        yield return controller.StartShow(false);
    }
}
