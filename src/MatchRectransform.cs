using UnityEngine;

/// <summary>
/// Copies the target's position and size every frame. Run applies it once from the context menu.
/// </summary>
public class MatchRectransform : MonoBehaviour {

	public RectTransform target;

	RectTransform myRect;

	// Use this for initialization
	void Start () {
		// Cached once; Update depends on Start having run.
		myRect = (RectTransform)transform;
	}
	
	// Update is called once per frame
	void Update () {
		myRect.position = target.position;
		myRect.SetSize(target.GetSize());
	}

	[ContextMenu("Run")]
	public void Run() {
		// Reads transform directly so it also works when Start has not run, such as in edit mode.
		RectTransform rect = (RectTransform)transform;
		rect.position = target.position;
		rect.SetSize(target.GetSize());
	}
}
