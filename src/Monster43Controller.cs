/*
 * Drives a path-following enemy whose gun fires only once, when its death animation finishes.
 * Install scales the gun and the event scheduler by level, and slow and freeze scale or pause the
 * scheduler. SetUpDie plays the Die animation instead of dying at once. OnAnimationDieFinished
 * then fires the gun, snaps to Idle and runs the base death handling.
 */
using UnityEngine;

public class Monster43Controller : MonsterWithCustomPathController
{

	[Space(10)]
	public UnityEventScheduler myEventScheduler;

	#region Gun

	[Header("Gun Setting")]
    public GunController gun;

    #endregion

	public override IEnemyController.TypeEnemy typeEnemy {
		get {
			return IEnemyController.TypeEnemy.Monster_43;
		}
	}

    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);

        gun.Install(gameObject, 1, null);

		ChangeSpeedForGunBaseOnLevel (gun, level);

		myEventScheduler.speed = GetShotRateSpeedRatioForLevel (level);

    }

	public override void Run()
	{
		base.Run();
		myEventScheduler.Run();
	}

    #region Move

    public void Intro()
    {
        StartMove();
    }

    #endregion

	#region Slow
	public override void SetUpSlow(float _time, float _percentSpeedSlow)
	{
		base.SetUpSlow(_time, _percentSpeedSlow);
		myEventScheduler.SetSpeedScale ((100-totalPercentSlowSpeed)/100);
	}
	public override void FinishSlow(float _percentSpeedSlow)
	{
		base.FinishSlow(_percentSpeedSlow);
		myEventScheduler.SetSpeedScale ((100-totalPercentSlowSpeed)/100);
	}
	#endregion

	#region Freeze
	public override void SetUpFreeze(float time)
	{
		base.SetUpFreeze(time);
		myEventScheduler.Pause ();
	}
	public override void FinishFreeze()
	{
		base.FinishFreeze();
		myEventScheduler.Resume ();
	}
	#endregion

	#region SetUp Die

	/// <summary>
	/// Makes SetUpDie act once per life, even if it is called again while the Die animation plays.
	/// Reset clears it.
	/// </summary>
	private bool isDying = false;
	public override void SetUpDie()
	{
		if (!isDying) {
			isDying = true;
			// Stops further damage while the Die animation is still playing.
			canBeDamaged = false;
            
            PauseMoving();
            // Ends every coroutine on this component so nothing keeps running during the death
            // animation.
            StopAllCoroutines();
            if (myAnimator != null)
            {
                // Restores the animator to animatorSpeed before the Die trigger is set.
                myAnimator.speed = 1f * animatorSpeed;
            }
            ResetBodyColor();
			ResetPiecesOfBody ();

			myAnimator.SetTrigger("Die");
		}
    }

	#endregion

	public override void Reset()
	{
		base.Reset();
		isDying = false;
		myEventScheduler.Reset();

		gun.ResetData();
	}

	/// <summary>
	/// Fires the gun after the Die animation, then finishes death through the base class, which the
	/// override above does not call.
	/// </summary>
	public void OnAnimationDieFinished() {
		gun.SetUpShot ();
		myAnimator.Play ("Idle");
		myAnimator.Update (0.1f);

		base.SetUpDie ();
	}

	public override void CallEventDie () {
		base.CallEventDie ();
		GamePlayManager.instance.collectionInfo.numMonster43Killed += 1;
	}
}
