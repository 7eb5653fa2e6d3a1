/*
 * Keeps a shield sprite and its collider attached to a mount, turns the shield as the mount moves,
 * and breaks it on the first enemy bullet or boss underling it touches. Install parents the shield
 * to the mount and must come first. Until then the other public methods return early and log only
 * in test mode, and ResetData undoes Install. SetUpTurnAround starts one fixed-step coroutine,
 * whose handle sits in actionTurnAround. SetUpBreakShield hides the shield, clears the tracked
 * angle and position, and fires callbackBreakShield. SetUpCreateShield shows the shield again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletproofShieldController : MonoBehaviour
{
    #region Scene Refs
    public Collider2D mainCoillider;
    public SpriteRenderer mySpire;
    public GameObject effHitPrefab;
    public float rotSpeed;
    #endregion


    #region Some Controller
    private IMountController mountController;
    #endregion


    #region Init
    private bool isInstalled = false;

    /// <summary>
    /// khởi tạo thông tin cơ bản cho item
    /// </summary>
    public void ResetData()
    {
        // Stops the turning coroutine before its handle is cleared, so a stale coroutine cannot
        // keep rotating a reused shield. Clearing isInstalled lets a later Install attach the
        // shield to a new mount, and clearing the callback means subscribers must register again.
        StopAllCoroutines();

        this.transform.rotation = Quaternion.identity;

        actionTurnAround = null;
        mountController = null;

        mainCoillider.gameObject.SetActive(false);
        mySpire.gameObject.SetActive(false);

        callbackBreakShield = null;
        isInstalled = false;
    }

    public void Install(IMountController _mountController)
    {
        // Only the first call after a reset takes effect; repeated calls keep the first mount.
        if (!isInstalled)
        {
            mountController = _mountController;

            // Parenting and snapping to the mount's position make the shield follow the mount
            // without any per-frame code.
            this.transform.SetParent(mountController.transform);
            this.transform.position = mountController.transform.position;

            mainCoillider.gameObject.SetActive(true);
            mySpire.gameObject.SetActive(true);

            isInstalled = true;
        }


    }
    #endregion


    /// <summary>
    /// Non-null while the turning coroutine runs; SetUpTurnAround uses it to avoid starting a
    /// second one.
    /// </summary>
    private IEnumerator actionTurnAround = null;
    private Vector3 lastPostition = default;
    private float zAngle = 0;
    private float lastZAngle = 0;

    #region Turn Around + Create + Break Shield
    public void SetUpTurnAround()
    {
        if (!isInstalled)
        {
            if (GameSetting.isTestMode == true) { Debug.LogError("BulletproofShieldController need to be Installed"); }
            return;
        }

        if (actionTurnAround == null)
        {
            lastPostition = this.transform.position;
            actionTurnAround = DoActionTurnAround();
            StartCoroutine(actionTurnAround);
        }
    }

    private IEnumerator DoActionTurnAround()
    {
        lastZAngle = zAngle = 0;

        Quaternion desiredRot = Quaternion.identity;

        while (true)
        {
            yield return Yielders.FixedUpdate;

            // While the shield is broken the sprite is hidden, so neither the sampling nor the
            // rotation step below runs.
            if (!mySpire.gameObject.activeSelf)
                continue;

            //cháy công thức r, do đã nghĩ qua bản chất , giới hạn trước khi quay là 5o
            if (Vector2.Distance(this.transform.position, lastPostition) >= 0.1f)
            {
                // dir points from the current position back toward the previous sample, the
                // opposite of the motion. Atan2 gives its angle from +x, and subtracting 90 makes
                // the local up axis point along dir. Example: moving straight up by 0.2 gives dir
                // (0,-1), Atan2 -90, zAngle -180, so up faces downward.
                Vector3 dir = lastPostition - this.transform.position;
                dir.Normalize();     // Khởi tạo lại độ lơn của vector.
                zAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;

                // The target only changes when the angle differs by at least 5 degrees from the
                // previous sample. lastZAngle is still updated every sample, so a curve turning
                // under 5 degrees per sample keeps the old target.
                if (Math.Abs(lastZAngle - zAngle) >= 5)
                {
                    desiredRot = Quaternion.Euler(0, 0, zAngle);
                }

                lastPostition = this.transform.position;
                lastZAngle = zAngle;
            }

            // Turns at most rotSpeed degrees per second toward the target, so direction changes
            // are eased rather than instant.
            this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, desiredRot, rotSpeed * Time.fixedDeltaTime);
        }
    }

    public void StopTurnAroundAndResetTransform()
    {
        if (!isInstalled)
        {
            if (GameSetting.isTestMode == true) { Debug.LogError("BulletproofShieldController need to be Installed"); }
            return;
        }

        if (actionTurnAround != null)
        {
            StopCoroutine(actionTurnAround);
        }

        actionTurnAround = null;

        this.transform.rotation = Quaternion.identity;
        mainCoillider.gameObject.SetActive(false);
        mySpire.gameObject.SetActive(false);
    }

    public void SetUpCreateShield()
    {
        if (!isInstalled)
        {
            if (GameSetting.isTestMode == true) { Debug.LogError("BulletproofShieldController need to be Installed"); }
            return;
        }

        mainCoillider.gameObject.SetActive(true);
        mySpire.gameObject.SetActive(true);
    }

    public void SetUpBreakShield()
    {
        if (!isInstalled)
        {
            if (GameSetting.isTestMode == true) { Debug.LogError("BulletproofShieldController need to be Installed"); }
            return;
        }

        mainCoillider.gameObject.SetActive(false);
        mySpire.gameObject.SetActive(false);

        // Resetting the tracked position and angles makes the next turn start from the break point
        // and the identity rotation.
        lastPostition = this.transform.position;
        this.transform.rotation = Quaternion.identity;

        lastZAngle = zAngle = 0;

        // Fires after the shield is hidden, so the subscriber sees the shield already broken.
        if (callbackBreakShield != null)
        {
            callbackBreakShield();
        }
    }
    #endregion


    #region main InGame
    /// <summary>
    /// While the shield is hidden its collider is inactive too, so once it breaks no further hits
    /// arrive until SetUpCreateShield.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D other)
    {
        if (!isInstalled)
            return;

        if (other.CompareTag("BulletOfEnemy"))
        {
            // The bullet's components sit on the parent of the tagged collider, not on the
            // collider itself.
            GameObject _otherGameObject = other.transform.parent.gameObject;

            BulletInfo _tmpBulletInfo = _otherGameObject.GetComponent<BulletInfo>();

            BulletController _tmp = _otherGameObject.gameObject.GetComponent<BulletController>();
            if (_tmpBulletInfo != null)
            {
                AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.hit, 1f);

                if (effHitPrefab != null)
                {
                    GamePlayManager.instance.effectManager.CreateEffect(effHitPrefab, _tmp.transform.position, null);
                }

                _tmp.SelfDestruction();

                SetUpBreakShield();
            }
        }
        else if (other.CompareTag("Enemy"))
        {
            Transform parent = other.transform.parent;
            // Only enemies whose parent carries IBossUnderlingController are destroyed and break
            // the shield; other enemies pass through untouched.
            IBossUnderlingController _tmpUnderlingController = parent.GetComponent<IBossUnderlingController>();
            if (_tmpUnderlingController != null)
            {
                AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.hit, 1f);

                if (effHitPrefab != null)
                {
                    GamePlayManager.instance.effectManager.CreateEffect(effHitPrefab, other.transform.position, null);
                }

                _tmpUnderlingController.DestroyEnemy();

                SetUpBreakShield();
                return;
            }  
        }
    }
    #endregion


    #region Callback
    /// <summary>
    /// Invoked by SetUpBreakShield each time the shield breaks; ResetData sets it back to null.
    /// </summary>
    public Action callbackBreakShield;//--> tương tự E_EyeEvilController sẽ gọi tới hàm nếu có tấm chắn bị phá vỡ
    #endregion
}
