/*
 * Renders one story page: each piece image is shown or hidden by its unlock state for the current
 * level, and the page text appears only once the page's last piece is unlocked. When asked, and
 * only on the page that holds the latest unlocked piece, it hides that piece and the text and
 * replays their reveal as a timed run of sound, piece fade, particle burst and text fade.
 */
using System.Collections;
using System.Collections.Generic;
using ST;
using UnityEngine;
using UnityEngine.UI;

public class StoryPageController : MonoBehaviour
{
    public Text txtContent;
    public List<StoryPieceController> pieceCtrls;
    public ParticleSystem unlockParticle;

    public void SetData(int pageIndex, StoryPage data, int currentLevel, bool showUnlockEffect = false)
    {
        // The particle is switched off here so it only appears when the unlock sequence turns it
        // on after its delays.
        unlockParticle.gameObject.SetActive(false);
        for (int i = 0; i < pieceCtrls.Count; i++)
        {
            pieceCtrls[i].SetData(GameInformation.instance.levelUpInfos.IsPieceUnlocked(currentLevel, pageIndex, i));
        }
        txtContent.text = data.story;
        // The text counts as unlocked only with the page's final piece, index Count - 1; with four
        // pieces that is piece 3.
        if (GameInformation.instance.levelUpInfos.IsPieceUnlocked(currentLevel, pageIndex, pieceCtrls.Count - 1))
        {
            txtContent.gameObject.SetActive(true);
        }
        else
        {
            txtContent.gameObject.SetActive(false);
        }
        
        if (showUnlockEffect && GameInformation.instance.levelUpInfos.LatestPageIndexForLevel(currentLevel) == pageIndex)
        {
            // Both alphas are zeroed before the coroutine starts, so the new piece and the text
            // stay invisible until their fades begin.
            txtContent.color = new Color(txtContent.color.r, txtContent.color.g, txtContent.color.b, 0);
            var image = pieceCtrls[GameInformation.instance.levelUpInfos.LatestPieceIndexForLevel(currentLevel)].image;
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
            StartCoroutine(ShowUnlockEffect(currentLevel));
        }
    }

    private IEnumerator ShowUnlockEffect(int currentLevel)
    {
        // Timeline from the call: sound at 0.5s, piece fade from 0.5s to 0.8s, particle at 0.6s,
        // and text fade from 0.8s to about 1.0s.
        yield return Yielders.Get(0.5f);
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.storyPieceUnlock, 1f);
        int lastPieceIndex = GameInformation.instance.levelUpInfos.LatestPieceIndexForLevel(currentLevel);
        var lastPiece = pieceCtrls[lastPieceIndex];
        StartCoroutine(lastPiece.FadeIn(0.3f));
        yield return Yielders.Get(0.1f);
        unlockParticle.transform.position = lastPiece.transform.position;
        unlockParticle.gameObject.SetActive(true);
        yield return Yielders.Get(0.2f);
        float time = 0.2f;
        var color = txtContent.color;
        float animatedTime = 0;
        while (animatedTime < time)
        {
            animatedTime += Time.deltaTime;
            // The ratio can pass 1 on the last frame, and the assignment after the loop pins the
            // final alpha at exactly 1.
            color.a = animatedTime / time;
            txtContent.color = color;
            yield return null;
        }
        color.a = 1;
        txtContent.color = color;
    }
}
