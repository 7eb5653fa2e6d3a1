/*
 * Shows or hides a story piece image, and fades its alpha from 0 to 1 frame by frame; with time 0
 * the loop is skipped and alpha is set to 1 at once.
 */
using System.Collections;
using System.Collections.Generic;
using ST;
using UnityEngine;
using UnityEngine.UI;

public class StoryPieceController : MonoBehaviour
{
    public Image image;

    public void SetData(bool isUnlocked)
    {
        image.gameObject.SetActive(isUnlocked);
    }

    public IEnumerator FadeIn(float time)
    {
        var color = image.color;
        float animatedTime = 0;
        while (animatedTime < time)
        {
            animatedTime += Time.deltaTime;
            color.a = animatedTime / time;
            image.color = color;
            yield return null;
        }
        color.a = 1;
        image.color = color;
    }
}
