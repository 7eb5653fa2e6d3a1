/*
 * Drives one pooled projectile through its life. Install takes the speed and destination from a
 * gun; then SetUpMove tweens the bullet in a straight line to the destination, or SetUpFollow
 * steers it toward a target on each fixed step. The flight ends in SelfDestruction, which despawns
 * the bullet into the enemy or the player bullet pool. The pool's OnDespawned call runs ResetData
 * so the object can be installed again. isInstalled blocks a second Install and state blocks a
 * second start of movement until that reset.
 */
using System;
using System.Collections;
using UnityEngine;

public class BulletController : MonoBehaviour
{
    public enum State
    {
        none,
        move
    }

    public enum StyleMove
    {
        normal,
        follow
    }

    public BulletInfo info;

    [Header("My Direction")]
    public Transform compass;

    public float speed;
    public float rotSpeed;

    [Tooltip("-1: follow the target until it is gone")]
    public float timeFollowTarget = -1f;

    [Tooltip("Hidden until the bullet starts to move")]
    public GameObject mySprite;

    public Vector2 size;

    /// <summary>
    /// Runtime flight state, not serialized; ResetData returns these to none, normal and null.
    /// </summary>
    [NonSerialized] public State state;
    [NonSerialized] public StyleMove styleMove;
    [NonSerialized] public Action<GameObject> callbackHit;

    protected float zAngle;
    protected Vector3 destination;
    protected float timeToMove;
    protected LTDescr moveTween;
    protected GameObject targetLocked;

    protected IEnumerator actionEnableSprite;
    protected IEnumerator actionFollowTarget;
    protected IEnumerator actionWaitAndStopFollowingTarget;

    public Transform myCompass
    {
        get
        {
            return compass;
        }
    }

    public bool isInstalled { get; set; }

    public bool isBulletOfEnemy { get; set; }

    /// <summary>
    /// Falls back to the BulletInfo on the same object, and to its own transform as the compass,
    /// when these are unset.
    /// </summary>
    protected void Awake()
    {
        if (info == null)
        {
            info = GetComponent<BulletInfo>();
        }

        if (compass == null)
        {
            compass = transform;
        }

        ResetData();
    }

    /// <summary>
    /// Cancels the tracked tween and then every tween on the object, stops all coroutines, hides
    /// the sprite and clears isInstalled so the next Install takes effect.
    /// </summary>
    public virtual void ResetData()
    {
        StopAllCoroutines();
        if (moveTween != null)
        {
            LeanTween.cancel(gameObject, moveTween.uniqueId);
        }
        LeanTween.cancel(gameObject);
        moveTween = null;

        state = State.none;
        styleMove = StyleMove.normal;
        targetLocked = null;
        callbackHit = null;
        timeToMove = 0;

        actionEnableSprite = null;
        actionFollowTarget = null;
        actionWaitAndStopFollowingTarget = null;

        if (mySprite != null)
        {
            mySprite.SetActive(false);
        }

        if (info != null)
        {
            info.ResetData();
        }

        isInstalled = false;
    }

    public virtual void Install(GunController _gun, Vector2 _des)
    {
        if (!isInstalled)
        {
            // The cast makes this call pick the IGunController overload instead of this one.
            // canPenetrated is copied only on the first install.
            Install((IGunController)_gun, _des);
            if (info != null)
            {
                info.canPenetrated = _gun.canPenetrated;
            }
        }
    }

    public void Install(IGunController _gun, Vector2 _des)
    {
        if (!isInstalled)
        {
            // Example: a gun speed of 10 with speedOfBulletScale 1.5 gives 15 units per second.
            // The destination keeps the bullet's own z.
            speed = _gun.currentSpeedOfBullet * _gun.speedOfBulletScale;
            destination = new Vector3(_des.x, _des.y, transform.position.z);

            if (info != null)
            {
                info.Init(_gun);
            }

            isInstalled = true;
        }
    }

    public Vector2 GetSize()
    {
        return size;
    }

    public IEnumerator EnableSprite()
    {
        yield return null;
        if (mySprite != null)
        {
            mySprite.SetActive(true);
        }
        actionEnableSprite = null;
    }

    public virtual void SetUpMove(LeanTweenType _leanTweenType = LeanTweenType.notUsed)
    {
        if (!isInstalled)
        {
            return;
        }

        if (state != State.move)
        {
            state = State.move;
            styleMove = StyleMove.normal;

            // Flight time is distance over speed: 6 units at speed 15 takes 0.4 seconds, and a
            // speed of 0 or less gives 0. notUsed means no easing is set.
            timeToMove = speed > 0 ? Vector2.Distance(new Vector2(transform.position.x, transform.position.y), destination) / speed : 0;
            if (_leanTweenType == LeanTweenType.notUsed)
            {
                moveTween = LeanTween.move(gameObject, destination, timeToMove).setOnComplete(FinishMove);
            }
            else
            {
                moveTween = LeanTween.move(gameObject, destination, timeToMove).setEase(_leanTweenType).setOnComplete(FinishMove);
            }

            actionEnableSprite = EnableSprite();
            StartCoroutine(actionEnableSprite);
        }
    }

    /// <summary>
    /// Runs when the tween ends: adds the explosion effect when the bullet can explode, then
    /// despawns it.
    /// </summary>
    void FinishMove()
    {
        moveTween = null;
        if (info != null && info.canExplode)
        {
            info.AddEffectExplode(null);
        }
        SelfDestruction();
    }

    public virtual void SetUpFollow(GameObject _target, float _defaultAngle = -1)
    {
        if (!isInstalled)
        {
            return;
        }

        if (state != State.move)
        {
            state = State.move;
            styleMove = StyleMove.follow;
            targetLocked = _target;

            // -1 means keep the compass's current z angle, so an angle of exactly -1 cannot be
            // requested.
            zAngle = _defaultAngle != -1 ? _defaultAngle : compass.rotation.eulerAngles.z;
            compass.rotation = Quaternion.Euler(0, 0, zAngle);

            actionEnableSprite = EnableSprite();
            StartCoroutine(actionEnableSprite);

            actionFollowTarget = DoActionFollowTarget();
            StartCoroutine(actionFollowTarget);

            actionWaitAndStopFollowingTarget = DoActionWaitAndStopFollowingTarget();
            StartCoroutine(actionWaitAndStopFollowingTarget);
        }
    }

    IEnumerator DoActionFollowTarget()
    {
        while (state == State.move)
        {
            yield return Yielders.FixedUpdate;

            // Aims at the target while it is active. Once it is gone or inactive it is dropped for
            // good, and the bullet keeps its last heading.
            if (styleMove == StyleMove.follow && targetLocked != null && targetLocked.activeSelf)
            {
                Vector3 _dir = targetLocked.transform.position - compass.position;
                _dir.Normalize();
                // Subtracts 90 because the bullet flies along the compass's local up axis. A
                // target straight to the right gives Atan2 0, and zAngle -90 turns the up axis
                // toward the right.
                zAngle = Mathf.Atan2(_dir.y, _dir.x) * Mathf.Rad2Deg - 90;
            }
            else
            {
                targetLocked = null;
            }

            Quaternion _desiredRot = Quaternion.Euler(0, 0, zAngle);
            // A negative rotSpeed snaps to the heading; otherwise the turn is limited to rotSpeed
            // degrees per second.
            if (rotSpeed < 0)
            {
                compass.rotation = _desiredRot;
            }
            else
            {
                compass.rotation = Quaternion.RotateTowards(compass.rotation, _desiredRot, rotSpeed * Time.fixedDeltaTime);
            }

            Vector3 _pos = transform.position;
            _pos += compass.rotation * new Vector3(0, speed * Time.fixedDeltaTime, 0);
            transform.position = _pos;

            Vector3 _camPos = Camera.main.transform.position;
            Vector2 _sizeOfCam = Constant.SizeOfCamera();
            // Despawns once the bullet is more than one unit outside the camera view. With the
            // camera at x 0 and a view 10 wide, that is x above 6 or below -6.
            if (_pos.x < _camPos.x - _sizeOfCam.x / 2 - 1 || _pos.x > _camPos.x + _sizeOfCam.x / 2 + 1 || _pos.y < _camPos.y - _sizeOfCam.y / 2 - 1 || _pos.y > _camPos.y + _sizeOfCam.y / 2 + 1)
            {
                actionFollowTarget = null;
                SelfDestruction();
                yield break;
            }
        }

        actionFollowTarget = null;
    }

    protected IEnumerator DoActionWaitAndStopFollowingTarget()
    {
        // A negative timeFollowTarget follows for the whole flight.
        if (timeFollowTarget < 0)
        {
            actionWaitAndStopFollowingTarget = null;
            yield break;
        }

        yield return Yielders.Get(timeFollowTarget);

        // After the wait, the follow loop keeps flying straight on the last heading.
        styleMove = StyleMove.normal;
        targetLocked = null;
        actionWaitAndStopFollowingTarget = null;
    }

    public virtual void SelfDestruction()
    {
        // Returns for an inactive object. Otherwise isBulletOfEnemy chooses the pool, and the
        // bullet is parented under the matching GamePlayManager pool object.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (isBulletOfEnemy)
        {
            PathologicalGames.PoolManager.Pools["BulletsOfEnemy"].Despawn(gameObject.transform, GamePlayManager.instance.poolBulletsOfEnemy.transform);
        }
        else
        {
            PathologicalGames.PoolManager.Pools["BulletsOfPlayer"].Despawn(gameObject.transform, GamePlayManager.instance.poolBulletsOfPlayer.transform);
        }
    }

    protected void OnDespawned()
    {
        ResetData();
    }
}
