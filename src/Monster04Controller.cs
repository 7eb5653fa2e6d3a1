/*
 * A path monster with one gun and an eye that tracks the player's mount. Install prepares the gun
 * and scheduler from the level ratio and captures the mount's transform as the look target, if a
 * mount exists. Run then starts LookAtPlayer, which moves the eye inside its socket every frame
 * until the target is cleared. Slows rescale the gun tempo and the scheduler, and freezes pause
 * both. Reset also clears the target, which ends the eye loop.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Monster04Controller : MonsterWithCustomPathController
{
    [Space(10f)]
    public UnityEventScheduler myEventScheduler;
    public GunController gun;
    public Transform eye;
    /// <summary>
    /// Maximum offset of the eye from the eyeHole centre, in world units.
    /// </summary>
    public float eyeHoleRadius;
    public Transform eyeHole;
    public System.Collections.Generic.List<AudioClip> listRandomSfxShot;
    private Transform lookAtTarget;
    public override IEnemyController.TypeEnemy typeEnemy { get { return IEnemyController.TypeEnemy.Monster_04; } }

    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);
        gun.Install(this.gameObject, 1);
        gun.SetSfxShot(listRandomSfxShot[UnityEngine.Random.Range(0, listRandomSfxShot.Count)]);
        ChangeSpeedForGunBaseOnLevel(gun, level);
        myEventScheduler.speed = GetShotRateSpeedRatioForLevel(level);
        // With no mount, lookAtTarget stays null and the eye loop started by Run exits at once.
        if (GamePlayManager.instance.playerManager.GetMount() != null)
        {
            lookAtTarget = GamePlayManager.instance.playerManager.GetMount().transform;
        }
        else
        {
            lookAtTarget = null;
        }
    }

    public override void Run()
    {
        base.Run();
        myEventScheduler.Run();
        StartCoroutine(LookAtPlayer());
    }

    public override void Retreat()
    {
        base.Retreat();
        gun.SetUpStopShot();
    }

    public void Intro()
    {
        StartMove();
    }

    public void StartShot()
    {
        gun.SetUpShot();
    }

    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
        gun.SetUpTempoShotInfo((100f - totalPercentSlowSpeed) / 100f);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

    public override void FinishSlow(float _percentSpeedSlow)
    {
        base.FinishSlow(_percentSpeedSlow);
        gun.SetUpTempoShotInfo((100f - totalPercentSlowSpeed) / 100f);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

    public override void SetUpFreeze(float time)
    {
        base.SetUpFreeze(time);
        gun.PauseShot();
        myEventScheduler.Pause();
    }

    public override void FinishFreeze()
    {
        base.FinishFreeze();
        gun.ResumeShot();
        myEventScheduler.Resume();
    }

    public override void DestroyEnemy()
    {
        base.DestroyEnemy();
    }

    public override void Reset()
    {
        base.Reset();
        myEventScheduler.Reset();
        gun.ResetData();
        lookAtTarget = null;
    }

    IEnumerator LookAtPlayer()
    {
        while (lookAtTarget != null)
        {
            // The 3D direction is normalised before z is dropped, so the planar vector has length
            // at most 1, and the clamp then caps it at eyeHoleRadius. With a radius of 0.2 and the
            // target straight to the right, the eye sits 0.2 right of the hole centre.
            Vector3 direction = lookAtTarget.position - eyeHole.position;
            direction = direction.normalized;
            Vector2 direction2d = new Vector2(direction.x, direction.y);
            direction2d = Vector2.ClampMagnitude(direction2d, eyeHoleRadius);
            // Only x and y follow the hole; the eye keeps its own z.
            eye.position = new Vector3(eyeHole.transform.position.x + direction2d.x, eyeHole.transform.position.y + direction2d.y, eye.position.z);
			yield return null;
        }
        yield break;
    }

	public override void CallEventDie ()
	{
		base.CallEventDie ();
		GamePlayManager.instance.collectionInfo.numMonster04Killed++;
	}
}
