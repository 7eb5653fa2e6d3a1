/*
 * Controls one minion in a chain linked through nextMonster. When a minion is killed by damage,
 * every later minion in the chain starts its explode animation at once. Each one's animation event
 * then fires finalGun and schedules that minion's death 0.1 s later. When the chain's head dies,
 * the chain is instead taken down through DieWithoutShot with no shots. isExploding marks minions
 * already set off, so destroying them does not start the chain again, and Reset clears it along
 * with the animator pose.
 */
using UnityEngine;

public class Monster26MinionController : MonsterWithCustomPathController
{
    public Animator anim;
    public IGunController finalGun;
    [Space(10)]
    public UnityEventScheduler myEventScheduler;

    bool isExploding = false;

    #region OVERRIDE FUNCTION
    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);
        finalGun.Install(gameObject, 1, null);
    }

    public override void Run()
    {
        base.Run();
        myEventScheduler.Run();
    }

    #endregion

    #region ACTION MOVE

    public void Intro()
    {
        StartMove();
    }
    #endregion

    public override void Reset()
    {
        base.Reset();
        myEventScheduler.Reset();
        finalGun.ResetData();
        anim.Play("Idle");
        // Advancing the animator 0.1 s applies the Idle pose at once, clearing any explode pose
        // before reuse.
        anim.Update(0.1f);
        isExploding = false;
    }

    public override void DestroyEnemy()
    {
        // Only a death with hp at or below 0 sets off the next minion, so deaths started by
        // DieWithoutShot are not meant to trigger explosions.
        if (state == State.die && hp <= 0)
        {
            if (nextMonster != null && nextMonster.state != State.die && nextMonster.state != State.none && !isExploding)
            {
                Monster26MinionController _next = nextMonster as Monster26MinionController;
                if (_next)
                {
                    _next.DieAndShot();
                }
            }
        }
        base.DestroyEnemy();
    }
    /// <summary>
    /// The recursion sets off every later live minion in the same call, so they all start exploding
    /// together. Movement is paused so that each explosion plays in place.
    /// </summary>
    public void DieAndShot()
    {
        isExploding = true;
        PauseMoving();
        anim.SetTrigger("Explode");
        if (nextMonster != null && nextMonster.state != State.die && nextMonster.state != State.none)
        {
            Monster26MinionController _next = nextMonster as Monster26MinionController;
            if (_next)
            {
                _next.DieAndShot();
            }
        }
    }

    /// <summary>
    /// Called from the Explode animation event through Monster26MinionAnimationEventTrigger.
    /// </summary>
    public void OnAnimExplodeFinised()
    {
        finalGun.SetUpShot();
        SetUpDelayDie(0.1f);
    }

    public void DieWithoutShot()
    {
        // Later minions are handled first, so the tail of the chain dies before this one.
        if (nextMonster != null && nextMonster.state != State.die && nextMonster.state != State.none)
        {
            Monster26MinionController _next = nextMonster as Monster26MinionController;
            if (_next)
            {
                _next.DieWithoutShot();
            }
        }
        SetUpDie();
    }

    #region Hit
    public override void SetUpHit(BulletParticleInfo _bulletInfo, Vector3 _posOfHit)
    {
        base.SetUpHit(_bulletInfo, _posOfHit);
    }

    public override void SetUpHit(Collider2D _bodyOfCollider)
    {
        base.SetUpHit(_bodyOfCollider);
    }
    #endregion
    #region EVENT SLOW, FREEZE, DIE
    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

    public override void FinishSlow(float _percentSpeedSlow)
    {
        base.FinishSlow(_percentSpeedSlow);
        myEventScheduler.SetSpeedScale((100f - totalPercentSlowSpeed) / 100f);
    }

    public override void SetUpFreeze(float time)
    {
        base.SetUpFreeze(time);
        myEventScheduler.Pause();
    }

    public override void FinishFreeze()
    {
        base.FinishFreeze();
        myEventScheduler.Resume();
    }

    #endregion
}
