/*
 * A collectible power-up that levels up the whole team. On pickup by a mount not waiting to
 * revive, it awards gold and score, shows effects and counts the pickup. It then calls
 * GetItemLevelUp on that mount and on each non-null pet the player manager holds. Install
 * registers it with the power-up container.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class ItemTeamLevelUp : PowerUpController
{
    public override TypePowerUp typePowerUp
    {
        get
        {
            return TypePowerUp.TeamLevelUp;
        }
    }

    public override void Install(Vector3 _moveToFirstPoint, System.Collections.Generic.List<MyCollider2D> _colliderNeedToCheck)
    {
        base.Install(_moveToFirstPoint, _colliderNeedToCheck);

        GamePlayManager.instance.powerUpContainer.AddItemPowerUp(this);
    }

    public override void XuLyAnItem(IMountController _mountController, System.Action _onFinished = null)
    {
        if (!this.gameObject.activeSelf)
            return;
        if (!canBeCollected)
            return;

        if (_mountController == null)
            return;

        if (_mountController.currentState != IMountController.State.waitToRevive)
        {
            // Cleared before any award so that repeated calls during the same pickup cannot level
            // the team twice.
            canBeCollected = false;

            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.collectPowerUp);

            var _info = GamePlayManager.instance.collectionInfo;
            _info.gold += goldBonus;

            // Score is doubled under double score, so a bonus of 30 adds 60; gold is not doubled.
            if (_mountController.isUsingDoubleScore)
            {
                if (GameSetting.gameMode == GameSetting.GameMode.test)
                {
                    Debug.Log("Has Double Score : " + (scoreBonus * 2) + " -- Original: " + scoreBonus);
                }
                _info.score += (scoreBonus * 2);
            }
            else
            {
                _info.score += scoreBonus;
            }

            if (notificationController != null)
            {
                GamePlayManager.instance.effectManager
                               .CreateEffect(notificationController.gameObject, myTransform.position);
            }

            GamePlayManager.instance.collectionInfo.teamPowerUpCollectedCount += 1;

            GamePlayManager.instance.effectManager.CreateEffect(effectCollectedPrefab, myTransform.position);

            _mountController.GetItemLevelUp();

            // Pets are levelled too, skipping null slots; a null or empty pet list levels only the
            // mount.
            if (GamePlayManager.instance.playerManager.petControllers != null
                && GamePlayManager.instance.playerManager.petControllers.Count > 0)
            {
                foreach (var _pet in GamePlayManager.instance.playerManager.petControllers)
                {
                    if (_pet != null)
                        _pet.GetItemLevelUp();
                }
            }
        }

        // Runs even when the mount was waiting to revive, so in that state the item is consumed
        // with no reward.
        if (_onFinished != null)
        {
            _onFinished();
        }

        this.SelfDestruction();
    }
}
