/// <summary>
/// Runs a pet that throws a batch of pickups on a timer while flying. Install sets the throw chance
/// from the level and the batch size from the evolution level. SetUpFly then starts one fixed-step
/// coroutine. That coroutine counts time, stops counting while silent, and after each delay builds
/// a list of at most one weighted-random power-up plus gold and hands it to the item manager.
/// HideAndWaitToRevive stops the coroutine and clears its handle so SetUpRevive can start a new
/// one. Every method except ResetData returns early until Install has run.
/// </summary>
public class Pet30Controller : IPetController
{
    private enum State
    {
        none,
        fly
    }

    private enum SubState
    {
        none,
        silent
    }

    private State currentState;
    private SubState currentSubState;
    /// <summary>
    /// Weighted table for the power-up pick; an entry's weight matters only relative to the sum of
    /// all weights.
    /// </summary>
    public System.Collections.Generic.List<ItemTypeDrop> listPowerUp;
    public float basicThrowPowerUpChance;
    public float additionalThrowPowerUpChance;
    public int basicNumItemThrown;
    public int additionalNumItemThrown;
    public UnityEngine.GameObject goldPrefab;
    public float timeDelayToThrowItem;
    /// <summary>
    /// A percent, checked against an integer roll of 0 to 99 (Range excludes 100). A value of 20
    /// passes on 20 of every 100 rolls.
    /// </summary>
    float currentThrowPowerUpChance;
    /// <summary>
    /// Items per throw, counting the power-up when one is rolled.
    /// </summary>
    int currentNumItemThrown;
    /// <summary>
    /// Only SetUpFly sets this true; ResetData and Install clear it. While it is false the
    /// coroutine keeps counting time.
    /// </summary>
    bool canThrowItem;
    /// <summary>
    /// Handle of the running throw coroutine. SetUpFly and SetUpRevive start a new one only when
    /// this is null.
    /// </summary>
    System.Collections.IEnumerator actionThrowItem;

    public override void ResetData()
    {
        base.ResetData();
        this.canThrowItem = false;
        this.currentState = State.none;
        this.currentSubState = SubState.none;

    }

    public override void Install(int _level, int _levelEvolution, int _maxPowerUpCanCollect)
    {
        // Later calls are ignored, so the first Install fixes the chance and the batch size.
        if (isInstalled == false)
        {
            if (GameSetting.gameMode == GameSetting.GameMode.test)
            {
                UnityEngine.Debug.Log("INSTALL PET! - level: " + _level + " - PowerUp Can Collect: " + _maxPowerUpCanCollect);
            }
            currentLevel = _level;
            currentLevelEvolution = _levelEvolution;
            maxPowerUpCanCollect = _maxPowerUpCanCollect;
            powerUpCollected = 0;
            // Example: basic 10, additional 5, level 3 gives 10 + 2 * 5 = 20.
            currentThrowPowerUpChance = basicThrowPowerUpChance + (currentLevel - 1) * additionalThrowPowerUpChance;
            // Example: basic 3, additional 1, evolution 2 gives 4 items per throw.
            currentNumItemThrown = basicNumItemThrown + (currentLevelEvolution - 1) * additionalNumItemThrown;

            actionThrowItem = null;
            canThrowItem = false;
            this.currentState = State.none;
            this.currentSubState = SubState.none;
            isInstalled = true;
        }
    }

    public override void InstallGun()
    {
        if (isInstalled == false)
            return;
    }

    public override void SetUpFly()
    {
        if (isInstalled == false)
            return;
        // Only the change into fly enables throwing and starts the coroutine; calls while already
        // flying do nothing.
        if (currentState != State.fly)
        {
            currentState = State.fly;
            canThrowItem = true;
            if (this.actionThrowItem == null)
            {
                actionThrowItem = DoActionThrowItem();
                StartCoroutine(actionThrowItem);
            }
        }
    }

    System.Collections.IEnumerator DoActionThrowItem()
    {
        // With nothing to throw, the coroutine clears its own handle and ends so a later start can
        // try again.
        if (currentNumItemThrown <= 0)
        {
            actionThrowItem = null;
            yield break;
        }
        float _tmpTime = 0;
        System.Collections.Generic.List<UnityEngine.GameObject> _tmpListItem = new System.Collections.Generic.List<UnityEngine.GameObject>();
        int _numItemCanBeThrown = 0;
        int _tmpTyleRaPowerUp = 0;
        float _tmpTong = 0;
        float _tmp = 0;
        while (true)
        {
            yield return Yielders.FixedUpdate;
            // Silence freezes the timer without resetting it, so counting picks up where it
            // stopped.
            if (currentSubState != SubState.silent)
            {
                _tmpTime += UnityEngine.Time.fixedDeltaTime;
                // If canThrowItem was false, the timer has already passed the delay, so the throw
                // comes on the first tick after it turns true.
                if (_tmpTime >= timeDelayToThrowItem && canThrowItem)
                {
                    _numItemCanBeThrown = currentNumItemThrown;
                    if (_tmpListItem == null)
                    {
                        _tmpListItem = new System.Collections.Generic.List<UnityEngine.GameObject>();
                    }
                    else
                    {
                        _tmpListItem.Clear();
                    }
                    _tmpTyleRaPowerUp = UnityEngine.Random.Range(0, 100);
                    if (_tmpTyleRaPowerUp < currentThrowPowerUpChance)
                    {
                        // random vat pham to throw power up
                        _tmpTong = 0;
                        for (int i = 0; i < listPowerUp.Count; i++)
                        {
                            _tmpTong += listPowerUp[i].weight;
                        }
                        float _rdTyLe = UnityEngine.Random.Range(0, _tmpTong);
                        // Picks the first entry whose running weight total is above the roll. With
                        // weights 2, 3, 5 and a roll of 4.2, the totals are 2 then 5, so the
                        // second entry is chosen.
                        for (int i = 0; i < listPowerUp.Count; i++)
                        {
                            _tmp = 0;
                            for (int j = i; j >= 0; j--)
                            {
                                _tmp += listPowerUp[j].weight;
                            }
                            if (_rdTyLe < _tmp)
                            {
                                _tmpListItem.Add(listPowerUp[i].item);
                                break;
                            }
                        }
                        // The power-up uses one slot, leaving one fewer for gold.
                        _numItemCanBeThrown--;
                    }
                    // Fills the remaining slots with gold. A batch of 4 with a power-up rolled
                    // adds three gold.
                    if (_numItemCanBeThrown > 0)
                    {
                        for (int i = 0; i < _numItemCanBeThrown; i++)
                        {
                            _tmpListItem.Add(goldPrefab);
                        }
                    }
                    GamePlayManager.instance.itemManager.CreateItems(_tmpListItem, transform.position,new RandomValue(-1,1),new RandomValue(3,3.5f));
                    // Resetting to zero makes the next throw wait a full delay.
                    _tmpTime = 0;
                }
            }
        }
    }

    public override void SetUpSilent()
    {
        if (isInstalled == false)
            return;
        if (currentSubState != SubState.silent)
        {
            currentSubState = SubState.silent;
        }
    }

    public override void SetUpFinishSilent()
    {
        if (isInstalled == false)
            return;
        if (currentSubState == SubState.silent)
        {
            currentSubState = SubState.none;
        }
    }

    public override void HideAndWaitToRevive()
    {
        if (isInstalled == false)
            return;
        currentState = State.none;
        currentSubState = SubState.none;
        CancelInvoke();
        // StopAllCoroutines ends both the follow and throw coroutines, so both handles are nulled
        // to match. The pet then snaps onto its target and follows it again.
        StopAllCoroutines();
        actionFollow = null;
        actionThrowItem = null;

        transform.position = objFollow.transform.position;
        SetUpFollow(objFollow);
    }

    public override void SetUpRevive()
    {
        if (isInstalled == false)
            return;
        // canThrowItem is left as it was, so throwing resumes only if it was enabled before
        // hiding.
        currentState = State.fly;
        if (this.actionThrowItem == null)
        {
            actionThrowItem = DoActionThrowItem();
            StartCoroutine(actionThrowItem);
        }
    }

    [UnityEngine.ContextMenu("Get Level Up")]
    public override void GetItemLevelUp()
    {
        if (isInstalled == false)
            return;
        // Level-ups stop at the cap; with a cap of 3, the fourth call returns early.
        if (powerUpCollected >= maxPowerUpCanCollect)
            return;
        powerUpCollected++;
        // Only the level rises; the throw chance keeps the value set in Install.
        currentLevel++;
    }
}
