/*
 * An event pickup collected by holding it inside the mount's magnet aura. An overriding collision
 * loop fills a progress bar while they overlap, drains it while they do not, and draws a line from
 * the item to the mount. Once the bar is full it calls XuLyAnItem every frame until collection
 * succeeds, then triggers the disappear animation. Collection itself does not despawn the item.
 */
using System.Collections;
using UnityEngine;

public class ItemEventController : ItemController
{
    public GameObject effectBubbleBreak;

    public LineRenderer line;

    public GameObject progressBar;

    public Renderer myRendererProgressBar;

    public float timeToCollectComplete;

    public float timeAwayToResetProgress;

    bool checkComplete = false;

    private void Awake()
    {
        line.sortingLayerName = "UI";
        line.sortingOrder = 5;
    }

    public override void ResetData()
    {
        base.ResetData();

        // Each Play followed by Update(0) applies the animator state immediately, so the item is
        // back in Idle, with the progress shader at 0, before reuse.
        myAnimator.speed = 1;
        checkComplete = false;
        effectBubbleBreak.SetActive(false);

        myRendererProgressBar.material.SetFloat("_Progress", 0);
        line.gameObject.SetActive(false);
        progressBar.SetActive(false);

        myAnimator.Play("Disappear");
        myAnimator.Update(0);

        myAnimator.Play("Idle");
        myAnimator.Update(0);

    }

    public override void Install(Vector3 _moveToFirstPoint, System.Collections.Generic.List<MyCollider2D> _colliderNeedToCheck)
    {
        base.Install(_moveToFirstPoint, _colliderNeedToCheck);
    }

    public override IEnumerator CheckMyCollider()
    {
        // These are rates per second: a collect time of 2 fills the bar in 2 seconds of overlap,
        // and an away time of 4 drains a full bar in 4 seconds.
        float _rateCollect = 1 / timeToCollectComplete;
        float _rateAway = 1 / timeAwayToResetProgress;

        float _tmpRatio = 0;

        bool _isBreak = false;
        bool _isDestroy = false;
        bool _addProgress = false;

        while (!_isBreak)
        {
            yield return null;
            _addProgress = false;

            if (progressBar.activeSelf)
            {
                // The bar hides whenever progress sits exactly at 0 or 1, so it is visible only
                // while partly filled.
                if ((_tmpRatio == 0) || (_tmpRatio == 1))
                {
                    progressBar.SetActive(false);
                }
            }

            // Same out-of-bounds limits as the base loop.
            if (myTransform.position.y + myPhysic2DController.myCollider.rect.y < -Constant.sizeOfSceneGamePlay.y / 2 - 1)
            {
                _isDestroy = true;
                break;
            }

            if (myTransform.position.x + myPhysic2DController.myCollider.rect.x +
                myPhysic2DController.myCollider.rect.width / 2 < -Constant.sizeOfSceneGamePlay.x / 2 - 1)
            {
                _isDestroy = true;
                break;
            }

            if (myTransform.position.x + myPhysic2DController.myCollider.rect.x -
                myPhysic2DController.myCollider.rect.width / 2 > Constant.sizeOfSceneGamePlay.x / 2 + 1)
            {
                _isDestroy = true;
                break;
            }


            if (!checkComplete)
            {
                if (GamePlayManager.instance.playerManager.mountController != null)
                {
                    // Overlap is tested directly against the mount's magnet aura, not against the
                    // physics controller's collider list.
                    if (myPhysic2DController.myCollider.IsOverLap(
                        GamePlayManager.instance.playerManager.mountController.myMagnetAura))
                    {
                        _addProgress = true;
                    }
                }


                if (_addProgress)
                {
                    if (!progressBar.activeSelf)
                    {
                        progressBar.SetActive(true);
                    }

                    if (!line.gameObject.activeSelf)
                    {
                        line.gameObject.SetActive(true);
                    }

                    // Both line ends take the line's own z, so only x and y differ.
                    Vector3 _tmpStart = myTransform.position;
                    _tmpStart.z = line.transform.position.z;

                    Vector3 _tmpEnd = GamePlayManager.instance.playerManager.GetMount().transform.position;
                    _tmpEnd.z = line.transform.position.z;

                    line.SetPosition(0, _tmpStart);
                    line.SetPosition(1, _tmpEnd);

                    // Progress caps at 1 and sets checkComplete, which ResetData clears; after
                    // that it no longer drains.
                    _tmpRatio += Time.deltaTime * _rateCollect;
                    if (_tmpRatio >= 1)
                    {
                        _tmpRatio = 1;
                        checkComplete = true;
                    }
                    myRendererProgressBar.material.SetFloat("_Progress", _tmpRatio);
                }
                else
                {
                    if (line.gameObject.activeSelf)
                    {
                        line.gameObject.SetActive(false);
                    }

                    if (progressBar.activeSelf)
                    {
                        // Draining only happens while the bar is shown, and the bar is hidden at 0
                        // on the next frame.
                        _tmpRatio -= Time.deltaTime * _rateAway;
                        if (_tmpRatio <= 0)
                        {
                            _tmpRatio = 0;
                        }
                        myRendererProgressBar.material.SetFloat("_Progress", _tmpRatio);
                    }

                }

                // Animation speeds up with progress: half full gives 1.75, full gives 2.5.
                myAnimator.speed = 1 + 1.5f * _tmpRatio;

            }
            else
            {
                myAnimator.speed = 1;

                if (line.gameObject.activeSelf)
                {
                    line.gameObject.SetActive(false);
                }

                // This is retried every frame while complete; the callback, which ends the loop
                // and starts the disappear animation, only runs when XuLyAnItem succeeds.
                XuLyAnItem(GamePlayManager.instance.playerManager.mountController,
                    () => {
                        _isBreak = true;
                        SetUpDisAppear();
                    });
            }
        }

        if (_isDestroy)
        {
            SelfDestruction();
        }
    }


    /// <summary>
    /// Collection needs an active, collectable item and a mount that is not waiting to revive, dead
    /// or in the win state; on failure nothing is recorded and _onFinished is not called.
    /// </summary>
    public override void XuLyAnItem(IMountController _mountController, System.Action _onFinished = null)
    {
        if (!gameObject.activeSelf)
            return;
        if (!canBeCollected)
            return;

        if (_mountController == null)
            return;
        if ((_mountController.currentState != IMountController.State.waitToRevive) &&
            (_mountController.currentState != IMountController.State.die) && 
            (_mountController.currentState != IMountController.State.win))
        {
            canBeCollected = false;

            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.collectItemEvent);

            GamePlayManager.instance.collectionInfo.totalEventItemCollected++;

            GamePlayManager.instance.effectManager.CreateEffect(effectCollectedPrefab, myTransform.position);

            if (_onFinished != null)
            {
                _onFinished();
            }
        }

    }

    /// <summary>
    /// Called after a successful collection; the DisAppear trigger and the bubble break effect are
    /// the only visible removal in this behaviour.
    /// </summary>
    public void SetUpDisAppear()
    {
        myAnimator.SetTrigger("DisAppear");
        effectBubbleBreak.SetActive(true);
    }

}
