/*
 * An egg pickup. When collected by a mount not waiting to revive, it plays sound and effects,
 * increments the egg count, and then despawns. In the tutorial scene it loses mass and gravity and
 * can only be collected once the tutorial allows it.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;


public class ItemEggController : ItemController
{

    public EffectController notificationController;

    public override void Install(Vector3 _moveToFirstPoint, System.Collections.Generic.List<MyCollider2D> _colliderNeedToCheck)
    {
        base.Install(_moveToFirstPoint, _colliderNeedToCheck);

        // This runs after the base Install, so it overrides the random mass set there.
        if (SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial") && GamePlayManager.instance != null)
        {
            myPhysic2DController.mass = 0;
            myPhysic2DController.gravity = 0;
        }
    }

    public override void XuLyAnItem(IMountController _pcPlayerController, Action _onFinished = null)
    {
        if (!gameObject.activeSelf)
            return;
        if (!canBeCollected)
            return;

        if (SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial") && GamePlayManager.instance != null)
        {
            // The cast assumes the manager in the tutorial scene is a TutorialInGameManager. While
            // collecting is not allowed, it returns without calling the callback or despawning, so
            // the collision loop tries again next frame.
            if (!(GamePlayManager.instance as TutorialInGameManager).tutorialController.canCollectEgg)
                return;
        }

        if (_pcPlayerController == null)
            return;

        if (_pcPlayerController.currentState != IMountController.State.waitToRevive)
        {
            canBeCollected = false;
            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.collectItem);
            GamePlayManager.instance.effectManager.CreateEffect(effectCollectedPrefab, myTransform.position);
            if (notificationController != null)
            {
                // create notification
                GamePlayManager.instance.effectManager.CreateEffect(notificationController.gameObject, myTransform.position);
            }

            GamePlayManager.instance.collectionInfo.numberOfEgg++;

        }

        if (_onFinished != null)
        {
            _onFinished();
        }

        SelfDestruction();
    }

}
