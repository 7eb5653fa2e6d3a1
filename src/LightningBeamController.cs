/*
 * Draws a straight beam between a start and an end point, puts a damage collider at the hit, and
 * fires a row of child LightningController bolts along it. The required order is Install, then
 * SetUpLightning. Install is accepted once, until ResetData runs on despawn. SetUpLightning picks
 * anchors and end points, then starts two coroutines that share startAnchor, endAnchor and the
 * destination fields. One keeps the beam, effects and collider tracking each fixed step. The other
 * activates the children one per step, waits until all have switched themselves off, then despawns
 * this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightningBeamController : MonoBehaviour
{
	public enum State {
		none,
		lightning,
	}
	private State currentState;

	public LineRenderer							lightningAhead;
	public List<LightningController>			listLighting;
	public BulletInfo							info;
	public GameObject							mainCollider;
	public GameObject							effStartAnchor;
	public GameObject							effEndAnchor;


	private Transform		startAnchor;
	private Transform		endAnchor;

	private LayerMask		layerMaskOfTarget;

	private float			rangeShot;
	private float			widthLightning;

	/// <summary>
	/// The collider goes to the hit object's position. The drawn beam end keeps that y but uses
	/// this object's x, so the line stays vertical in world x.
	/// </summary>
	private Vector3			destinationOfMainCollider;
	private Vector3			destinationOfLightning;

	private GunController	myGun;
	private bool			isInstalled;
	private bool			shotAhead;

	void Awake () {
		info.style					= BulletInfo.BulletStyle.lightning;
	}

	/// <summary>
	/// Coroutines stop first so the tracking loops cannot write positions after the fields are
	/// cleared.
	/// </summary>
	private void ResetData () {
		StopAllCoroutines ();

		currentState	= State.none;

		for (int _indexLighting = 0; _indexLighting < listLighting.Count; _indexLighting++) {
			listLighting[_indexLighting].gameObject.SetActive (false);
		}
		startAnchor					= endAnchor					= null;

		mainCollider.SetActive		(false);

		info.ResetData				();
		myGun						= null;
		shotAhead					= false;
		lightningAhead.SetVertexCount(0);

		isInstalled					= false;
	}

	/// <summary>
	/// Calls are ignored after the first until ResetData runs. _des becomes a Vector3 with z 0 and
	/// is the fallback end when no raycast hits.
	/// </summary>
	public void Install (GunController _gun, Vector2 _des, float _rangeShot, float _widthLightning, LayerMask _layerMaskOfTarget) {
		if (!isInstalled) {
			currentState				= State.none;

			layerMaskOfTarget			= _layerMaskOfTarget;

			destinationOfMainCollider	= _des;
			destinationOfLightning		= _des;

			// Hiệu chỉnh thông số
			rangeShot					= _rangeShot;
			widthLightning				= _widthLightning;

			myGun						= _gun;

			// Thiết lập thông số cho Bullet Info
			if (info						!= null) {
				info.Init				( myGun );

				// Reset after Init, because Init copies the gun's flag.
				info.hasCheckedShotMiss = false;
			}

			isInstalled					= true;
		}
	}

	public Coroutine CheckIfGunPauseOrStopShot () {
		return StartCoroutine (DoActionCheckIfGunPauseOrStopShot ());
	}

	/// <summary>
	/// Ends when this object is inactive, the gun is cleared, or the gun stops shooting. Clearing
	/// startAnchor makes the tracking loop draw the start from this object's position from then on.
	/// </summary>
	private IEnumerator DoActionCheckIfGunPauseOrStopShot () {
		while (gameObject.activeSelf && myGun != null) {
			yield return null;

			if (!myGun.canShot) {
				startAnchor = null;
				break;
			}
		}
	}


	public void SetUpLightning (Transform _startAnchor = null, Transform _endAnchor = null) {
		if (!isInstalled) {
			return;
		}
		if (currentState != State.lightning) {
			currentState = State.lightning;

			startAnchor 	= _startAnchor;
			endAnchor 		= _endAnchor;

			// Trường hợp bắn thẳng
			if (startAnchor == null && endAnchor == null) {
				RaycastHit2D ray	= Physics2D.Raycast ( transform.position, transform.up, rangeShot, layerMaskOfTarget );
				if ((bool)ray && ray.distance > 0) {
					destinationOfMainCollider	= ray.transform.position;
					destinationOfLightning		= destinationOfMainCollider;
					destinationOfLightning.x	= transform.position.x;

					// Cập nhật khoảng cách hiện tại đến mục tiêu
					rangeShot 					= Vector2.Distance (transform.position, destinationOfLightning);

					mainCollider.transform.position = destinationOfMainCollider;
					mainCollider.SetActive (true);
				}
				// Target
				if (!effStartAnchor.activeSelf) {
					effStartAnchor.SetActive (true);
				}
				effStartAnchor.transform.position = transform.position;
				// Tail
				if (!effEndAnchor.activeSelf) {
					effEndAnchor.SetActive (true);
				}
				effEndAnchor.transform.position = destinationOfLightning;

				// The start and end effects become the anchors. The tracking loop copies each
				// anchor to itself, so the start stays where it is placed here.
				startAnchor 	= effStartAnchor.transform;
				endAnchor		= effEndAnchor.transform;

				// Ahead mode makes the tracking loop raycast again every step.
				shotAhead 		= true;
			} else {
				// Target
				if (startAnchor != null) {
					if (!effStartAnchor.activeSelf) {
						effStartAnchor.SetActive (true);
					}
					effStartAnchor.transform.position = startAnchor.position;
				} else {
					if (!effStartAnchor.activeSelf) {
						effStartAnchor.SetActive (true);
					}
					effStartAnchor.transform.position = transform.position;

					// With no start anchor the start effect marks this object's position and
					// becomes the anchor, which freezes the start point there.
					startAnchor = effStartAnchor.transform;
				}
				// Tail
				if (endAnchor != null) {
					if (!effEndAnchor.activeSelf) {
						effEndAnchor.SetActive (true);
					}
					effEndAnchor.transform.position = endAnchor.position;

					destinationOfMainCollider 	= endAnchor.position;
					destinationOfLightning		= destinationOfMainCollider;
					destinationOfLightning.x	= transform.position.x;
				} else {
					RaycastHit2D ray	= Physics2D.Raycast ( transform.position, transform.up, rangeShot, layerMaskOfTarget );
					if ((bool)ray && ray.distance > 0) {
						destinationOfMainCollider	= ray.transform.position;
						destinationOfLightning		= destinationOfMainCollider;
						destinationOfLightning.x	= transform.position.x;
					}

					if (!effEndAnchor.activeSelf) {
						effEndAnchor.SetActive (true);
					}
					effEndAnchor.transform.position = destinationOfLightning;

					endAnchor 		= effEndAnchor.transform;

					shotAhead 		= true;
				}

				// Cập nhật khoảng cách hiện tại đến mục tiêu
				rangeShot = Vector2.Distance (startAnchor.position, endAnchor.position);

				mainCollider.transform.position = destinationOfMainCollider;
				mainCollider.SetActive (true);
			}

			lightningAhead.SetVertexCount (2);
			lightningAhead.SetPosition (0, startAnchor.position);
			lightningAhead.SetPosition (1, endAnchor.position);

			// A width of -1 keeps the LineRenderer's own width.
			if (widthLightning != -1) {
				lightningAhead.SetWidth (widthLightning, widthLightning);
			}
			lightningAhead.sortingLayerName = "Effect";
			lightningAhead.sortingOrder		= 0;

			StartCoroutine (DoActionLightning ());
			StartCoroutine (DoActionTransformEffectAndMainCollider ());
		}
	}


	/// <summary>
	/// Each pass moves the start to its anchor, then chooses the tail from one of three cases. In
	/// ahead mode it raycasts again and moves the end effect on a hit; on a miss it keeps the last
	/// end. With a given end anchor it follows that transform. With neither, it places the end once
	/// and exits.
	/// </summary>
	private IEnumerator DoActionTransformEffectAndMainCollider () {
		while (currentState == State.lightning) {
			// Trường hợp ban thẳng
			if (startAnchor == null && endAnchor == null) {
				if (effStartAnchor.activeSelf) {
					effStartAnchor.transform.position = transform.position;
				}
				if (effEndAnchor.activeSelf) {
					effEndAnchor.transform.position = destinationOfLightning;
				}
				if (mainCollider.activeSelf) {
					mainCollider.transform.position = destinationOfMainCollider;
				}
				lightningAhead.SetPosition (0, transform.position);
				lightningAhead.SetPosition (1, destinationOfLightning);
				yield break;
			}

			// Target
			if (startAnchor != null) {
				if (effStartAnchor.activeSelf) {
					effStartAnchor.transform.position = startAnchor.position;
				}

				lightningAhead.SetPosition (0, startAnchor.position);
			} else {
				if (effStartAnchor.activeSelf) {
					effStartAnchor.transform.position = transform.position;
				}

				lightningAhead.SetPosition (0, transform.position);
			}

			// Tail
			if (shotAhead) {
				RaycastHit2D ray	= Physics2D.Raycast ( transform.position, transform.up, rangeShot, layerMaskOfTarget );
				if ((bool)ray && ray.distance > 0) {
					destinationOfMainCollider	= ray.transform.position;
					destinationOfLightning		= destinationOfMainCollider;
					destinationOfLightning.x	= transform.position.x;

					effEndAnchor.transform.position = destinationOfLightning;

					endAnchor					= effEndAnchor.transform;
				}

				lightningAhead.SetPosition (1, endAnchor.position);

				// Ahead mode waits a frame here and also for the fixed update at the bottom of the
				// loop.
				yield return null;
			} else if ( endAnchor != null ) {
				if (effEndAnchor.activeSelf) {
					effEndAnchor.transform.position = endAnchor.position;
				}

				destinationOfMainCollider 	= endAnchor.position;
				destinationOfLightning		= destinationOfMainCollider;
				destinationOfLightning.x	= transform.position.x;

				lightningAhead.SetPosition (1, endAnchor.position);
			} else {
				if (effEndAnchor.activeSelf) {
					effEndAnchor.transform.position = destinationOfLightning;
				}
				if (mainCollider.activeSelf) {
					mainCollider.transform.position = destinationOfMainCollider;
				}
				lightningAhead.SetPosition (1, destinationOfLightning);
				yield break;
			}

			// Hiệu chỉnh vị trí đạn bắn
			if (mainCollider.activeSelf) {
				if (endAnchor != null) {
					mainCollider.transform.position = endAnchor.position;
				} else {
					mainCollider.transform.position = destinationOfMainCollider;
				}
			}

			yield return Yielders.FixedUpdate;
		}
	}

	/// <summary>
	/// Stage 1 activates, installs and starts one child per fixed step, stopping early if the state
	/// leaves lightning. Each child is given the current destination, range and anchors. Stage 2
	/// polls until every child is inactive; each child deactivates itself after its fade. An empty
	/// list despawns at once.
	/// </summary>
	private IEnumerator DoActionLightning () {
		int _tmpIndex = 0;
		// Stage 1 : Create Many Lighting Lighting
		while (currentState == State.lightning && _tmpIndex < listLighting.Count) {
			listLighting [_tmpIndex].gameObject.SetActive (true);

			listLighting [_tmpIndex].Install		( destinationOfLightning, rangeShot, widthLightning );
			listLighting [_tmpIndex].SetUpLightning ( startAnchor, endAnchor );

			_tmpIndex++;
			yield return Yielders.FixedUpdate;
		}

		// Stage 2 : Waiting for destroy
		while (true) {
			bool _canDestroy = true;
			for (int _indexLighting = 0; _indexLighting < listLighting.Count; _indexLighting++) {
				if ( listLighting [_indexLighting].gameObject.activeSelf ) {
					_canDestroy = false;

					break;
				}
			}
			if (_canDestroy) {
				break;
			}
			yield return Yielders.FixedUpdate;
		}
		SelfDestruction ();
	}

	/// <summary>
	/// The active check prevents a second despawn. The pool and parent are chosen by
	/// isBulletOfEnemy, which the spawner sets.
	/// </summary>
	public void SelfDestruction () {
		if (!gameObject.activeSelf) {
			return;
		}
		if (isBulletOfEnemy) {
			PathologicalGames.PoolManager.Pools ["BulletsOfEnemy"].Despawn (gameObject.transform, GamePlayManager.instance.poolBulletsOfEnemy.transform);
		} else {
			PathologicalGames.PoolManager.Pools ["BulletsOfPlayer"].Despawn (gameObject.transform, GamePlayManager.instance.poolBulletsOfPlayer.transform);
		}
	}

	protected void OnSpawned () {
		
	}

	/// <summary>
	/// Runs when the pool despawns this object, so a respawned beam needs Install again.
	/// </summary>
	protected void OnDespawned () {
		ResetData ();
	}

	public bool isBulletOfEnemy {
		get; set;
	}
}
