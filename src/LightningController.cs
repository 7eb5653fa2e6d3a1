using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This draws a jagged line of numOfSegments points and fades its alpha each frame. It deactivates
/// itself once the alpha reaches 0.
/// </summary>
public class LightningController : MonoBehaviour
{
	public enum State {
		none,
		lighting,
	}
	private State currentState;

	public LineRenderer lineRenderer;
	public int numOfSegments = 12;
	public float radius = 0.5f;

	public Color colour = new Color ( 0, 128f/255f, 1, 1 );

	private Transform		startAnchor;
	private Transform		endAnchor;

	private Vector3			destination;
	private Quaternion		tmpRot;
	private float			range		= 12;

	private bool			isInstalled;

	void Awake () {
		// The inspector colour is kept so OnDisable can restore the full alpha for reuse.
		saveColour = colour;
	}

	/// <summary>
	/// Deactivation resets state and isInstalled, so the next Install and SetUpLightning take
	/// effect.
	/// </summary>
	void OnDisable () {
		lineRenderer.SetVertexCount (0);

		currentState	= State.none;
		colour			= saveColour;

		startAnchor		= endAnchor = null;

		isInstalled		= false;
	}

	public void Install (Vector3 _des, float _range, float _widthLighning = -1) {
		if (!isInstalled) {
			destination = _des;
			range		= _range;

			// A width of -1 leaves the current line width unchanged.
			if (_widthLighning != -1) {
				lineRenderer.SetWidth (_widthLighning, _widthLighning);
			}

			isInstalled = true;
		}
	}

	public void SetUpLightning (Transform _startAnchor = null, Transform _endAnchor = null)  {
		if (!isInstalled) {
			return;
		}
		if (currentState != State.lighting) {
			currentState = State.lighting;

			startAnchor 	= _startAnchor;
			endAnchor 		= _endAnchor;

			Vector3 _startPoint = transform.position;

			if (startAnchor != null) {
				_startPoint = startAnchor.position;
			}
			if (endAnchor != null) {
				destination	= endAnchor.position;
			}

			// Tạo tia sét
			lineRenderer.SetVertexCount (numOfSegments);
			if (startAnchor != null || endAnchor != null) {
				DrawLightningWithAnchorPoint (_startPoint, destination);
			} else {
				DrawLightningWithoutAnchorPoint ();
			}

			lineRenderer.sortingLayerName 	= "Effect";
			lineRenderer.sortingOrder		= 0;

			StartCoroutine (DoActionLightning ());
		}
	}

	private void DrawLightningWithoutAnchorPoint () {
		tmpRot = transform.rotation;

		lineRenderer.SetPosition (0, transform.position);

		Vector3 pos = Vector3.zero;

		float segment = range/(numOfSegments - 1);

		Vector3 ran = Vector3.zero;

		float currentSegment = 0;

		// Only the interior points get jitter. The first and last points are set exactly.
		for(int i = 1; i < (numOfSegments - 1); i ++){

			// Record the position where we want this point
			pos = transform.position;

			currentSegment = i * segment;

			// Use the random variable to generate a randon vecter3 value within our chosen range
		    ran = new Vector3(UnityEngine.Random.Range (-radius, radius), currentSegment, 0.0f);

			// Add that pos and that ran together and then apply the rotation
			pos += tmpRot * ran;

			// Apply the position to moment to our line so it is drawn out
			lineRenderer.SetPosition(i, pos);

		}

		lineRenderer.SetPosition (numOfSegments - 1, destination);
	}

	private void DrawLightningWithAnchorPoint (Vector3 _startPoint, Vector3 _endPoint) {
		range 					= Vector2.Distance (_startPoint, _endPoint);
		Vector3 direction 		= _endPoint - _startPoint;
		direction.Normalize		( );
		// Points advance along local y, so 90° is subtracted from the Atan2 angle. A direction of
		// (0, 1) gives 90 - 90 = 0, which means no rotation.
		float rotationAngle 	= Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg - 90;
		tmpRot 					= Quaternion.Euler (0f, 0f, rotationAngle);

		Vector3 _tmpStartPointZ = _startPoint;
		// All points take this transform's z, so the line sits at one depth.
		_tmpStartPointZ.z		= transform.position.z;
		Vector3 _tmpEndPointZ 	= _endPoint;
		_tmpEndPointZ.z 		= transform.position.z;

		lineRenderer.SetPosition (0, _tmpStartPointZ);

		Vector3 pos = Vector3.zero;

		float segment = range/(numOfSegments - 1);

		Vector3 ran = Vector3.zero;

		float currentSegment = 0;

		for(int i = 1; i < (numOfSegments - 1); i ++){

			// Record the position where we want this point
			pos 		= _startPoint;
			pos.z		= transform.position.z;

			currentSegment = i * segment;

			// Use the random variable to generate a randon vecter3 value within our chosen range
			ran = new Vector3(UnityEngine.Random.Range (-radius, radius), currentSegment, 0.0f);

			// Add that pos and that ran together and then apply the rotation
			pos += tmpRot * ran;

			// Apply the position to moment to our line so it is drawn out
			lineRenderer.SetPosition(i, pos);
		}
		lineRenderer.SetPosition	(numOfSegments - 1, _tmpEndPointZ);
	}

	private IEnumerator DoActionLightning () {
		while (currentState == State.lighting) {
			if (startAnchor != null || endAnchor != null) {
				// Hiệu chỉnh lại khoảng cách giữa Anchor 1 và Anchor 2
				if (startAnchor != null && endAnchor != null) {
					// The line is redrawn only when the points are more than 0.1 apart. Otherwise
					// the previous shape stays.
					if (Vector2.Distance (startAnchor.position, endAnchor.position) > 0.1f) {
						// Cập nhật lại vị trí Destination
						destination = endAnchor.position;

						// Vẽ mô hình
						DrawLightningWithAnchorPoint (startAnchor.position, endAnchor.position);
					}
				} else if (startAnchor != null && endAnchor == null) {	// Hiệu chỉnh lại khoảng cách giữa Anchor 1 và Anchor 2
					if (Vector2.Distance (startAnchor.position, destination) > 0.1f) {
						// Vẽ mô hình
						DrawLightningWithAnchorPoint (startAnchor.position, destination);
					}
				} else if (startAnchor == null && endAnchor != null) {
					if ( Vector2.Distance ( transform.position, endAnchor.position ) > 0.1f ) {
						// Cập nhật lại vị trí Destination
						destination = endAnchor.position;


						// Vẽ mô hình
						DrawLightningWithAnchorPoint (transform.position, endAnchor.position);
					}
				}
			}

			// Chỉnh màu của tia chớp dần về 0 ( Transparent )
			Color _tmpC 	= colour;

			// Giảm độ Alpha
			colour.a 		-= 10 * Time.fixedDeltaTime;

			// Chỉnh lại màu sắc của lineRenderer
			lineRenderer.SetColors (_tmpC, colour);

			// Kiểm tra alpha == 0
			if (colour.a <= 0) {
				break;
			}

			yield return null;
		}
		// LightningBeamController waits on this deactivation before it despawns.
		gameObject.SetActive (false);
	}

	public Color saveColour {
		get; set;
	}
}
