/*
 * Flies a sprite icon from one screen point to another along a three-point curved path while it
 * grows and then shrinks, with sounds at the start and on arrival. iTween drives both motions and
 * reports completion by calling this component's methods by name. Those handlers chain the second
 * scale step and end the effect by notifying onFinished and deactivating the object.
 */
using ST;
using UnityEngine;
using UnityEngine.UI;

public class StoryUnlockEffectController : MonoBehaviour
{
    public Image storyPiece;
    [Header("Move Setting")]
    public float timeMove = 2f;
    public Vector3 scale1 = new Vector3(0.2f,0.2f,0.2f);
    public Vector3 scale2 = new Vector3(0.4f,0.4f,0.4f);
    public Vector3 scale3 = new Vector3(0.1f,0.1f,0.1f);
    public System.Action onFinished;
    public iTween.EaseType easeType;

    public float midPoint;
    public Vector2 midPointDeltaX;
    [Header("Test")]
    public Sprite testSprite;
    public Vector3 testFromPosition;
    public Vector3 testToPosition;

    [ContextMenu("Test")]
    public void Test()
    {
        ShowUnlockEffect(testSprite, testFromPosition, testToPosition);
    }

    public void ShowUnlockEffect(Sprite icon, Vector3 fromPosition, Vector3 toPosition)
    {
        gameObject.SetActive(true);
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.storyPieceFly, 1f);
        storyPiece.sprite = icon;
        storyPiece.SetNativeSize();
        // Both ends take this object's z, so the icon travels in the effect's own plane.
        fromPosition.z = transform.position.z;
        toPosition.z = transform.position.z;
        storyPiece.transform.position = fromPosition;
        storyPiece.transform.localScale = scale1;
        // The middle point sits midPoint of the way along the straight line, shifted by a random X
        // in the midPointDeltaX range, so each flight bends differently.
        var randomOffsetX = new Vector3(Random.Range(midPointDeltaX.x, midPointDeltaX.y), 0, 0);
        Vector3[] itween_arr = {
            fromPosition,
            Vector3.Lerp(fromPosition, toPosition, midPoint) + randomOffsetX,
            toPosition
        };
        // The oncomplete strings must match the handler method names below exactly.
        iTween.MoveTo(storyPiece.gameObject, iTween.Hash("path", itween_arr, "time", timeMove, "easetype", easeType, "oncomplete", "OnMoveFinished", "oncompletetarget", gameObject));
        // Scaling is split: scale2 over the first third of timeMove, then scale3 over the
        // remaining two thirds. With timeMove 2 that is about 0.67s growing and 1.33s shrinking,
        // ending together with the move.
        iTween.ScaleTo(storyPiece.gameObject, iTween.Hash("time", timeMove / 3, "scale", this.scale2, "easetype", easeType, "oncomplete", "OnScaleToFinished1", "oncompletetarget", gameObject));
    }

    void OnScaleToFinished1()
    {
        iTween.ScaleTo(storyPiece.gameObject, iTween.Hash("time", timeMove / 3 * 2, "scale", scale3, "easetype", easeType));
    }

    void OnMoveFinished()
    {
        // Stops any tween still running on the piece before the object is hidden.
        iTween.Stop(storyPiece.gameObject);
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.storyPieceReach, 1f);
        Debug.Log("Unlock Effect Finished");
        onFinished?.Invoke();
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
    }
}
