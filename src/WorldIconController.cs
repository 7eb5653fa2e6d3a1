/*
 * An area icon on the world map. It reports clicks through callbacks.onClick, passing itself, and
 * can tween its image's world position and local scale with SmoothStep.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WorldIconController : MonoBehaviour
{
    [Header("[Settings]")]
    public AreaInfo.AreaId areaId;
    public Button button;
    public Image image;

    public StageManager prefabStageManager;

    public class Callbacks
    {
        public Action<WorldIconController> onClick;
    }

    public Callbacks callbacks = new Callbacks();

    public void OnClick()
    {
        if (callbacks.onClick != null)
        {
            callbacks.onClick (this);
        }
    }

    public class CommandZoom
    {
        public float duration;
        public Vector3 toPosition;
        public Vector3 toScale;
    }

    public IEnumerator GetRoutineCommand(CommandZoom cmd)
    {
        // The image moves, not the icon root, so the root's position stays as a place to return
        // to.
        var fromPosition = image.transform.position;
        var position = fromPosition;
        var fromScale = image.transform.localScale;
        var scale = fromScale;
        float t = 0;
        while (t < 1)
        {
            yield return null;
            // With duration 0.2 at 60 fps, t grows by about 0.083 per frame, so the tween takes
            // about 12 frames. SmoothStep clamps t, so the final frame hits the targets exactly.
            t += Time.deltaTime / cmd.duration;
            position.x = Mathf.SmoothStep(fromPosition.x, cmd.toPosition.x, t);
            position.y = Mathf.SmoothStep(fromPosition.y, cmd.toPosition.y, t);

            scale.x = Mathf.SmoothStep(fromScale.x, cmd.toScale.x, t);
            scale.y = Mathf.SmoothStep(fromScale.y, cmd.toScale.y, t);
            image.transform.position = position;
            // Only x and y are tweened; z position and z scale keep their starting values.
            image.transform.localScale = scale;
        }
    }
}
