/*
 * A path monster with three guns fired in a fixed centre, left, right sequence by a coroutine
 * instead of each gun's own timing. Install sets up all three guns with one shared random sound
 * and derives two delays from the level ratio. It keeps copies of those delays so later slows
 * always start from the level-adjusted values. StartShot launches the loop once. A freeze clears
 * canShot, which holds the loop and its between-gun countdown, while Retreat and Reset stop the
 * coroutine outright.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Monster03Controller : MonsterWithCustomPathController
{
    /// <summary>
    /// Handle of the running DoActionShot coroutine; null means no loop is running, which StartShot
    /// relies on to avoid starting a second one.
    /// </summary>
    private IEnumerator actionShot;

    [Space(10f)]
    public UnityEventScheduler myEventScheduler;
	[Header("Gun Setting")]
	public GunController gun;
	public GunController gunLeft;
	public GunController gunRight;
	/// <summary>
	/// Firing gate: false during a freeze and after Reset, true after StartShot or FinishFreeze.
	/// </summary>
	private bool canShot;
    public List<AudioClip> listRandomSfxShot;
    private float timeDelayChangeNextGun;
    private float shotDelay;
    public float baseTimeDelayChangeNextGun = 0.3f;
    public float baseShotDelay = 0.8f;
    private float saveTimeDelayChangeNextGun;
    private float saveShotDelay;
    public override IEnemyController.TypeEnemy typeEnemy { get { return IEnemyController.TypeEnemy.Monster_03; } }

    public override void Awake()
    {
        base.Awake();
    }

	public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
	{
		base.Install(level, index, movePath, retreatPath, idlePath);
        // One index is drawn so that all three guns share the same shot sound.
        int _indexSfxShotForGun = UnityEngine.Random.Range(0, listRandomSfxShot.Count);
        gun.Install (this.gameObject, 1);
        gun.SetSfxShot(listRandomSfxShot[_indexSfxShotForGun]);
        gunLeft.Install (this.gameObject, 1);
        gunLeft.SetSfxShot(listRandomSfxShot[_indexSfxShotForGun]);
        gunRight.Install (this.gameObject, 1);
        gunRight.SetSfxShot(listRandomSfxShot[_indexSfxShotForGun]);
		ChangeSpeedForGunBaseOnLevel (gun, level);
		ChangeSpeedForGunBaseOnLevel (gunLeft, level);
		ChangeSpeedForGunBaseOnLevel (gunRight, level);
		// Delays shrink as the level ratio grows: with a ratio of 2, 0.3 becomes 0.15 and 0.8
		// becomes 0.4.
		timeDelayChangeNextGun = baseTimeDelayChangeNextGun / GetShotRateSpeedRatioForLevel (level);
		shotDelay = baseShotDelay / GetShotRateSpeedRatioForLevel (level);
		saveTimeDelayChangeNextGun = timeDelayChangeNextGun;
        saveShotDelay = shotDelay;
        myEventScheduler.speed = GetShotRateSpeedRatioForLevel(level);
    }

    public override void Run()
    {
        base.Run();
        myEventScheduler.Run();
    }

	public override void Retreat ()
	{
		base.Retreat ();
        if (actionShot != null) StopCoroutine(actionShot);
        actionShot = null;
    }

    public void Intro()
    {
        StartMove();
    }

    public void StartShot()
    {
		canShot = true;
        if (actionShot == null)
        {
            actionShot = DoActionShot();
            StartCoroutine(actionShot);
        }
    }

    IEnumerator DoActionShot()
    {
        // The loop ends by itself once the object is deactivated, then clears its handle so a
        // later StartShot can restart it.
        while (gameObject != null && gameObject.activeSelf)
        {
            if (canShot)
            {
                gun.SetUpShot();
                yield return StartCoroutine(DoActionWaitToNextShot());
                gunLeft.SetUpShot();
                yield return StartCoroutine(DoActionWaitToNextShot());
                gunRight.SetUpShot();
                // This pause after the right gun is a plain timed wait and does not check canShot.
                yield return Yielders.Get(shotDelay);
            }
            else
            {
                // While firing is not allowed, the loop polls once per physics step.
                yield return Yielders.FixedUpdate;
            }
        }
        actionShot = null;
        yield break;
    }

    IEnumerator DoActionWaitToNextShot()
    {
        float _tmpTime = 0;
        // Time accrues only on physics steps where canShot is true, so a freeze halts the
        // countdown without restarting it.
        while (_tmpTime < timeDelayChangeNextGun)
        {
            yield return Yielders.FixedUpdate;
            if (canShot)
            {
                _tmpTime += Time.fixedDeltaTime;
            }
        }
        yield return null;
    }

    public override void SetUpSlow (float _time, float _percentSpeedSlow)
	{
		base.SetUpSlow (_time, _percentSpeedSlow);
		// Dividing the saved value by the speed factor lengthens the delay: 0.4 under a 50 percent
		// total slow becomes 0.8. Starting from the saved copy keeps repeated slows from
		// compounding.
		timeDelayChangeNextGun = saveTimeDelayChangeNextGun / ((100f - totalPercentSlowSpeed) / 100f);
		shotDelay = saveShotDelay / ((100f - totalPercentSlowSpeed) / 100f);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

	public override void FinishSlow (float _percentSpeedSlow)
	{
		base.FinishSlow (_percentSpeedSlow);
		timeDelayChangeNextGun = saveTimeDelayChangeNextGun / ((100f - totalPercentSlowSpeed) / 100f);
		shotDelay = saveShotDelay / ((100f - totalPercentSlowSpeed) / 100f);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

	public override void SetUpFreeze (float time)
	{
		base.SetUpFreeze (time);
		canShot = false;
        myEventScheduler.Pause();
    }

	public override void FinishFreeze ()
	{
		base.FinishFreeze ();
		canShot = true;
        myEventScheduler.Resume();
    }

	public override void DestroyEnemy ()
	{
		base.DestroyEnemy ();
	}

	public override void Reset ()
    {
        base.Reset();
        if (actionShot != null) StopCoroutine(actionShot);
        actionShot = null;
        canShot = false;
        myEventScheduler.Reset();
        gun.ResetData();
		gunLeft.ResetData ();
		gunRight.ResetData ();
    }

	public override void CallEventDie ()
	{
		base.CallEventDie ();
		GamePlayManager.instance.collectionInfo.numMonster03Killed++;
	}
}
