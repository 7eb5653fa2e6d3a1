/*
 * Drives a rechargeable shield through a three-state machine. InitFirst reads the level's cooldown
 * and hooks host events, and Install must follow it. After that, the first shot moves None to
 * Ready, a shield break moves Ready to Charge and starts a fixed-step countdown, and the
 * countdown's end returns to Ready. actionCreateShield holds the running countdown so only one
 * runs at a time. timeCountDown persists across hide and revive, so a paused charge resumes where
 * it stopped.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using Yield = Yielders;


public class SkillGoldenFleeceController : IQuadeviaSkillController {
    public enum State {
        None, Charge, Ready,
    }

    private State currentState = State.None;
    public Animator myAnimator;

    // data
    private SkillTheGoldenFleeceInfo skillInfo;

    // state
    private IMountController host;
    private IEnumerator actionCreateShield;
    private System.Action onCreateShield;
    private float timeCountDown;
    private int level;
    /// <summary>
    /// canCreateShield is false while the host is silenced, which freezes the countdown.
    /// </summary>
    private bool isInitFirst = false, canCreateShield;

    public bool isReady
    { get { if (currentState == State.Ready) return true; return false; } }

    #region initial data

    private void Awake() {
        ResetData();
    }

    public void ResetData() {
        isInstalled = false;
        isInitFirst = false;
    }

    void OnDisable() {
        StopAllCoroutines();
        actionCreateShield = null;
    }

    /// <summary>
    /// level is 1-based into levelInfo. Later calls return early until ResetData clears
    /// isInitFirst.
    /// </summary>
    public void InitFirst (SkillTheGoldenFleeceInfo _skillInfo, IMountController _host, int _level) {
        if (isInitFirst) return;

        skillInfo = _skillInfo;
        host = _host;
        level = _level;
        currentState = State.None;

        cooldown = _skillInfo.levelInfo[level - 1].cooldown;
        timeCountDown = 0;

        canCreateShield = true;
        actionCreateShield = null;

        host.onInstallGun += Install;
        host.onShot += SetUpShot;
        host.onBreakShield += SetUpBreakShield;

        host.onBeginSilent += delegate () {
            canCreateShield = false;
        };
        host.onFinishSilent += delegate () {
            canCreateShield = true;
        };

        // Stops the countdown but keeps timeCountDown, so revive continues from the time already
        // charged.
        host.onHideAndWaitToRevive += delegate () {
            myAnimator.SetTrigger("ResetAnim");

            StopAllCoroutines();
            actionCreateShield = null;
        };
        // Only a charging shield restarts its countdown; Ready or None needs no coroutine.
        host.onRevive += delegate () {
            // prepare data update cool down
            if (currentState == State.Charge) {
                myAnimator.SetTrigger("Charge");

                if (actionCreateShield == null) {
                    actionCreateShield = DoActionCountDownToCreateShield();
                    StartCoroutine(actionCreateShield);
                }
            }
        };

        myAnimator.SetTrigger( "ResetAnim");
        isInitFirst = true;
    }
    #endregion
    #region Hàm dùng chung

    public void Install() {
        if (!isInitFirst) return;
        if (isInstalled) return;

        isInstalled = true;
    }

    public override void SetUpShot() {
        if (!isInstalled) return;

        if (currentState == State.None) {
            currentState = State.Ready;
            myAnimator.SetTrigger("Ready");
        }
    }

    public void SetUpBreakShield() {
        if (!isInstalled) return;

        if (currentState == State.Ready) {
            myAnimator.SetTrigger("Break");
            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.breakShield, 1f);

            currentState = State.Charge;

            // The null check keeps a second break from starting a parallel countdown.
            if (actionCreateShield == null) {
                actionCreateShield = DoActionCountDownToCreateShield();
                StartCoroutine(actionCreateShield);
            }
        }
    }

    IEnumerator DoActionCountDownToCreateShield() {
        // Time only advances while canCreateShield is true, so a 3 s cooldown with 1 s of silence
        // takes about 4 s.
        while (timeCountDown < cooldown) {
            yield return Yield.FixedUpdate;
            if (canCreateShield) timeCountDown += Time.fixedDeltaTime;
        }

        // If the host is inactive, the state stays Charge with timeCountDown at or above cooldown,
        // so the restart on revive passes the loop at once and finishes.
        if (host != null && host.gameObject.activeSelf) {
            currentState = State.Ready;
            timeCountDown = 0;

            myAnimator.SetTrigger("Ready");
            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.createShield, 1f);

            if (onCreateShield != null) onCreateShield();
        }

        actionCreateShield = null;
    }

    #endregion
}
