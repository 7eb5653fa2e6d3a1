/*
 * Spawns a slash directly on a target instead of firing a travelling bullet. Install picks the
 * level and gun data once, and ShotAtTarget requires Install first. ShotAtTarget then spawns the
 * level's bullet prefab at the target's position and makes it follow the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlashLauncher : IGunController {

    public override TypeGun typeGun {
        get {
            return TypeGun.slash;
        }
    }

    /// <summary>
    /// The level is 1-based, and this returns null only when no gun data is set.
    /// </summary>
    public GameObject currentBulletPrefab {
        get {
            if (gunValueDetail != null)
                return gunValueDetail.gunsLevelDetail[currentLevelOfBullet - 1].bulletPrefab;
            return null;
        }
    }

    void Awake() {
        ResetData();
    }
    
    public override void ResetData() {
        base.ResetData();
        state = State.none;
        canShot = true;
        isInstalled = false;
        tempoShot = 1;
        StopAllCoroutines();
    }

    /// <summary>
    /// Runs once until ResetData, and a null _gunInfo keeps whatever gunValueDetail is already set.
    /// </summary>
    public override void Install(GameObject _whoShot, int _lvBullet, GunInfo _gunInfo = null) {
        if (!isInstalled) {
            currentLevelOfBullet = _lvBullet;
            if (_gunInfo != null) {
                gunValueDetail = new GunValueDetail(_gunInfo, currentLevelOfBullet);
            }
            whoShot = _whoShot;
            isInstalled = true;

            // Status effects are initialised only when the level indexes an existing level entry.
            if (gunValueDetail != null && gunValueDetail.gunsLevelDetail != null
                && currentLevelOfBullet - 1 >= 0 && currentLevelOfBullet - 1 < gunValueDetail.gunsLevelDetail.Count) {
                gunValueDetail.freezeStatusEffect.Init(currentLevelOfBullet);
                gunValueDetail.poisonStatusEffect.Init(currentLevelOfBullet);
                gunValueDetail.burnStatusEffect.Init(currentLevelOfBullet);
            }
        }
    }

    /// <summary>
    /// Without Install this returns null and logs only in test mode.
    /// </summary>
    public Coroutine ShotAtTarget(GameObject _target) {
        if (!isInstalled) {
            if (GameSetting.isTestMode)
                Debug.LogError("SlashLauncher need to be Installed");
            return null;
        }
        SetCheckCallBackForGun();
        return StartCoroutine(DoActionShot(_target));
    }

    IEnumerator DoActionShot(GameObject _target) {
        // The slash is taken from the player bullet pool and placed at the target's current
        // position.
        Transform _tmpObj = PathologicalGames.PoolManager.Pools["BulletsOfPlayer"].Spawn(currentBulletPrefab.transform,
            _target.transform.position, Quaternion.identity);

        SlashController _tmpSlashController = _tmpObj.GetComponent<SlashController>();
        _tmpSlashController.Install(this, Vector2.zero);
        // SetUpFollow is given the target so the slash can keep following it after spawning.
        _tmpSlashController.SetUpFollow(_target);

        // The coroutine yields one frame and ends, so the slash itself carries the attack.
        yield return null;
    }
}
