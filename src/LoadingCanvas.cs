/*
 * Lazily built singleton overlay. The first Instance access creates a hidden canvas with a
 * half-transparent black image that survives scene loads. Show and Hide then toggle it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingCanvas : MonoBehaviour
{
    private static LoadingCanvas instance;
    public static LoadingCanvas Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("LoadingCanvas", typeof(RectTransform));
                go.AddComponent<Canvas>();
                go.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
                // Created inactive, so it stays hidden until Show.
                go.SetActive(false);
                instance = go.AddComponent<LoadingCanvas>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Moves the overlay to the end of its sibling order each time it is shown.
        transform.SetAsLastSibling();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }
}
