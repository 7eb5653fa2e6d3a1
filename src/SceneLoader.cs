/*
 * Loads a scene either directly or behind a persistent black Image on its own canvas, which is
 * created on first use. With showLoading, it loads asynchronously and keeps the black cover up
 * until the load completes and one more frame has passed. While isLoading is set, any further
 * LoadLevel call is ignored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
    public static bool isLoading { get; private set; }

    private static SceneLoader controller;
    public static SceneLoader Controller
    {
        get
        {
            if (controller == null)
            {
                GameObject go = new GameObject("SceneLoader", typeof(RectTransform));
                go.AddComponent<Canvas>();
                go.AddComponent<Image>().color = Color.black;
                // Starts hidden; only loads with a loading screen make it visible.
                go.SetActive(false);
                controller = go.AddComponent<SceneLoader>();
                DontDestroyOnLoad(go);
            }
            return controller;
        }
    }

    public static void LoadLevel(string sceneName, bool showLoading = false)
    {
        // Only loads with a loading screen set isLoading, and while it is set even a plain load
        // request is dropped.
        if (isLoading)
        {
            return;
        }
        if (!showLoading)
        {
            SceneManager.LoadScene(sceneName);
            return;
        }
        isLoading = true;
        Controller.gameObject.SetActive(true);
        Controller.StartCoroutine(Controller.Load(sceneName));
    }

    IEnumerator Load(string sceneName)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        // A null operation ends the wait at once.
        while (operation != null && !operation.isDone)
        {
            yield return null;
        }
        // The extra frame gives the new scene a frame to run before the cover is hidden and
        // isLoading is cleared.
        yield return null;
        isLoading = false;
        gameObject.SetActive(false);
    }
}
