/*
 * Moves a ray with a coroutine instead of a tween. On each physics step it turns by rotSpeed until
 * it has turned deltaRot degrees in total, then moves forward along its own up axis. It destroys
 * itself once it is more than one unit outside the camera view.
 */
using UnityEngine;
using System.Collections;

public class FrozenRayController : BulletController
{
    public float deltaRot;  //Goc quay khi ban

    public override void ResetData()
    {
        base.ResetData();
    }

    //Set up
    override public void SetUpMove(LeanTweenType _leanTweenType = LeanTweenType.notUsed)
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
        float _tmpDeltaRot = 0f;

        while (state == State.move)
        {
            yield return Yielders.FixedUpdate; 

            //Rotaion
            if (_tmpDeltaRot < deltaRot)
            {
                zAngle = transform.rotation.eulerAngles.z;
                zAngle += rotSpeed * Time.fixedDeltaTime;
                zAngle = zAngle % 360;
                transform.rotation = Quaternion.Euler(0, 0, zAngle);

                _tmpDeltaRot = _tmpDeltaRot + (Mathf.Abs(rotSpeed) * Time.fixedDeltaTime);
            }

            //Move
            Vector3 pos = transform.position;
            Vector3 velocity = new Vector3(0, speed * Time.fixedDeltaTime, 0);
            // Local up rotated into world space, so speed is in units per second along the ray's
            // facing.
            pos += transform.rotation * velocity;
            transform.position = pos;

            Vector3 camPos = Camera.main.transform.position;
            Vector2 sizeOfCam = Constant.SizeOfCamera();
            if (pos.x < camPos.x - sizeOfCam.x / 2 - 1 || pos.x > camPos.x + sizeOfCam.x / 2 + 1
                || pos.y < camPos.y - sizeOfCam.y / 2 - 1 || pos.y > camPos.y + sizeOfCam.y / 2 + 1)
            {
                SelfDestruction();
                yield break;
            }
        }
    }
}
