/*
 * A power-up pickup. When a mount collects it, it pays gold and score, counts the pickup, spawns
 * effects and calls GetItemDoubleScore on that mount, and it registers with the power-up container
 * on install.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class ItemDoubleScoreController : PowerUpController
{
    public override TypePowerUp typePowerUp
    {
        get
        {
            return TypePowerUp.DoubleScore;
        }
    }

    public override void Install(Vector3 _moveToFirstPoint, System.Collections.Generic.List<MyCollider2D> _colliderNeedToCheck)
    {
        base.Install(_moveToFirstPoint, _colliderNeedToCheck);

        // Registration follows the base Install on every call, including calls the base ignores
        // because isInstalled is already true.
        GamePlayManager.instance.powerUpContainer.AddItemPowerUp(this);
    }

    public override void XuLyAnItem(IMountController _mountController, Action _onFinished = null)
    {
        if (!gameObject.activeSelf)
            return;

        if (!canBeCollected)
            return;

        if (_mountController == null)
            return;
        // A mount waiting to revive gets nothing, but the callback still runs and the item is
        // despawned below.
        if (_mountController.currentState != IMountController.State.waitToRevive)
        {
            canBeCollected = false;

            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.collectPowerUp);

            GamePlayManager.instance.collectionInfo.gold += goldBonus;

            // Score is doubled while the mount already has double score active, e.g. a bonus of 50
            // adds 100; gold is never doubled.
            if (_mountController.isUsingDoubleScore)
            {
                if (GameSetting.gameMode == GameSetting.GameMode.test)
                {
                    Debug.Log("Has Double Score : " + scoreBonus * 2 + " -- Original: " + scoreBonus);
                }

                GamePlayManager.instance.collectionInfo.score += scoreBonus * 2;
                
            }
            else
            {
                GamePlayManager.instance.collectionInfo.score += scoreBonus;
            }

            if (notificationController != null)
            {
                // create notification
                GamePlayManager.instance.effectManager.CreateEffect(notificationController.gameObject, myTransform.position);
            }

            GamePlayManager.instance.collectionInfo.doubleScoreCollectedCount++;

            GamePlayManager.instance.effectManager.CreateEffect(effectCollectedPrefab, myTransform.position);


            _mountController.GetItemDoubleScore();
        }

        if (_onFinished != null)
        {
            _onFinished();
        }

        SelfDestruction();
    }

}
