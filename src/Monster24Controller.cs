/*
 * Defines a path-following monster that heals the monsters around it. An animation event calls
 * OnHealAnimationEventCallback, which finds colliders in a circle on the target layers, plays one
 * heal sound, puts a heal effect on each other monster and raises its hp up to its maxHp. Intro
 * starts the inherited path movement. Run starts a UnityEventScheduler whose speed follows slow
 * and which pauses while frozen. Reset rewinds the scheduler for reuse, and each death adds to
 * numMonster24Killed.
 */
using UnityEngine;

public class Monster24Controller : MonsterWithCustomPathController
{
    [Header("Healing Setting")]
    [Space(10)]
    public LayerMask layerMaskOfTarget;
    public float healAmount;
    public float radiusOfAuraHealing;
    public GameObject healedEffect;
    public AudioClip sfxHeal;

    [Space(10)]
    public UnityEventScheduler myEventScheduler;

    #region OVERRIDE FUNCTION
    public override TypeEnemy typeEnemy
    {
        get
        {
            return TypeEnemy.Monster_24;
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

    public override void Retreat()
    {
        base.Retreat();
    }

    #endregion

    #region ACTION MOVE

    public void Intro()
    {
        StartMove();
    }

    #endregion

    #region ACTION SKILL
    public void OnHealAnimationEventCallback()
    {
        // The monster controller is looked up on the parent transform of each collider, so each
        // collider is expected to sit on a child object.
        Collider2D[] _allMonsterInRadiusOfAura = Physics2D.OverlapCircleAll(transform.position, radiusOfAuraHealing, layerMaskOfTarget);
        // The heal sound plays at most once per call, and only when at least one other monster is
        // found.
        bool _needToPlaySfx = true;
        if (_allMonsterInRadiusOfAura != null)
        {
            for (int i = 0; i < _allMonsterInRadiusOfAura.Length; i++)
            {
                Transform _targetTf = _allMonsterInRadiusOfAura[i].transform.parent;
                IMonsterController _targetMonsterController = _targetTf.GetComponent<IMonsterController>();
                if (_targetMonsterController != null && _targetMonsterController != this) //Do Not heal for mine
                {
                    if (_needToPlaySfx)
                    {
                        PlaySfxHeal();
                        _needToPlaySfx = false;
                    }

                    // The effect is parented to the target and scaled to 80% of that target's
                    // freeze-effect size.
                    GameObject _tmpEffect = GamePlayManager.instance.effectManager.CreateEffectPoolOfEnemy(healedEffect, _targetMonsterController.transform.position, _targetMonsterController.transform);
                    float _ratio = 0.8f;
                    _tmpEffect.transform.localScale = new Vector3(_targetMonsterController.effFreezeInfo.size.x * _ratio, _targetMonsterController.effFreezeInfo.size.y * _ratio, _targetMonsterController.effFreezeInfo.size.z * _ratio);
                    // The heal is healAmount taken as a share of baseHp and applied to this
                    // healer's maxHp. For example, healAmount 10, baseHp 100 and maxHp 150 add 15
                    // hp. The next check clamps the result to the target's own maxHp.
                    _targetMonsterController.hp += (healAmount / baseHp) * maxHp;
                    if (_targetMonsterController.hp >= _targetMonsterController.maxHp)
                        _targetMonsterController.hp = _targetMonsterController.maxHp;
                }
            }
        }
    }

    public void PlaySfxHeal()
    {
        AudioManager.PlaySound(sfxHeal, 1f);
    }

    #endregion
    #region EVENT SLOW, FREEZE, DIE
    public override void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        base.SetUpSlow(_time, _percentSpeedSlow);
        // The scheduler runs at the unslowed fraction of speed, so totalPercentSlowSpeed 30 gives
        // 0.7.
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

    public override void SetUpDie()
    {
        // Playing Idle and advancing the animator 0.1 s sets the Idle pose before the base death
        // handling runs.
        myAnimator.Play("Idle");
        myAnimator.Update(0.1f);
        base.SetUpDie();
    }

    public override void Reset()
    {
        base.Reset();
        myEventScheduler.Reset();
    }

    public override void CallEventDie()
    {
        base.CallEventDie();
        GamePlayManager.instance.collectionInfo.numMonster24Killed++;
    }
    #endregion
}
