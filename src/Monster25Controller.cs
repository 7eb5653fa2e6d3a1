/*
 * Drives a gold-robbing monster that flies on its own instead of along a path. It spawns above the
 * screen, descends, steers toward gold chosen by findTargetController and picks up any gold its
 * collider overlaps. Movement is split across coroutines, and each one pushes the transform along
 * the compass's local up axis every fixed step, scaled by speed and speedMultiplier. Slow and
 * freeze change the multiplier, while pause and resume stop and restart these coroutines.
 * Collecting more than maxGoldCollect items switches to retreat, which flies down off the screen
 * and destroys the monster. Robbed gold drops only when the monster dies, and the aura collider
 * registered with the gold container in Intro is unregistered in DestroyEnemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monster25Controller : IMonsterController
{
    #region MOVE
    /// <summary>
    /// Factor applied to speed on every move step: 1 normally, 0 while frozen, and lower while
    /// slowed.
    /// </summary>
    private float speedMultiplier;
    private float originalSpeedMultiplier;
    public Transform compass;
    /// <summary>
    /// Unscaled speed captured in Awake, so that Reset can undo the level scaling applied in
    /// Install.
    /// </summary>
    private float baseSpeed;
    public float speed;
    private GameObject targetLocked;
    /// <summary>
    /// Heading angle around the z axis
    /// </summary>
    protected float zAngle;
    public float rotSpeed;
    public FindTargetController findTargetController;
    public MyCollider2D myCollider;
    public MyCollider2D myAuraCollider;
    public int maxGoldCollect = 5;

    #endregion
    #region ITEM ROB
    public GameObject itemGoldPrefab;
    /// <summary>
    /// Holds one itemGoldPrefab reference per gold picked up. Its count triggers retreat, and the
    /// list is handed to the item manager on death.
    /// </summary>
    private List<GameObject> listItemRobbed;
    #endregion
    #region ACTION
    private int idMoveIntro;
    private IEnumerator actionFollowGold;
    private IEnumerator actionCollectGold;
    private IEnumerator actionMoveToFirstPoint;
    private IEnumerator actionRetreat;
    #endregion

    public override TypeEnemy typeEnemy
    {
        get
        {
            return TypeEnemy.Monster_25;
        }
    }

    public override void Awake()
    {
        base.Awake();
        baseSpeed = speed;
    }

    public override void Install(int level, int index)
    {
        base.Install(level,index);
        // Speed is multiplied by the level ratio here. Reset restores baseSpeed, so reusing the
        // monster does not compound the scaling.
        float _ratio = GetMoveSpeedRatioForLevel(level);
        speed = speed * _ratio;
        speedMultiplier = 1f;
        originalSpeedMultiplier = speedMultiplier;
        targetLocked = findTargetController.FindTarget();

        // Spawns at a random x in [-2, 2] at y 6. The compass is turned 180 degrees so that its
        // local up points down the screen.
        transform.position = new Vector3(Random.Range(-2f, 2f), 6f);
        compass.transform.rotation = Quaternion.Euler(new Vector3(0,0,180));

        #region Item Robbed
        if (listItemRobbed == null)
        {
            listItemRobbed = new List<GameObject>();
        }
        else
        {
            listItemRobbed.Clear();
        }
        #endregion
    }

    public override void Run()
    {
        base.Run();
        Intro();
    }

    public override void Reset()
    {
        base.Reset();
        //Stop All Action       
        speed = baseSpeed;
        speedMultiplier = 1f;

        // Only the handles are dropped, so that the null checks in Intro and Retreat start fresh
        // coroutines.
        actionFollowGold = null;
        actionCollectGold = null;
        actionMoveToFirstPoint = null;
        actionRetreat = null;

        #region Item Robbed
        if (listItemRobbed == null)
        {
            listItemRobbed = new List<GameObject>();
        }
        else
        {
            listItemRobbed.Clear();
        }
        #endregion

        // Cancels any running knockback tween so it does not keep moving the reused object.
        if (knockBackTween != null)
        {
            LeanTween.cancel(gameObject, knockBackTween.uniqueId);
        }
    }

    #region Action Move
    public void Intro()
    {
        //Start Action:=====================
        StartCoroutine(CheckForCanBeDamaged2());//Check for Can Be Damaged
        if (actionMoveToFirstPoint == null)
        {
            actionMoveToFirstPoint = DoActionMoveToFirstPoint();
            StartCoroutine(actionMoveToFirstPoint);
        }
        if (actionFollowGold == null)
        {
            // The aura collider is registered with the gold container before following starts, and
            // DestroyEnemy removes it again.
            GamePlayManager.instance.itemGoldContainer.AddToColliderNeedToCheck(myAuraCollider);
            #region Gold Content hãy kiếm Gold contain
            if (targetLocked == null || !targetLocked.activeSelf)
            {
                targetLocked = findTargetController.FindTarget();
            }
            #endregion
            actionFollowGold = DoActionFollowGold();
            StartCoroutine(actionFollowGold);
        }
        if (actionCollectGold == null)
        {
            actionCollectGold = DoActionCheckCollectGold();
            StartCoroutine(actionCollectGold);
        }
    }
    /// <summary>
    /// Flies straight down until y falls to half the camera height minus one, or until a live
    /// target exists. DoActionFollowGold runs alongside but only moves once a target is locked, so
    /// the descent drives the motion until a target is found.
    /// </summary>
    private IEnumerator DoActionMoveToFirstPoint()
    {
        compass.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
        while (true)
        {
            yield return Yielders.FixedUpdate;
            if (!isFreeze && !isGravitated && !isKnockBack) //Do Not Move
            {
                Vector3 _newPos = transform.position;
                // Movement runs along the compass's local up: the velocity (0, speed *
                // fixedDeltaTime * speedMultiplier, 0) is rotated by the compass.
                Vector3 velocity = new Vector3(0, speed * Time.fixedDeltaTime * speedMultiplier, 0);
                _newPos += compass.rotation * velocity;
                transform.position = _newPos;

                if (_newPos.y <= Constant.SizeOfCamera().y / 2 - 1)
                {
                    break;
                }
                if ((targetLocked != null && targetLocked.activeSelf))
                {
                    break;
                }
            }
        }
    }
    #endregion
    #region Action Collect Item
    /// <summary>
    /// Each fixed step, every overlapping gold is recorded and destroyed. With maxGoldCollect 5,
    /// the sixth pickup makes the count exceed the limit and calls Retreat. This coroutine is not
    /// stopped by Retreat or PauseMoving, so Retreat's own guard keeps later pickups from
    /// restarting the exit.
    /// </summary>
    private IEnumerator DoActionCheckCollectGold()
    {
        while (true)
        {
            yield return Yielders.FixedUpdate;

            ItemGoldController _tmpGold = GamePlayManager.instance.itemGoldContainer.GoldIsOverLap(myCollider);
            if (_tmpGold != null)
            {
                listItemRobbed.Add(itemGoldPrefab);
                _tmpGold.SelfDestruction();

                if(listItemRobbed.Count > maxGoldCollect)
                {
                    Retreat();
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// When the locked target is missing or inactive, a new one is found and that step moves
    /// nothing. Otherwise the compass turns toward the target and the monster moves one step.
    /// </summary>
    private IEnumerator DoActionFollowGold()
    {
        while (true)
        {
            yield return Yielders.FixedUpdate;
            if (!isFreeze && !isGravitated && !isKnockBack) //Do Not Move
            {
                
                  if (targetLocked == null || !targetLocked.activeSelf)
                     targetLocked = findTargetController.FindTarget();
                else
                {
                    Vector3 dir = targetLocked.transform.position - compass.position;
                    dir.Normalize();
                    // Atan2 gives the direction's angle from +x, and 90 is subtracted because
                    // movement runs along local up. A target straight to the right gives 0 - 90 =
                    // -90, which turns up into +x.
                    zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f;

                    #region MOVE
                    compass.rotation = Quaternion.Euler(0f, 0f, zAngle);
                    Vector3 _newPos = transform.position;
                    Vector3 velocity = new Vector3(0, speed * Time.fixedDeltaTime * speedMultiplier, 0);
                    _newPos += compass.rotation * velocity;
                    transform.position = _newPos;
                    #endregion
                }     
            }
        }
    }

    #region SLOW - FREEZE - KNOCKBACK
    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
        // Skipped while frozen, so the frozen multiplier of 0 is kept and FinishFreeze reapplies
        // the slow later. For example, totalPercentSlowSpeed 40 gives 0.6.
        if (!isFreeze)
        {
            speedMultiplier = originalSpeedMultiplier * ((100f - totalPercentSlowSpeed) / 100f);
        }
    }

    public override void FinishSlow(float _percentSpeedSlow)
    {
        base.FinishSlow(_percentSpeedSlow);
        if (!isFreeze)
        {
            speedMultiplier = originalSpeedMultiplier * ((100f - totalPercentSlowSpeed) / 100f);
        }
    }

    public override void SetUpFreeze(float time)
    {
        base.SetUpFreeze(time);
        speedMultiplier = 0f;
    }

    public override void FinishFreeze()
    {
        base.FinishFreeze();
        // Restores full speed, or the slowed fraction if a slow is still active.
        if (!isSlow)
        {
            speedMultiplier = originalSpeedMultiplier;
        }
        else
        {
            speedMultiplier = originalSpeedMultiplier * ((100f - totalPercentSlowSpeed) / 100f);
        }
    }
    #endregion

    #region PAUSE - RESUME
    /// <summary>
    /// Only the movement coroutines are stopped and cleared; gold collection and the on-screen
    /// check keep running.
    /// </summary>
    public override void PauseMoving()
    {
        if (actionFollowGold != null)
        {
            StopCoroutine(actionFollowGold);
            actionFollowGold = null;
        }
        if (actionMoveToFirstPoint != null)
        {
            StopCoroutine(actionMoveToFirstPoint);
            actionMoveToFirstPoint = null;
        }
        if (actionRetreat != null)
        {
            StopCoroutine(actionRetreat);
            actionRetreat = null;
        }
    }

    public override void ResumeMoving()
    {
        // Rebuilds the movement that matches the current state: retreat restarts the downward
        // exit, and attack restarts either the descent or gold following.
        if (state == State.retreat)
        {
            compass.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
            actionRetreat = DoActionRetreat();
            StartCoroutine(actionRetreat);
        }
        else if(state == State.attack)
        {
            // Still off-screen with no active target means the monster never finished entering, so
            // it resumes the descent instead of following.
            if (!canBeDamaged)
            {
                if (targetLocked == null || !targetLocked.activeInHierarchy)
                {
                    actionMoveToFirstPoint = DoActionMoveToFirstPoint();
                    StartCoroutine(actionMoveToFirstPoint);
                    return;
                }
            }
            actionFollowGold = DoActionFollowGold();
            StartCoroutine(actionFollowGold);
        }
    }
    #endregion

    #region Check Can be Damaged
    /// <summary>
    /// Every frame, canBeDamaged is true only while the position lies strictly inside a rectangle
    /// of sizeOfSceneGamePlay centred on the main camera.
    /// </summary>
    private IEnumerator CheckForCanBeDamaged2()
    {
        while (true)
        {
            yield return null;
            Vector3 myPos = transform.position;
            Vector3 camPos = Camera.main.transform.position;
            Vector2 sizeOfCam = Constant.sizeOfSceneGamePlay;

            if (myPos.x > camPos.x - sizeOfCam.x / 2 && myPos.x < camPos.x + sizeOfCam.x / 2
            && myPos.y > camPos.y - sizeOfCam.y / 2 && myPos.y < camPos.y + sizeOfCam.y / 2) //In SizeCam
            {
                canBeDamaged = true;
            }
            else
            {
                canBeDamaged = false;
            }
        }
    }

    #endregion

    #region RETREAT

    public override void Retreat()
    {
        base.Retreat();
        // Repeated Retreat calls do nothing while the exit is running, because actionRetreat stays
        // set until the exit ends.
        if(actionRetreat == null)
        {
            if (actionFollowGold != null)
            {
                StopCoroutine(actionFollowGold);
                actionFollowGold = null;
            }
            if (actionMoveToFirstPoint != null)
            {
                StopCoroutine(actionMoveToFirstPoint);
                actionMoveToFirstPoint = null;
            }
            compass.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
            actionRetreat = DoActionRetreat();
            StartCoroutine(actionRetreat);
        }
    }

    /// <summary>
    /// Moves down each fixed step until the position leaves the camera rectangle, then clears its
    /// handle and destroys the monster. There is no freeze check here; a speedMultiplier of 0 is
    /// what holds it still.
    /// </summary>
    private IEnumerator DoActionRetreat()
    {
        while (true)
        {
            yield return Yielders.FixedUpdate;

            Vector3 _newPos = transform.position;
            Vector3 velocity = new Vector3(0, speed * Time.fixedDeltaTime * speedMultiplier, 0);
            _newPos += compass.rotation * velocity;
            transform.position = _newPos;
            Vector3 camPos = Camera.main.transform.position;
            Vector2 sizeOfCam = Constant.SizeOfCamera();
            if (_newPos.x < camPos.x - sizeOfCam.x / 2 || _newPos.x > camPos.x + sizeOfCam.x / 2 || _newPos.y < camPos.y - sizeOfCam.y / 2 || _newPos.y > camPos.y + sizeOfCam.y / 2)
                break;
        }
        actionRetreat = null;
        DestroyEnemy();
    }

    #endregion

    #region Die

    public override void DestroyEnemy()
    {
        // Gold drops only when state is die. The whole robbed list is passed to CreateItems twice.
        if (state == State.die)
        {
            if (listItemRobbed.Count > 0)
            {
                for (int i = 0; i < 2; i++)
                {
                    GamePlayManager.instance.itemManager.CreateItems(listItemRobbed, transform.position, 1);
                }
            }
        }
        // The aura collider added in Intro is unregistered on every destroy path.
        GamePlayManager.instance.itemGoldContainer.RemoveColliderNeedToCheck(myAuraCollider);
        base.DestroyEnemy();
    }

    #endregion

    #region Hit
    public override void SetUpHit(BulletParticleInfo _bulletInfo, Vector3 _posOfHit)
    {
        base.SetUpHit(_bulletInfo, _posOfHit);

    }

    #endregion

    public override void CallEventDie()
    {
        base.CallEventDie();
        GamePlayManager.instance.collectionInfo.numMonster25Killed++;
    }
}
