/*
 * Drives an enemy on custom paths that drags a separately instantiated particle trail behind it.
 * The trail is created lazily from trailPrefab, told to follow trailPlaceHolder on Install, and
 * shown at the monster's position on Run. A "Skill" hit hides the trail, and a countdown coroutine
 * restores it after one hit-free second unless the monster has died. Slow and freeze effects are
 * passed on to the event scheduler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Monster09Controller : MonsterWithCustomPathController
{
	#region Const



	#endregion

	#region Event



	#endregion

	#region Get Set

	public override IEnemyController.TypeEnemy typeEnemy
	{
		get
		{
			return IEnemyController.TypeEnemy.Monster_09;
		}
	}

    /// <summary>
    /// Instantiate without a parent puts the trail at the scene root, so it neither moves nor gets
    /// destroyed with the monster; it starts hidden until Run shows it.
    /// </summary>
    private Monster09TrailController trailController
    {
        get
        {
            if (_trailController == null)
            {
                _trailController = Instantiate(trailPrefab).GetComponent<Monster09TrailController>();
                _trailController.gameObject.SetActive(false);
            }
            return _trailController;
        }
    }

    #endregion

    #region Monobehaviour



    #endregion

    [Space(10)]
    public GameObject trailPrefab;
    public Transform trailPlaceHolder;
    public UnityEventScheduler myEventScheduler;

    private IEnumerator actionCheckCollisionWithSkill;
    private float timeCheckAction;
    private Monster09TrailController _trailController;

    public override void Awake()
    {
        base.Awake();
        // Reading the property here forces the trail to be created up front instead of on first
        // use.
        trailController.gameObject.SetActive(false);
    }

    public override void Install(int level, int index, SWS.PathManager movePath, SWS.PathManager retreatPath, SWS.PathManager idlePath)
    {
        base.Install(level, index, movePath, retreatPath, idlePath);
        trailController.followedTarget = trailPlaceHolder;
    }

    public override void Run()
    {
        base.Run();
        myEventScheduler.Run();
        trailController.transform.position = transform.position;
        trailController.gameObject.SetActive(true);
    }

    public void Intro()
    {
        StartMove();
    }

    public override void SetUpHit(Collider2D _bodyOfCollider)
    {
        // Every hit, of any tag, restarts the one-second countdown, so a running coroutine keeps
        // the trail hidden until one full second passes with no hits.
        timeCheckAction = 1f;
        if (trailController.gameObject.activeSelf && _bodyOfCollider.CompareTag("Skill"))
        {
            // Marking it Died rather than Dying keeps the trail's own fade-out branch from
            // running; once reactivated, its Update sees a non-Following state and restarts
            // emission.
            trailController.currentState = Monster09TrailController.State.Died;
            trailController.gameObject.SetActive(false);
            if (actionCheckCollisionWithSkill == null)
            {
                actionCheckCollisionWithSkill = DoActionCheckCollisionWithSkill();
                StartCoroutine(actionCheckCollisionWithSkill);
            }
        }
        base.SetUpHit(_bodyOfCollider);
    }

    private IEnumerator DoActionCheckCollisionWithSkill()
    {
        while (timeCheckAction > 0f)
        {
            yield return Yielders.FixedUpdate;
            timeCheckAction -= Time.fixedDeltaTime;
        }
        if (gameObject != null && gameObject.activeSelf && state != IEnemyController.State.die)
        {
            trailController.gameObject.SetActive(true);
        }
        actionCheckCollisionWithSkill = null;
    }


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



    public override void Reset()
    {
        base.Reset();
        timeCheckAction = 0f;
        if (actionCheckCollisionWithSkill != null)
        {
            StopCoroutine(actionCheckCollisionWithSkill);
        }
        actionCheckCollisionWithSkill = null;
        myEventScheduler.Reset();
    }

    //Call when the monster die
    public override void CallEventDie()
    {
        base.CallEventDie();

        GamePlayManager.instance.collectionInfo.numMonster09Killed++;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Checks the backing field rather than the property, so destruction never instantiates a
        // new trail.
        if (_trailController != null)
        {
            Destroy(_trailController.gameObject);
        }
    }
}
