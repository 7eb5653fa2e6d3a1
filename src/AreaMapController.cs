/*
 * Runs an area map's transitions as command coroutines. The initialize command makes the cover
 * image fully opaque and then hides the whole map. The change command swaps in a new stage-manager
 * instance and copies its area sprite onto the shadow, cover and glow images. The show, cover and
 * glow commands then ease positions, alpha and scale toward targets. Each tween reads its start
 * values once, advances t by frame time over duration, and applies SmoothStep until t reaches 1.
 * The stage field holds the single live stage manager.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AreaMapController : MonoBehaviour
{
    [Header("[Settings]")]
    public Image imageShadow;
    public Image imageCover;
    public Image imageGlow;
    public Transform transformArea;
    public Transform transformStageManagerHolder;

	[Header("[Variables]")]
    public StageManager stage;

    public class CommandInitialize
    {
        public IEnumerator GetRoutine(AreaMapController target)
        {
            // Color is a struct, so the copy is edited and assigned back; the cover stays opaque
            // for the next time the map is shown.
            var color = target.imageCover.color;
            color.a = 1;
            target.imageCover.color = color;
            target.imageCover.gameObject.SetActive(true);
            target.gameObject.SetActive(false);
            yield break;
        }
    }

    public class CommandChange
    {
        public StageManager prefabStageManager;
    }


    public IEnumerator GetRoutineCommand(CommandChange cmd)
    {
		// The previous stage instance is destroyed before the new one is created, so only one
		// stage manager sits under the holder.
		if(stage != null)
		{
			Destroy(stage.gameObject);
		}
		stage = Instantiate(cmd.prefabStageManager);
		// Passing false keeps the prefab's local layout relative to the holder instead of
		// preserving its world position.
		stage.transform.SetParent(transformStageManagerHolder, false);
        imageShadow.sprite = stage.imageArea.sprite;
        // SetNativeSize resizes each image to the new sprite's pixel size, so all three layers
        // line up with the area art.
        imageShadow.SetNativeSize();
        imageCover.sprite = stage.imageArea.sprite;
        imageCover.SetNativeSize();
        imageGlow.sprite = stage.imageArea.sprite;
        imageGlow.SetNativeSize();

        yield return null;
    }

    public class CommandShow
    {
        public float duration;
        public Vector2 shadowToPosition;
        public Vector2 areaToPosition;
        public float shadowToAlpha;
    }

    public IEnumerator GetRoutineCommand(CommandShow cmd)
    {
        var shadowFromPosition = imageShadow.transform.localPosition;
        var areaFromPosition = transformArea.localPosition;
        var shadowPosition = shadowFromPosition;
        var areaPosition = areaFromPosition;
        var shadowFromColor = imageShadow.color;
        var shadowColor = shadowFromColor;

        float t = 0;
        while (t < 1)
        {
            // Yielding first means nothing changes until the next frame.
            yield return null;
            // With duration 0.5 at 60 fps, t grows by about 0.033 per frame, so the tween takes
            // about 30 frames. SmoothStep clamps t, so the last overshooting step lands exactly on
            // the targets.
            t += Time.deltaTime / cmd.duration;
            shadowPosition.x = Mathf.SmoothStep(shadowFromPosition.x, cmd.shadowToPosition.x, t);
            shadowPosition.y = Mathf.SmoothStep(shadowFromPosition.y, cmd.shadowToPosition.y, t);
            areaPosition.x = Mathf.SmoothStep(areaFromPosition.x, cmd.areaToPosition.x, t);
            areaPosition.y = Mathf.SmoothStep(areaFromPosition.y, cmd.areaToPosition.y, t);
            shadowColor.a = Mathf.SmoothStep(shadowFromColor.a, cmd.shadowToAlpha, t);
            imageShadow.color = shadowColor;
            transformArea.localPosition = areaPosition;
            // Only x and y are interpolated; z keeps its starting value.
            imageShadow.transform.localPosition = shadowPosition;
        }
    }

    public class CommandCover
    {
        public float coverToAlpha;
        public float coverAlphaDuration;
    }
    
    public class CommandGlow
    {
        public Vector2 glowToScale;
        public float glowToAlpha;
        public float glowDuration;
    }
    public IEnumerator GetRoutineCommand(CommandCover cmd)
    {
        var fromColor = imageCover.color;
        var color = fromColor;
        float t = 0;
        while (t < 1)
        {
            yield return null;
            t += Time.deltaTime / cmd.coverAlphaDuration;
            // Only alpha changes; the cover's RGB stays as it was.
            color.a = Mathf.SmoothStep(fromColor.a, cmd.coverToAlpha, t);
            imageCover.color = color;
        }
    }

    public IEnumerator GetRoutineCommand(CommandGlow cmd)
    {
        var fromColor = imageGlow.color;
        var color = fromColor;
        var fromScale = imageGlow.transform.localScale;
        var scale = fromScale;
        float t = 0;
        while (t < 1)
        {
            yield return null;
            t += Time.deltaTime / cmd.glowDuration;
            color.a = Mathf.SmoothStep(fromColor.a, cmd.glowToAlpha, t);
            imageGlow.color = color;
            
            // Scale z is left at its starting value.
            scale.x = Mathf.SmoothStep(fromScale.x, cmd.glowToScale.x, t);
            scale.y = Mathf.SmoothStep(fromScale.y, cmd.glowToScale.y, t);
            imageGlow.transform.localScale = scale;
        }
    }
}
