/*
 * Path-following monster with a rage meter. Each hit taken while it is not frozen, not already
 * angry and damageable adds one to currentHit. Reaching limitToAngry stops the monster on its path
 * and starts angryGun. A coroutine started in Intro drains the meter in steps, and when the meter
 * empties an angry monster returns to normal, resumes its path and stops shooting. Freeze pauses
 * both draining and shooting, slow scales the gun tempo and the event scheduler, and Reset clears
 * the meter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monster27Controller : MonsterWithCustomPathController
{
    public Animator anim;
    public GunController angryGun;
    public AudioClip sfxShot;
    public float limitToAngry;
    /// <summary>
    /// Seconds to drain a full meter: it loses a fifth of limitToAngry every fifth of this time.
    /// </summary>
    public float timeDelayToCalmDown = 0.2f;
    [Space(10)]
    public UnityEventScheduler myEventScheduler;
    bool isAngry = false;
    bool isHited = false;
    float currentHit;

    #region OVERRIDE FUNCTION
    public override TypeEnemy typeEnemy
    {
        get
        {
            return TypeEnemy.Monster_27;
        }
    }

    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);
        angryGun.Install(gameObject, 1, null);
        angryGun.SetSfxShot(sfxShot);
        // Gun speed and scheduler speed both scale with the level.
        ChangeSpeedForGunBaseOnLevel(angryGun, level);
        myEventScheduler.speed = GetShotRateSpeedRatioForLevel(level);
    }

    public override void Run()
    {
        base.Run();
        myEventScheduler.Run();
    }

    public override void Retreat()
    {
        base.Retreat();
    }

    #endregion

    #region ACTION MOVE

    public void Intro()
    {
        StartMove();

        StartCoroutine(DoActionToCalmDown());
    }

    #endregion

    #region Action Skill

    /// <summary>
    /// With limitToAngry 10 and timeDelayToCalmDown 0.2, the meter drops by 2 every 0.04 s, so a
    /// full meter empties in five ticks. Draining continues while angry, so anger lasts about that
    /// long when the monster is not frozen. The loop exits once the object is inactive.
    /// </summary>
    IEnumerator DoActionToCalmDown()
    {
        while (gameObject != null && gameObject.activeSelf)
        {
            yield return Yielders.Get(timeDelayToCalmDown / 5f);
            if (!isFreeze && currentHit > 0)
            {
                currentHit -= limitToAngry / 5f;
                if (currentHit <= 0)
                {
                    currentHit = 0;
                    if (isAngry)
                    {
                        myAnimator.SetTrigger("Normal");
                        splineMove.Resume();
                        angryGun.SetUpStopShot();

                        isAngry = false;
                    }
                }
            }
        }
    }

    public void StartShot()
    {
        if (GameSetting.gameMode == GameSetting.GameMode.test)
            Debug.Log(name + ":START SHOT");
    }
    #endregion

    #region Event Bullet
    public override void SetUpHit(Collider2D _bodyOfBullet)
    {
        base.SetUpHit(_bodyOfBullet);
        // Hits taken while angry are not counted, so during anger the meter only drains.
        if (!isFreeze && !isAngry && canBeDamaged)
        {
            currentHit++;
            if(currentHit >= limitToAngry)
            {
                myAnimator.SetTrigger("Angry");
                // Clamping to the limit makes draining from anger always take the same number of
                // steps.
                currentHit = limitToAngry;
                isAngry = true;
                // Pause(0f) stops path movement; DoActionToCalmDown resumes it.
                splineMove.Pause(0f);

                angryGun.SetUpShot();
            }
        }
    }

    public override void SetUpHit(BulletParticleInfo _bulletInfo, Vector3 _posOfHit)
    {
        base.SetUpHit(_bulletInfo, _posOfHit);
        if (!isFreeze&& !isAngry && canBeDamaged)
        {
            currentHit++;
            if (currentHit >= limitToAngry)
            {
                myAnimator.SetTrigger("Angry");
                currentHit = limitToAngry;
                isAngry = true;
                splineMove.Pause(0f);

                angryGun.SetUpShot();
            }
        }
    }
    #endregion

    #region EVENT SLOW, FREEZE, DIE
    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
        // The same fraction is used for gun and scheduler, so totalPercentSlowSpeed 50 gives 0.5.
        angryGun.SetUpTempoShotInfo((100f - totalPercentSlowSpeed) / 100f);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

    public override void FinishSlow(float _percentSpeedSlow)
    {
        base.FinishSlow(_percentSpeedSlow);
        angryGun.SetUpTempoShotInfo((100f - totalPercentSlowSpeed) / 100f);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

    public override void SetUpFreeze(float time)
    {
        base.SetUpFreeze(time);
        // Only a gun firing from anger is stopped, and FinishFreeze restarts it under the same
        // condition.
        if (isAngry)
        {
            angryGun.SetUpStopShot();
        }
        myEventScheduler.Pause();
    }

    public override void FinishFreeze()
    {
        base.FinishFreeze();
        if (isAngry)
        {
            angryGun.SetUpShot();
        }
        myEventScheduler.Resume();
    }

    public override void DestroyEnemy()
    {
        base.DestroyEnemy();
    }

    public override void SetUpDie()
    {
        // Playing IdleNormal and advancing 0.1 s sets the calm pose before the base death handling
        // runs.
        myAnimator.Play("IdleNormal");
        myAnimator.Update(0.1f);
        base.SetUpDie();
    }

    public override void Reset()
    {
        base.Reset();
        myEventScheduler.Reset();
        angryGun.ResetData();

        currentHit = 0;
        // Clearing anger and the meter lets a reused monster start calm.
        isAngry = false;
    }
    public override void CallEventDie()
    {
        base.CallEventDie();
        GamePlayManager.instance.collectionInfo.numMonster27Killed++;
    }
    #endregion
}
