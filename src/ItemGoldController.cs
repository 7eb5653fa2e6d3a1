/*
 * A gold pickup that homes in on the current mount instead of falling freely. It is launched to
 * the given point with a tween, or starts straight away, then enters the follow state and the base
 * collision loop. When the player has a partner or interchangeable mounts, an extra coroutine
 * retargets the item whenever its target goes null. Each gold item registers with the gold
 * container on install and removes itself on despawn, and collection adds gold, tier counts and
 * score.
 */
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class ItemGoldController : ItemController
{
    /// <summary>
    /// Repeats the base Install setup rather than calling it, with a lighter random mass and a
    /// slower launch.
    /// </summary>
    public override void Install(Vector3 _moveToFirstPoint, System.Collections.Generic.List<MyCollider2D> _colliderNeedToCheck)
    {
        if (isInstalled)
            return;
        isInstalled = true;
        canBeCollected = true;

        if (myPhysic2DController.colliderNeedToCheck == null)
        {
            myPhysic2DController.colliderNeedToCheck = new System.Collections.Generic.List<MyCollider2D>();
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

        myPhysic2DController.mass = Random.Range(0.1f, 0.4f);

        if (_moveToFirstPoint == Vector3.zero)
        {

            Transform _target = null;
            if (GamePlayManager.instance.playerManager.GetMount() != null)
            {
                _target = GamePlayManager.instance.playerManager.GetMount().transform;
            }
            // Entering the follow state here also means the base loop's MagnetAura branch, which
            // skips followers, never absorbs gold.
            SetUpAutoFollow(_target);

            // Retargeting is only started when the mount can change: with a partner or a non-empty
            // interchange list.
            if (GamePlayManager.instance.playerManager.havePartner == true)
            {
                StartCoroutine(DoActionAlwaysFindCurrentMount());
            }
            else
            {
                if (GamePlayManager.instance.playerManager.listMountInterChange != null)
                    if (GamePlayManager.instance.playerManager.listMountInterChange.Count > 0)
                    {
                        StartCoroutine(DoActionAlwaysFindCurrentMount());
                    }
            }

            StartCoroutine(CheckMyCollider());
        }
        else
        {
            // Launch duration is distance in x and y over 4, e.g. 2 units take 0.5 seconds.
            const float Speed = 4;

            myPhysic2DController.physicScale.x = 0;
            myPhysic2DController.physicScale.y = 0;

            LeanTween.move(gameObject, new Vector2(_moveToFirstPoint.x, _moveToFirstPoint.y), Vector2.Distance(new Vector2(_moveToFirstPoint.x, _moveToFirstPoint.y), new Vector2(transform.position.x, transform.position.y)) / Speed).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
            {
                // The item may have been despawned during the tween, so the follow setup only runs
                // if it is still active.
                if (gameObject != null && gameObject.activeSelf)
                {
                    myPhysic2DController.physicScale.x = 1;
                    myPhysic2DController.physicScale.y = 1;

                    Transform _target = null;
                    if (GamePlayManager.instance.playerManager.GetMount() != null)
                    {
                        _target = GamePlayManager.instance.playerManager.GetMount().transform;
                    }
                    SetUpAutoFollow(_target);

                    if (GamePlayManager.instance.playerManager.havePartner == true)
                    {
                        StartCoroutine(DoActionAlwaysFindCurrentMount());
                    }
                    else
                    {
                        if (GamePlayManager.instance.playerManager.listMountInterChange != null)
                            if (GamePlayManager.instance.playerManager.listMountInterChange.Count > 0)
                            {
                                StartCoroutine(DoActionAlwaysFindCurrentMount());
                            }
                    }


                    StartCoroutine(CheckMyCollider());
                }
            });
        }

        // Registered on both paths right away, before any tween finishes.
        GamePlayManager.instance.itemGoldContainer.AddItemGold(this);
    }

    private IEnumerator DoActionAlwaysFindCurrentMount()
    {
        while (gameObject != null && gameObject.activeSelf)
        {
            yield return Yielders.FixedUpdate;

            // Only retargets when the target reads as null, such as a destroyed transform; an
            // existing target is never replaced.
            if (target == null)
            {
                if (GamePlayManager.instance.playerManager.GetMount() != null)
                {
                    SetTartgetAgain(GamePlayManager.instance.playerManager.GetMount().transform);
                }
            }
        }
    }



    public override void XuLyAnItem(IMountController _pcPlayerController, System.Action _onFinished = null)
    {
        if (!gameObject.activeSelf)
            return;
        if (!canBeCollected)
            return;

        if (_pcPlayerController == null)
            return;
        // A mount waiting to revive earns nothing, but the callback and the despawn below still
        // run.
        if (_pcPlayerController.currentState != IMountController.State.waitToRevive)
        {
            canBeCollected = false;
            // create effect collected
            GamePlayManager.instance.effectManager.CreateEffect(effectCollectedPrefab, myTransform.position);

            int goldInt = goldBonus;
            int scoreInt = scoreBonus;

            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.collectCoint);

            // Only the values 10, 20, 30 and 50 bump a tier counter; any other bonus only adds to
            // the gold total.
            if (goldBonus == 10)
            {
                GamePlayManager.instance.collectionInfo.gold10Count++;
            }
            else if (goldBonus == 20)
            {
                GamePlayManager.instance.collectionInfo.gold20Count++;
            }
            else if (goldBonus == 30)
            {
                GamePlayManager.instance.collectionInfo.gold30Count++;
            }
            else if (goldBonus == 50)
            {
                GamePlayManager.instance.collectionInfo.gold50Count++;
            }

            GamePlayManager.instance.collectionInfo.gold += goldInt;
            
            // Only score doubles under double score, e.g. 20 becomes 40.
            if (_pcPlayerController.isUsingDoubleScore)
            {
                if (GameSetting.gameMode == GameSetting.GameMode.test)
                {
                    Debug.Log("Has Double Score : " + scoreInt * 2 + " -- Original: " + scoreInt);
                }

                GamePlayManager.instance.collectionInfo.score += scoreInt * 2;
                
            }
            else
            {
                GamePlayManager.instance.collectionInfo.score += scoreInt;
            }

        }

        if (_onFinished != null)
        {
            _onFinished();
        }

        SelfDestruction();
    }

    public override void SelfDestruction()
    {
        // Removed from the container first so it no longer receives collider updates; this runs
        // even when the base then skips an already inactive item.
        GamePlayManager.instance.itemGoldContainer.RemoveGold(this);
        base.SelfDestruction();
    }
}
