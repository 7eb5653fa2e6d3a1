/*
 * Throws a mushroom to its destination; on landing it grows its collider and arms it, then
 * despawns after a delay. During flight the collider is shrunk to 0.4 and disabled. The move
 * tween's completion scales the collider to full size over 0.3 seconds. Only when that scale
 * finishes is the collider enabled and the selfDestructionTime countdown started.
 */
using System.Collections;
using UnityEngine;

public class PoisonuosMushroomController : BulletController {

	public Collider2D			myCollider				;
	public float				selfDestructionTime		;

	public override void SetUpMove (LeanTweenType _leanTweenType = LeanTweenType.notUsed) {
		if (!isInstalled)		{ return; }
		if (state != State.move) {
			state = State.move;

			myCollider.transform.localScale = new Vector3 (0.4f, 0.4f, 0f);
			myCollider.enabled				= false;

			// Adds up to half a unit of random sideways spread to the landing point.
			destination.x += UnityEngine.Random.Range (-0.5f, 0.5f);

			// Xác định tổng thời gian bay
			timeToMove = Vector2.Distance (new Vector2 (transform.position.x, transform.position.y), destination) / speed;
			if (_leanTweenType == LeanTweenType.notUsed) {
				moveTween = LeanTween.move (gameObject, destination, timeToMove)
							.setOnComplete (() => {
									LeanTween.scale ( myCollider.gameObject, new Vector3 (1f, 1f, 1f), 0.3f ).setEase ( LeanTweenType.easeOutBack ).setOnComplete (() => {
										myCollider.enabled				= true;
										StartCoroutine (DoActonWaitToSelfDestructionTime ());
									});
									moveTween = null;
								});
			} else {
				moveTween = LeanTween.move (gameObject, destination, timeToMove).setEase (_leanTweenType)
							.setOnComplete (() => {
								LeanTween.scale ( myCollider.gameObject, new Vector3 (1f, 1f, 1f), 0.3f ).setEase ( LeanTweenType.easeOutBack ).setOnComplete (() => {
									myCollider.enabled				= true;
									StartCoroutine (DoActonWaitToSelfDestructionTime ());
								});
								moveTween = null;
							});
			}

			StartCoroutine (EnableSprite ());
		}
	}

	private IEnumerator DoActonWaitToSelfDestructionTime () {
		yield return Yielders.Get (selfDestructionTime);
		SelfDestruction ();
	}
}
