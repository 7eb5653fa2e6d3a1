/*
 * Gives the player a shield that the pet remakes after a cooldown, instead of attacking. SetUpFly
 * starts one endless coroutine that calls OnCreateShield whenever the pet flies, canCreateShield
 * is set and the player has a mount. SetUpBreakShield must be called from outside when the shield
 * breaks; it runs a cooldown that counts only during fly and then allows a new shield. Silence and
 * stop calls change the single currentState, which pauses both creation and cooldown.
 */
using System;
using System.Collections;
using UnityEngine;

public class PetTemp00Controller : IPetController
{
    enum State
    {
        none,
        fly,
        silent,
        waitToRevive
    }

    /// <summary>
    /// One enum covers flight, silence and waiting to revive, so entering silence leaves fly and
    /// pauses the shield logic.
    /// </summary>
    private State currentState;
    /// <summary>
    /// Invoked directly when a shield is due, so it must be assigned before the pet flies with a
    /// mounted player.
    /// </summary>
    [NonSerialized] public Action OnCreateShield;

    private bool canCreateShield;
    public float timeDelayToCreateShieldAgain;
    private float countTimeDelayToCreateShieldAgain;
    /// <summary>
    /// Inspector value saved in Awake, so each recalculation of the delay starts from the original.
    /// </summary>
    private float saveTimeDelay;
    private IEnumerator actionCreateShield;
    private IEnumerator actionBreakShield;

    private void Awake()
    {
        saveTimeDelay = timeDelayToCreateShieldAgain;
    }

    public override void Install(int _level, int _levelEvolution,int _maxPowerUpCanCollect)
    {
        if (!isInstalled)
        {
            currentLevel = _level;
            currentLevelEvolution = _levelEvolution;
            maxPowerUpCanCollect = _maxPowerUpCanCollect;
            powerUpCollected = 0;
            // The delay falls by one full base delay per level: base 5 gives 5 at level 1 and 0 at
            // level 2, where the cooldown loop then ends at once.
            timeDelayToCreateShieldAgain = saveTimeDelay - (currentLevel - 1) * saveTimeDelay;
            currentState = State.none;
            canCreateShield = true;
            isInstalled = true;
        }
    }

    public override void SetUpFly()
    {
        if (!isInstalled)
            return;

        if (currentState != State.fly)
        {
            currentState = State.fly;
            SetUpCreateShield();
        }
    }

    public void SetUpCreateShield()
    {
        if (!isInstalled)
            return;

        // The handle keeps a single creation loop running however often this is called.
        if (actionCreateShield == null)
        {
            actionCreateShield = DoActionCreateShield();
            StartCoroutine(actionCreateShield);
        }
    }

    IEnumerator DoActionCreateShield()
    {
        while (true)
        {
            if (currentState == State.fly && canCreateShield && GamePlayManager.instance.playerManager.GetMount() != null)
            {
                OnCreateShield();
                // Cleared so that only one shield is made until the cooldown restores the flag.
                canCreateShield = false;
            }
            yield return Yielders.FixedUpdate;
        }
    }

    public void SetUpBreakShield()
    {
        if (!isInstalled)
            return;

        // A break during a running cooldown is ignored rather than restarting it.
        if (actionBreakShield == null)
        {
            countTimeDelayToCreateShieldAgain = 0f;
            actionBreakShield = DoActionBreakeShield();
            StartCoroutine(actionBreakShield);
        }
    }

    IEnumerator DoActionBreakeShield()
    {
        while (countTimeDelayToCreateShieldAgain < timeDelayToCreateShieldAgain)
        {
            yield return Yielders.FixedUpdate;
            if (currentState == State.fly)
                countTimeDelayToCreateShieldAgain += Time.fixedDeltaTime;
        }

        // If the pet is not flying when the count finishes, the flag stays false until another
        // cooldown or SetUpRevive.
        if (currentState == State.fly)
            canCreateShield = true;
        actionBreakShield = null;
    }

    public override void SetUpSilent()
    {
        if (!isInstalled)
            return;

        if (currentState != State.silent)
        {
            currentState = State.silent;
        }
    }

    public override void SetUpFinishSilent()
    {
        if (!isInstalled)
            return;

        if (currentState == State.silent)
        {
            currentState = State.fly;
        }
    }

    public override void HideAndWaitToRevive()
    {
        if (!isInstalled)
            return;

        if (currentState != State.waitToRevive)
        {
            currentState = State.waitToRevive;
            CancelInvoke();
            StopAllCoroutines();
            canCreateShield = false;
            actionFollow = null;
            // Both handles are nulled because StopAllCoroutines ended their loops; otherwise
            // SetUpCreateShield and SetUpBreakShield would never start them again.
            actionCreateShield = null;
            actionBreakShield = null;

            transform.position = objFollow.transform.position;
            this.SetUpFollow(objFollow);
        }
    }


    public override void SetUpRevive()
    {
        if (!isInstalled)
            return;

        // The state becomes none, not fly, so the next SetUpFly passes its check and restarts the
        // creation loop.
        currentState = State.none;
        timeDelayToCreateShieldAgain = saveTimeDelay - (currentLevel - 1) * saveTimeDelay;
        canCreateShield = true;
    }

    public override void SetUpStopAction()
    {
        if (!isInstalled)
            return;

        // Setting none pauses shield creation and cooldown counting; a later SetUpFly resumes them
        // in the still-running loops.
        currentState = State.none;
    }
}
