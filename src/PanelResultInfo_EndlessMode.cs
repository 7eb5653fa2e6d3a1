/*
 * Shows the run score with a count-up animation, in either the new-best layout or the normal
 * layout, which also reveals the stored high score. Install picks the layout and the target score
 * once. Show activates the chosen panel and returns a coroutine that ends only after the tweens
 * signal completion. Writing the currentScore property redraws whichever score text the layout
 * uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelResultInfo_EndlessMode : MonoBehaviour
{
    public Text textScoreNormal;
    public Text textNewBest;
    public Text textHighScoreNormal;
    public CanvasGroup canvasGroupTextHighScoreNormal;
    public GameObject panelNormal;
    public GameObject panelNewBest;
    public GameObject panelNormal_ScoreInfo;
    public GameObject panelNormal_HighScoreInfo;
    public GameObject holder_PanelNormal_ScoreInfo_Before;
    public GameObject holder_PanelNormal_ScoreInfo_After;
    public GameObject imgTextNew;

    bool isInstalled;
    bool hasNewBest;
    int _currentScore;
    int targetScore;

    /// <summary>
    /// The setter writes to the new-best text or the normal text depending on hasNewBest.
    /// </summary>
    private int currentScore
    {
        get
        {
            return _currentScore;
        }
        set
        {
            _currentScore = value;
            if (hasNewBest)
            {
                textNewBest.text = string.Format("{0:D}", _currentScore);
            }
            else
            {
                textScoreNormal.text = string.Format("{0:D}", _currentScore);
            }
        }
    }

    private void Awake()
    {
        // All optional parts start hidden, so only the chosen layout appears.
        canvasGroupTextHighScoreNormal.alpha = 0f;
        imgTextNew.SetActive(false);
        panelNormal.SetActive(false);
        panelNewBest.SetActive(false);
    }

    public void Install(int _score, int _highScore, bool _hasNewBest)
    {
        if (!isInstalled)
        {
            hasNewBest = _hasNewBest;
            targetScore = _score;
            // This is set after hasNewBest, so the zero is written to the correct text.
            currentScore = 0;
            textHighScoreNormal.text = string.Format("{0:D}", _highScore);
            isInstalled = true;
        }
    }

    public Coroutine Show()
    {
        if (!isInstalled)
        {
            return null;
        }
        gameObject.SetActive(true);
        if (hasNewBest)
        {
            panelNewBest.SetActive(true);
        }
        else
        {
            panelNormal.SetActive(true);
        }
        return StartCoroutine(RoutineShow());
    }

    IEnumerator RoutineShow()
    {
        bool _canPass = false;
        if (hasNewBest)
        {
            // Counts from 0 to the score over 0.5 s. Values are truncated to whole numbers, and
            // the exact score is set on completion.
            LeanTween.value(textNewBest.gameObject, currentScore, targetScore, 0.5f)
                .setOnUpdate((float _value) =>
                {
                    currentScore = (int)_value;
                })
                .setOnComplete(() =>
                {
                    currentScore = targetScore;
                    imgTextNew.SetActive(true);
                    _canPass = true;
                }
                );
        }
        else
        {
            // The score block starts at the Before holder. After counting, it eases to the After
            // holder, while the high-score text fades in after 0.1 s over 0.3 s.
            panelNormal_ScoreInfo.transform.position = holder_PanelNormal_ScoreInfo_Before.transform.position;
            LeanTween.value(textScoreNormal.gameObject, currentScore, targetScore, 0.5f)
                .setOnUpdate((float _value) =>
                {
                    currentScore = (int)_value;
                })
                .setOnComplete(() =>
                {
                    currentScore = targetScore;
                    LeanTween.move(panelNormal_ScoreInfo.gameObject, holder_PanelNormal_ScoreInfo_After.transform.position, 0.5f)
                    .setEase(LeanTweenType.easeOutBack)
                    .setOnComplete(() =>
                    {
                        // Completion is tied to the 0.5 s move. The fade ends at 0.4 s, before the
                        // move finishes.
                        _canPass = true;
                    });

                    LeanTween.value(textHighScoreNormal.gameObject, canvasGroupTextHighScoreNormal.alpha, 1f, 0.3f)
                    .setOnUpdate((float _value) =>
                    {
                        canvasGroupTextHighScoreNormal.alpha = _value;
                    })
                    .setDelay(0.1f);
                }
                );
        }

        // Polls each frame until a completion callback sets the flag.
        while (!_canPass)
        {
            yield return null;
        }

        yield return null;
    }
}
