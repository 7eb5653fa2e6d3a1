/*
 * Shows a level number and an experience bar, and either sets them at once or animates experience
 * gains in fill steps that level up whenever a level's requirement is reached. SetLevel and
 * ShowEffectAndGainExp both go through StartEffect, which restarts one shared coroutine and folds
 * in what it had not yet applied, so overlapping gains add up instead of being lost. Per-level
 * requirements come from GameInformation.instance, and onLevelUp fires with each new level.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelBarController : MonoBehaviour
{
    public Text txtLevel;
    public Image imgExpBar;
    public float fillDuration = 0.5f;

    [NonSerialized]
    public Action<int> onLevelUp;

    private int level;
    private int exp;
    private Coroutine effectRoutine;
    /// <summary>
    /// Experience the running animation has yet to apply, including the segment now filling.
    /// StartEffect adds it back when it restarts the animation.
    /// </summary>
    private int pendingExp;
    private Action pendingFinished;

    public void SetLevel(int newLevel, int newExp, bool showEffect = false)
    {
        if (showEffect && gameObject.activeInHierarchy)
        {
            // Turns the target into a gain from the shown level and exp. At level 2 with 30 exp,
            // 100 needed for level 2, a target of level 3 with 20 exp gives 100 + (20 - 30) = 90.
            // pendingExp is subtracted because StartEffect adds it back, so a restart still ends
            // exactly at the target.
            int gain = 0;
            for (int l = level; l < newLevel; l++)
            {
                gain += GameInformation.instance.GetExpForLevel(l);
            }
            gain += newExp - exp;
            StartEffect(Mathf.Max(0, gain) - pendingExp, null);
            return;
        }
        level = newLevel;
        exp = newExp;
        Refresh();
    }

    public void ShowEffectAndGainExp(int gainExp, Vector3 fromPosition, Action onFinished = null)
    {
        // A coroutine cannot start on an inactive object, so the gain is applied at once and the
        // callback still fires.
        if (!gameObject.activeInHierarchy)
        {
            GainWithoutEffect(gainExp);
            if (onFinished != null)
            {
                onFinished();
            }
            return;
        }
        StartEffect(gainExp, onFinished);
    }

    void StartEffect(int gainExp, Action onFinished)
    {
        if (effectRoutine != null)
        {
            StopCoroutine(effectRoutine);
            gainExp += pendingExp;
            // Combining the delegates keeps the interrupted caller's callback, so both run when
            // the merged animation ends.
            onFinished = pendingFinished + onFinished;
        }
        effectRoutine = StartCoroutine(GainExp(gainExp, onFinished));
    }

    void GainWithoutEffect(int gainExp)
    {
        int remaining = gainExp;
        while (remaining > 0 && !GameInformation.instance.isLevelMaxed(level))
        {
            int step = Mathf.Min(remaining, GameInformation.instance.GetExpForLevel(level) - exp);
            remaining -= step;
            exp += step;
            if (exp >= GameInformation.instance.GetExpForLevel(level))
            {
                LevelUp();
            }
        }
        Refresh();
    }

    IEnumerator GainExp(int gainExp, Action onFinished)
    {
        int remaining = gainExp;
        pendingExp = gainExp;
        pendingFinished = onFinished;
        while (remaining > 0 && !GameInformation.instance.isLevelMaxed(level))
        {
            int expForLevel = GameInformation.instance.GetExpForLevel(level);
            // A zero requirement would divide by zero below, so that level is passed straight
            // through.
            if (expForLevel <= 0)
            {
                LevelUp();
                continue;
            }
            int step = Mathf.Min(remaining, expForLevel - exp);
            float from = (float)exp / expForLevel;
            float to = (float)(exp + step) / expForLevel;
            float t = 0f;
            while (t < 1f)
            {
                // Unscaled time keeps the bar filling while Time.timeScale is 0.
                t = Mathf.Min(1f, t + Time.unscaledDeltaTime / fillDuration);
                imgExpBar.fillAmount = Mathf.Lerp(from, to, t);
                yield return null;
            }
            remaining -= step;
            pendingExp = remaining;
            exp += step;
            if (exp >= expForLevel)
            {
                LevelUp();
            }
            Refresh();
        }
        effectRoutine = null;
        pendingExp = 0;
        pendingFinished = null;
        if (onFinished != null)
        {
            onFinished();
        }
    }

    void LevelUp()
    {
        level++;
        exp = 0;
        Refresh();
        if (onLevelUp != null)
        {
            onLevelUp(level);
        }
    }

    void Refresh()
    {
        txtLevel.text = level.ToString();
        int expForLevel = GameInformation.instance.GetExpForLevel(level);
        imgExpBar.fillAmount = GameInformation.instance.isLevelMaxed(level) || expForLevel <= 0 ? 1f : Mathf.Clamp01((float)exp / expForLevel);
    }
}
