/*
 * Moves a melee slash along with its target for at most selfDestructionTime seconds, then returns
 * it to the pool. SetUpFollow switches on the damage collider and starts the follow routine once.
 * The routine stops early if the target is gone or inactive. It also stops if the target leaves
 * the play area around the camera position, plus one unit, recorded in Awake.
 */
using System.Collections;
using UnityEngine;

// Đạn loại này thường xuất hiện ở đòn tấn công cận chiến ( VD : Kiếm,... )
public class SlashController : BulletController
{
	public GameObject	mainCollider;
	public float		selfDestructionTime;

	private SlashLauncher	mySlashLauncher;
	private Vector3			posCam;

	void Awake () {
		base.Awake 					();

		info.style					= BulletInfo.BulletStyle.slash;

		posCam						= Camera.main.transform.position;
	}

	public override void ResetData () {
		base.ResetData ();

		mainCollider.SetActive (false);
	}

	public override void SetUpFollow (GameObject _target, float _defaultAngle = -1)	 {
		if (!isInstalled)	{ return; }
		if (state != State.move) {
			state = State.move;
			styleMove = StyleMove.follow;

			targetLocked = _target;

			mainCollider.SetActive (true);

			// Starts the follow routine only when none is stored.
			if (actionFollowTarget == null) {
				actionFollowTarget = DoActionFollow ();
				StartCoroutine (actionFollowTarget);
			}
		}
	}

	private IEnumerator DoActionFollow () {
		float _time = 0;
		while (_time < selfDestructionTime) {
			yield return null;

			// Kiểm tra target
			if ( targetLocked == null || !targetLocked.activeSelf ) {
				break;
			}

			// Nếu ra khỏi khung nhìn
			Vector3 _pos = targetLocked.transform.position;
			if (_pos.x < posCam.x - Constant.sizeOfSceneGamePlay.x/2f - 1
				|| _pos.x > posCam.x + Constant.sizeOfSceneGamePlay.x/2f + 1
				|| _pos.y < posCam.y - Constant.sizeOfSceneGamePlay.y/2f - 1
				|| _pos.y > posCam.y + Constant.sizeOfSceneGamePlay.y/2f + 1)
				break;
			// Closes 20 * deltaTime of the remaining gap each frame, about a third at 60 fps. Lerp
			// clamps t at 1, so frames longer than 0.05 seconds snap onto the target.
			transform.position = Vector3.Lerp (transform.position, _pos, 20f * Time.deltaTime);

			_time += Time.deltaTime;
		}

		// Trở về pool
		SelfDestruction ();
	}
}
