/*
 * Ignores the destination: every fixed step it turns myCompass by rotSpeed degrees per second and
 * moves along the compass's up at speed, tracing a circle. For example, rotSpeed 180 and speed 2
 * give one loop every 2 s, about 4 units round. The bullet is destroyed once it is more than one
 * unit outside the camera view.
 */
using UnityEngine;
using System.Collections;

public class BulletAutoRotateController : BulletController
{
	public override void SetUpMove(LeanTweenType _leanTweenType= default(LeanTweenType))
	{
		if (!isInstalled) 
		{
			return;
		}

		if (state != State.move) 
		{
			state = State.move;

			StartCoroutine(DoActionMove());
			StartCoroutine(EnableSprite());
		}
	}

	IEnumerator DoActionMove() 
	{
		// The camera position and size are read once, so the destruction bounds do not follow a
		// camera that moves later.
		Vector3 camPos = Camera.main.transform.position;
		Vector2 sizeOfCam = Constant.SizeOfCamera();

		Transform _thisTransform = transform;

		while (state == State.move) 
		{
			yield return Yielders.FixedUpdate;
			myCompass.transform.Rotate(0,0,rotSpeed * Time.fixedDeltaTime, Space.World);
			_thisTransform.Translate(myCompass.up * Time.fixedDeltaTime * speed ,Space.World);

			Vector3 myPos = _thisTransform.position;

			if (myPos.x < camPos.x-sizeOfCam.x/2 - 1 || myPos.x > camPos.x+sizeOfCam.x/2 + 1 || myPos.y < camPos.y-sizeOfCam.y/2 - 1 || myPos.y > camPos.y+sizeOfCam.y/2 + 1) 
			{
				SelfDestruction();
				yield break;
			}
		}
	}
}
