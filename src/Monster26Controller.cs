/*
 * Heads a chain of Monster26MinionController objects linked through nextMonster and otherwise
 * follows its custom path. Run starts a UnityEventScheduler that slows with totalPercentSlowSpeed
 * and pauses while frozen. When this monster is destroyed after dying, the next live minion is
 * told to die without firing, and that cascades down the chain.
 */
using UnityEngine;

public class Monster26Controller : MonsterWithCustomPathController
{
    [Space(10)]
    public UnityEventScheduler myEventScheduler;

    #region OVERRIDE FUNCTION
    public override TypeEnemy typeEnemy
    {
        get
        {
            return TypeEnemy.Monster_26;
        }
    }

    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);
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

    #region EVENT SLOW, FREEZE, DIE
    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
        // For example, totalPercentSlowSpeed 25 sets the scheduler speed to 0.75.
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

    public override void DestroyEnemy()
    {
        if (state == State.die)
        {
            // Only a live minion is told to die. One already dead or with state none is skipped,
            // and the cast ignores any other kind of monster.
            if (nextMonster != null && nextMonster.state != State.die && nextMonster.state != State.none)
            {
                Monster26MinionController _next = nextMonster as Monster26MinionController;
                if (_next)
                {
                    _next.DieWithoutShot();
                }
            }
        }
        base.DestroyEnemy();
    }

    public override void Reset()
    {
        base.Reset();
        myEventScheduler.Reset();
    }
    public override void CallEventDie()
    {
        base.CallEventDie();
        GamePlayManager.instance.collectionInfo.numMonster26Killed++;
    }
    #endregion
}
