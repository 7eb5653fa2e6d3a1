/*
 * Runs a path-following enemy together with a UnityEventScheduler. Run starts both, the slow and
 * freeze overrides pass the change to the scheduler after the base handling, and Reset clears
 * both. Each death is counted in a kill counter for this enemy type.
 */
using UnityEngine;

public class Monster32Controller : MonsterWithCustomPathController
{
    public override IEnemyController.TypeEnemy typeEnemy
    {
        get
        {
            return IEnemyController.TypeEnemy.Monster_32;
        }
    }

    [Space(10f)]
    public UnityEventScheduler myEventScheduler;

    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);
    }

    public override void Run()
    {
        base.Run();
        myEventScheduler.Run();
    }

    public void Intro()
    {
        StartMove();
    }

    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
        // The scale is recomputed from the total slow after base.SetUpSlow, not from
        // _percentSpeedSlow. For example, a total of 50 gives (100 - 50) / 100f = 0.5.
        myEventScheduler.SetSpeedScale((100 - totalPercentSlowSpeed) / 100f);
    }

    public override void FinishSlow(float _percentSpeedSlow)
    {
        base.FinishSlow(_percentSpeedSlow);
        myEventScheduler.SetSpeedScale((100 - totalPercentSlowSpeed) / 100f);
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

    public override void Reset()
    {
        base.Reset();
        myEventScheduler.Reset();
    }

    public override void CallEventDie()
    {
        base.CallEventDie();
        GamePlayManager.instance.collectionInfo.numMonster32Killed += 1;
    }
}
