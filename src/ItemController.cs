/*
 * Base behaviour for pooled pickup items. Install sends the item to a start point with a tween, or
 * lets it move on its own, and then CheckMyCollider polls each frame for leaving the play area and
 * for overlaps with the colliders in the physics controller's list. Touching a Player-tagged
 * collider hands collection to XuLyAnItem, which subclasses override. Touching a MagnetAura
 * switches the item to absorption, and SetUpAutoFollow steers it toward a target. The state field
 * decides which movement coroutine keeps looping, physicScale is zeroed whenever code moves the
 * item by hand, and despawning resets the item for reuse.
 */
using System.Collections;
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class ItemController : MonoBehaviour
{


    public Transform myTransform;


    public GameObject effectCollectedPrefab;

    public int goldBonus;

    public int scoreBonus;

    protected State state;

    public MyPhysic2DController myPhysic2DController;


    public Animator myAnimator;

    /// <summary>
    /// Rotated toward the target on each follow step; the item moves along this object's local up
    /// axis, so all steering comes from its rotation.
    /// </summary>
    public Transform compassObject;

    /// <summary>
    /// Set by Install and cleared by ResetData; while true, further Install calls return at once,
    /// and SetUpAutoFollow and SetUpAbsorbed do nothing while it is false.
    /// </summary>
    protected bool isInstalled = false;

    [System.NonSerialized] public bool canBeCollected;

    /// <summary>
    /// Units per second along the compass up axis while following, recomputed as scene height
    /// divided by distance, so the item speeds up as it closes in.
    /// </summary>
    private float speedFollow;

    float distanceToTarget;

    Vector3 defaultDes;

    protected Transform target;

    public enum State
    {
        none,
        follow,
        absorbed,
    }

    /// <summary>
    /// Called from OnDespawned; StopAllCoroutines ends any collision, follow or absorb loop started
    /// on this behaviour, and clearing isInstalled lets Install run again on the next spawn.
    /// </summary>
    public virtual void ResetData()
    {
        isInstalled = false;
        target = null;
        state = State.none;
        defaultDes = Vector3.zero;
        if (myAnimator != null)
        {
            myAnimator.speed = 1;
        }

        StopAllCoroutines();
    }


    /// <summary>
    /// Install item nhay ra tu obj
    /// </summary>
    public virtual void Install(Vector3 _moveToFirstPoint, List<MyCollider2D> _colliderNeedToCheck = null)
    {
        if (isInstalled)
            return;
        isInstalled = true;
        canBeCollected = true;

        // The physics controller's list is reused across spawns, cleared rather than replaced,
        // then filled with a copy of the given colliders, so later changes to the caller's list do
        // not reach it.
        if (myPhysic2DController.colliderNeedToCheck == null)
        {
            myPhysic2DController.colliderNeedToCheck = new List<MyCollider2D>();
        }
        else
        {
            myPhysic2DController.colliderNeedToCheck.Clear();
        }

        if (_colliderNeedToCheck != null)
        for (var i = 0; i < _colliderNeedToCheck.Count; i++)
        {
            myPhysic2DController.colliderNeedToCheck.Add(_colliderNeedToCheck[i]);
        }

        myPhysic2DController.mass = Random.Range(0.4f, 0.8f);

        // Vector3.zero means no launch point was given; a real point exactly at the origin is
        // handled the same way.
        if (_moveToFirstPoint == Vector3.zero)
        {
            // An item overlapping a side edge gets a point just inside it at its current height,
            // e.g. scene width 10 and collider width 1 give x = -4.5.
            if (transform.position.x - myPhysic2DController.myCollider.rect.width / 2 <= -Constant.sizeOfSceneGamePlay.x / 2)
            {

                _moveToFirstPoint.x = -Constant.sizeOfSceneGamePlay.x / 2 + myPhysic2DController.myCollider.rect.width / 2;
                _moveToFirstPoint.y = transform.position.y;

            }
            else if (transform.position.x + myPhysic2DController.myCollider.rect.width / 2 >= Constant.sizeOfSceneGamePlay.x / 2)
            {
                _moveToFirstPoint.x = Constant.sizeOfSceneGamePlay.x / 2 - myPhysic2DController.myCollider.rect.width / 2;
                _moveToFirstPoint.y = transform.position.y;
            }

            if (_moveToFirstPoint == Vector3.zero)
            {
                StartCoroutine(CheckMyCollider());
            }
            else
            {
                const float Speed = 8;

                // Physics is scaled to zero for the tween and restored in the completion callback,
                // which is also where the collision checks start.
                myPhysic2DController.physicScale.x = 0;
                myPhysic2DController.physicScale.y = 0;
                // Duration is distance over Speed, e.g. 4 units at 8 take 0.5 seconds.
                LeanTween.move(gameObject, _moveToFirstPoint, Vector2.Distance(_moveToFirstPoint, transform.position) / Speed).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
                {
                    myPhysic2DController.physicScale.x = 1;
                    myPhysic2DController.physicScale.y = 1;
                    StartCoroutine(CheckMyCollider());
                });
            }
        }
        else
        {
            const float Speed = 8;

            myPhysic2DController.physicScale.x = 0;
            myPhysic2DController.physicScale.y = 0;

            if (_moveToFirstPoint.x - myPhysic2DController.myCollider.rect.width / 2 <= -Constant.sizeOfSceneGamePlay.x / 2)
            {
                _moveToFirstPoint.x = -Constant.sizeOfSceneGamePlay.x / 2 + myPhysic2DController.myCollider.rect.width / 2;
            }
            else if (_moveToFirstPoint.x + myPhysic2DController.myCollider.rect.width / 2 >= Constant.sizeOfSceneGamePlay.x / 2)
            {
                _moveToFirstPoint.x = Constant.sizeOfSceneGamePlay.x / 2 - myPhysic2DController.myCollider.rect.width / 2;
            }

            LeanTween.move(gameObject, _moveToFirstPoint, Vector2.Distance(_moveToFirstPoint, transform.position) / Speed).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
            {
                myPhysic2DController.physicScale.x = 1;
                myPhysic2DController.physicScale.y = 1;
                StartCoroutine(CheckMyCollider());
            });
        }
    }


    /// <summary>
    /// Polls once per frame until a collection callback sets isBreak, or until the item leaves the
    /// play area, in which case it despawns.
    /// </summary>
    public virtual IEnumerator CheckMyCollider()
    {
        bool isBreak = false;
        bool isDestroy = false;
        while (!isBreak)
        {
            yield return null;
            // Out of bounds means more than 1 unit past the bottom or past either side edge of the
            // scene area.
            if (myTransform.position.y + myPhysic2DController.myCollider.rect.y < -Constant.sizeOfSceneGamePlay.y / 2 - 1)
            {
                isDestroy = true;
                break;
            }

            if (myTransform.position.x + myPhysic2DController.myCollider.rect.x +
                myPhysic2DController.myCollider.rect.width / 2 < -Constant.sizeOfSceneGamePlay.x / 2 - 1)
            {
                isDestroy = true;
                break;
            }

            if (myTransform.position.x + myPhysic2DController.myCollider.rect.x -
                myPhysic2DController.myCollider.rect.width / 2 > Constant.sizeOfSceneGamePlay.x / 2 + 1)
            {
                isDestroy = true;
                break;
            }


            for (int i = 0; i < myPhysic2DController.colliderNeedToCheck.Count; i++)
            {
                if (myPhysic2DController.colliderNeedToCheck[i] == null)
                {
                    // Destroyed colliders are dropped, and i is stepped back so the entry shifted
                    // into this slot is not skipped.
                    myPhysic2DController.colliderNeedToCheck.RemoveAt(i);
                    i--;
                }
                else if ((myPhysic2DController.colliderNeedToCheck[i] != null) && myPhysic2DController.colliderNeedToCheck[i].gameObject.activeSelf 
                                                                               && (myPhysic2DController.myCollider.IsOverLap(myPhysic2DController.colliderNeedToCheck[i])))
                {
                    if (myPhysic2DController.colliderNeedToCheck[i].CompareTag("Player"))
                    {
                        if (GamePlayManager.instance.playerManager.mountController != null)
                        {
                            // The loop only ends if the override invokes the callback, which the
                            // base XuLyAnItem never does; break stops scanning for this frame
                            // either way.
                            XuLyAnItem(GamePlayManager.instance.playerManager.mountController,
                           () => { isBreak = true; });
                            
                            break;
                        }
                    }
                    else if (myPhysic2DController.colliderNeedToCheck[i].CompareTag("MagnetAura"))
                    {
                        // Following items are never absorbed, and SetUpAbsorbed ignores repeated
                        // calls once absorbed; the loop keeps running so the item can still reach
                        // the player.
                        if (state != State.follow)
                        {
                            SetUpAbsorbed(myPhysic2DController.colliderNeedToCheck[i].transform.parent);
                            break;
                        }

                    }
                }

            }
        }

        if (isDestroy)
        {
            SelfDestruction();
        }
    }

    public void SetTartgetAgain(Transform _obj)
    {
        target = _obj;
    }

    /// <summary>
    /// Only acts on an installed item that is not already following; physics is scaled to zero
    /// because the coroutine moves the item itself.
    /// </summary>
    public void SetUpAutoFollow(Transform obj)
    {
        if (!isInstalled)
            return;
        if (state != State.follow)
        {
            state = State.follow;
            target = obj;
            if (target != null)
            {
                distanceToTarget = Vector2.Distance(target.position, myTransform.position);
            }
            else
            {
                // With no target the distance is measured to defaultDes, which is Vector3.zero
                // until the follow loop chooses a point.
                distanceToTarget = Vector2.Distance(defaultDes, myTransform.position);
            }

            // Speed is scene height over distance, e.g. height 10 and distance 5 give 2 units per
            // second.
            speedFollow = Constant.sizeOfSceneGamePlay.y / distanceToTarget;


            myPhysic2DController.physicScale.x = 0;
            myPhysic2DController.physicScale.y = 0;
            StartCoroutine(DoActionAutoFollow());
        }
    }

    private IEnumerator DoActionAutoFollow()
    {
        while (state == State.follow)
        {
            yield return Yielders.FixedUpdate;
            if (target != null)
            {
                Vector3 dir = target.position - compassObject.position;
                dir.Normalize();

                // Atan2 measures from +x while the item moves along the compass's up axis, hence
                // minus 90; a target straight above gives 0.
                float zAngle = Mathf.Atan2(dir.y, dir.x) * 180 / Mathf.PI - 90;
                Quaternion desiredRot = Quaternion.Euler(0, 0, zAngle);
                // Turning is capped at 480 degrees per second, so the path curves toward the
                // target instead of snapping to it.
                compassObject.rotation = Quaternion.RotateTowards(compassObject.rotation, desiredRot,
                    480 * Time.fixedDeltaTime);

                Vector3 _pos = myTransform.position;

                Vector3 velocity = new Vector3(0, speedFollow * Time.fixedDeltaTime, 0);

                _pos += (compassObject.rotation * velocity);

                myTransform.position = _pos;

                distanceToTarget = Vector2.Distance(target.position, myTransform.position);
                distanceToTarget = Mathf.Clamp(distanceToTarget, 0.1f, distanceToTarget);


                speedFollow = Constant.sizeOfSceneGamePlay.y / distanceToTarget;

                if (myAnimator != null)
                {
                    // Animation runs at normal speed from half the scene height away and faster
                    // closer in, e.g. 3 at distance 1, scaled by timeScale.
                    if (distanceToTarget >= Constant.sizeOfSceneGamePlay.y / 2)
                    {
                        myAnimator.speed = 1 * Time.timeScale;
                    }
                    else
                    {
                        myAnimator.speed = 3 * Time.timeScale / distanceToTarget;
                    }
                }
            }
            else
            {
                if (defaultDes == Vector3.zero)
                {
                    // With no target, the item heads for a point straight below at y equal to
                    // minus the scene height, chosen once.
                    defaultDes = new Vector3(myTransform.position.x, -Constant.sizeOfSceneGamePlay.y, myTransform.position.z);
                    if (myAnimator != null)
                    {
                        myAnimator.speed = 1 * Time.timeScale;
                    }
                }
                Vector3 dir = defaultDes - compassObject.position;
                dir.Normalize();

                float zAngle = Mathf.Atan2(dir.y, dir.x) * 180 / Mathf.PI - 90;
                Quaternion desiredRot = Quaternion.Euler(0, 0, zAngle);
                compassObject.rotation = Quaternion.RotateTowards(compassObject.rotation, desiredRot,
                    480 * Time.fixedDeltaTime);

                Vector3 _pos = myTransform.position;

                Vector3 velocity = new Vector3(0, speedFollow * Time.fixedDeltaTime, 0);

                _pos += (compassObject.rotation * velocity);

                myTransform.position = _pos;

                distanceToTarget = Vector2.Distance(defaultDes, myTransform.position);
                distanceToTarget = Mathf.Clamp(distanceToTarget, 0.1f, distanceToTarget);


                speedFollow = Constant.sizeOfSceneGamePlay.y / distanceToTarget;
            }
        }
    }

    /// <summary>
    /// Needs an installed, collectable item; once absorbed, later calls are ignored.
    /// </summary>
    public void SetUpAbsorbed(Transform obj)
    {
        if (!isInstalled)
            return;
        if (!canBeCollected)
            return;

        if (state != State.absorbed)
        {
            state = State.absorbed;
            target = obj;

            myPhysic2DController.physicScale.x = 0;
            myPhysic2DController.physicScale.y = 0;
            StartCoroutine(DoActionAbsorbed());
        }
    }

    protected IEnumerator DoActionAbsorbed()
    {
        while (state == State.absorbed)
        {
            yield return Yielders.FixedUpdate;
            if (target != null)
            {
                // Moves 12 * fixedDeltaTime of the remaining gap per step, e.g. 24% at a 0.02
                // step, so it eases in without a fixed arrival time.
                transform.position = Vector3.Lerp(transform.position, target.position, 12 * Time.fixedDeltaTime);
            }
            else
            {
                // If the target disappears, only vertical physics is switched back on, while the
                // state stays absorbed.
                myPhysic2DController.physicScale.y = 1;
            }
        }

    }

    /// <summary>
    /// Collection hook; the base version does nothing and never calls _onFinished.
    /// </summary>
    public virtual void XuLyAnItem(IMountController _pcPlayerController, System.Action _onFinished = null)
    {
        
    }

    public virtual void SelfDestruction()
    {
        if (!gameObject.activeSelf)
            return;
        PoolManager.Pools["Items"].Despawn(gameObject.transform);
    }


    protected void OnSpawned()
    {

    }

    /// <summary>
    /// Called by the pool on despawn, so every pooled item resets here.
    /// </summary>
    protected void OnDespawned()
    {
        ResetData();
    }

}
