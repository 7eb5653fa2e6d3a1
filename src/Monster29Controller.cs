/*
 * Path-following monster that carries a fog trail. A Monster09TrailController instance is created
 * from fogPrefab on first access, given fogPlaceHolder as its followedTarget in Install, and shown
 * at the monster's position in Run. Its event scheduler follows slow and freeze the same way as
 * the other scheduled monsters. The fog object is destroyed together with the monster.
 */
using UnityEngine;

public class Monster29Controller : MonsterWithCustomPathController
{
    public GameObject fogPrefab;
    public Transform fogPlaceHolder;

    [Space(10)]
    public UnityEventScheduler myEventScheduler;

    Monster09TrailController _fogController;
    /// <summary>
    /// Creates the fog lazily from the prefab as a separate root object, not a child, and keeps it
    /// hidden until Run shows it.
    /// </summary>
    Monster09TrailController fogController
    {
        get
        {
            if(_fogController == null)
            {
                _fogController = Instantiate(fogPrefab).GetComponent<Monster09TrailController>();
                _fogController.gameObject.SetActive(false);
            }
            return _fogController;
        }
    }

    #region OVERRIDE FUNCTION
    public override TypeEnemy typeEnemy
    {
        get
        {
            return TypeEnemy.Monster_29;
        }
    }

    public override void Awake()
    {
        base.Awake();
        // Reading the property here makes the fog exist from Awake on, hidden.
        fogController.gameObject.SetActive(false);
    }

    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);
        fogController.followedTarget = fogPlaceHolder;
    }

    public override void Run()
    {
        base.Run();
        myEventScheduler.Run();
        // The fog is moved before activation so it appears at the monster instead of wherever it
        // was last left.
        fogController.transform.position = transform.position;
        fogController.gameObject.SetActive(true);
    }

    protected override void StartMove()
    {
        base.StartMove();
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
        GamePlayManager.instance.collectionInfo.numMonster29Killed++;
    }
    #endregion

    public override void OnDestroy()
    {
        base.OnDestroy();
        // The fog is not parented to the monster, so it must be destroyed explicitly. The backing
        // field is checked so that no fog is created just to be destroyed.
        if (_fogController != null)
            Destroy(_fogController.gameObject);
    }
}
