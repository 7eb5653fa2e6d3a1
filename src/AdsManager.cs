/*
 * Shows rewarded video ads through Unity Ads and reports whether the player watched to the end.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    public const string rewardedVideoPlacement = "rewardedVideo";

    private static AdsManager _instance;
    /// <summary>
    /// Creates the manager on first use, on a new GameObject that DontDestroyOnLoad keeps across
    /// scene loads.
    /// </summary>
    public static AdsManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AdsManager");
                _instance = go.AddComponent<AdsManager>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    public bool RewardedVideoIsInitialized()
    {
        return Advertisement.isInitialized && Advertisement.IsReady(rewardedVideoPlacement);
    }

    /// <summary>
    /// Reports false at once when the placement is not ready. Otherwise only a Finished result
    /// reports true, so a skipped or failed ad reports false. onFinished may be null.
    /// </summary>
    public void ShowRewardedVideoGameOver(Action<bool> onFinished)
    {
        if (!Advertisement.IsReady(rewardedVideoPlacement))
        {
            if (onFinished != null)
            {
                onFinished(false);
            }
            return;
        }
        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult result) =>
        {
            if (onFinished != null)
            {
                onFinished(result == ShowResult.Finished);
            }
        };
        Advertisement.Show(rewardedVideoPlacement, options);
    }
}
