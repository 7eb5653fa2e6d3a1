/*
 * Holds per-bullet damage values taken from the firing gun and turns them into damage for each
 * hit. Init resets state, reads the gun's current stats and bonus parameters, and picks the
 * critical effect prefab and hit texture by element. GetTotalDamage starts from base or
 * armor-pierce damage. It adds an elemental modifier, percentage bonuses and critical damage,
 * plays the critical sound and effect when they apply, then randomises and rounds.
 * AddEffectExplode spawns a normal or critical bonus explosion. The critical roll in
 * _tmpTyLeCritical is shared by both, and each rerolls it.
 */
using UnityEngine;

// Thông tin đầy đủ của đạn + Kiểm tra bắn trúng + Hiệu ứng
public class BulletParticleInfo : IBulletInfo
{
    public ParticleSystem myParticleSystem = null;

    [Header("Prefab Critical Effect Hit")]
    public GameObject effBulletCriticalFire = null;
    public GameObject effBulletCriticalWood = null;
    public GameObject effBulletCriticalWater = null;
    /// <summary>
    /// Chosen by Init from the three critical prefabs to match the bullet's element.
    /// </summary>
    [Space(10f)] private GameObject effCurrentBulletCritical = null;

    public ParticleSystemRenderer effBulletHit = null;
    public ElementBulletParticle textureBulletHit;

    //========================================

    public override void ResetData()
    {
        // Clears the shooter, bonus parameters and critical roll so nothing from an earlier Init
        // carries over.
        hasCheckedShotMiss = false;
        whoShot = null;
        whichGun = null;
        parameterBonus.ResetData();
        _tmpTyLeCritical = 0;
    }

    /// <summary>
    /// Every value is read from the gun at call time. Later gun changes reach this bullet only
    /// through another Init, such as SetBulletInfo(true).
    /// </summary>
    public void Init(GunParticleController _gun)
    {
        ResetData();

        whoShot = _gun.whoShot;
        whichGun = _gun.gameObject;
        hasCheckedShotMiss = _gun.hasCheckedShotMiss;

        // Set value detail
        valueDetail.element = _gun.currentElementOfBullet;
        valueDetail.damageBasic = _gun.currentDamageOfBullet;
        valueDetail.armorPierceDamage = _gun.currentArmorPierceDamage;
        valueDetail.criticalChance = _gun.currentCriticalChance;
        valueDetail.freezingChance = _gun.currentFreezingChance;
        valueDetail.timeFreezing = _gun.currentTimeFreezing;
        valueDetail.slowChance = _gun.currentSlowChance;
        valueDetail.timeSlow = _gun.currentTimeSlow;
        valueDetail.percentSpeedSlow = _gun.currentPercentSpeedSlow;
        valueDetail.poisonChance = _gun.currentPoisonChance;
        valueDetail.timePoison = _gun.currentTimePoison;
        valueDetail.damagePoison = _gun.currentDamagePoison;
        valueDetail.burnChance = _gun.currentBurnChance;
        valueDetail.timeBurn = _gun.currentTimeBurn;
        valueDetail.percentDamageBonusWhenBurn = _gun.currentPercentDamageBonusWhenBurn;
        valueDetail.knockBackInfo = _gun.currentKnockBackInfo;

        // Set Bonus
        if (_gun.parameterBonus != null)
        {
            // Without a gun bonus, the bonus parameters keep the values ResetData left.
            parameterBonus.Copy(_gun.parameterBonus);
        }

        switch (valueDetail.element)
        {
            // The unknown element shares the fire critical effect and hit texture.
            case ICharacterController.Element.unknown:
            case ICharacterController.Element.fire:
                effCurrentBulletCritical = effBulletCriticalFire;

                if (effBulletHit != null)
                {
                    effBulletHit.material.mainTexture = textureBulletHit.fire;
                }
                break;
            case ICharacterController.Element.wood:
                effCurrentBulletCritical = effBulletCriticalWood;

                if (effBulletHit != null)
                {
                    effBulletHit.material.mainTexture = textureBulletHit.wood;
                }
                break;
            case ICharacterController.Element.water:
                effCurrentBulletCritical = effBulletCriticalWater;

                if (effBulletHit != null)
                {
                    effBulletHit.material.mainTexture = textureBulletHit.water;
                }
                break;
        }
    }

    /// <summary>
    /// The same calculation, but starting from armor-pierce damage, which also skips the random
    /// spread.
    /// </summary>
    public float GetArmorPierceDamage(ICharacterController.Element _targetElement, Vector3 _posOfHit, bool _enemyIsFrozen = false, bool _enemyIsSlow = false, bool _enemyIsPoisoned = false, bool _enemyIsBurned = false, bool _enemyIsWeak = false)
    {
        return GetTotalDamage(_targetElement, _posOfHit, true, _enemyIsFrozen, _enemyIsSlow, _enemyIsPoisoned, _enemyIsBurned, _enemyIsWeak);
    }

    /// <summary>
    /// Elements form a cycle: fire beats wood, wood beats water, water beats fire. A winning
    /// matchup adds 30% of the base plus the elemental-abuse percentage; a losing one subtracts
    /// 30%. Example: base 100, fire against wood, abuse bonus 20 gives 130 after the element step
    /// and 150 once the bonus is added.
    /// </summary>
    public float GetTotalDamage(ICharacterController.Element _targetElement, Vector3 _posOfHit, bool _getArmorPierceDamage = false, bool _enemyIsFrozen = false, bool _enemyIsSlow = false, bool _enemyIsPoisoned = false, bool _enemyIsBurned = false, bool _enemyIsWeak = false)
    {
        float totalDame;
        float bonusDame;
        float bonusCri;

        float _damageOfBullet = valueDetail.damageBasic;

        if (_getArmorPierceDamage)
        {
            _damageOfBullet = valueDetail.armorPierceDamage;
        }

        totalDame = _damageOfBullet;
        bonusDame = 0f;
        bonusCri = 0f;

        // damageElement and damageCritical live on the instance, so after return they hold the
        // parts of the most recent hit.
        damageElement = 0f;

        switch (valueDetail.element)
        {
            case ICharacterController.Element.unknown:
                damageElement = 0f;
                break;
            case ICharacterController.Element.fire:
                switch (_targetElement)
                {
                    case ICharacterController.Element.unknown:
                    case ICharacterController.Element.fire:
                        damageElement = 0f;
                        break;
                    case ICharacterController.Element.wood:
                        damageElement = _damageOfBullet * 0.3f;
                        bonusDame += (_damageOfBullet * parameterBonus.percentDamageBonusWhenEnemyHasElementalAbuse / 100f);
                        break;
                    case ICharacterController.Element.water:
                        damageElement = -_damageOfBullet * 0.3f;
                        break;
                }

                break;
            case ICharacterController.Element.wood:
                switch (_targetElement)
                {
                    case ICharacterController.Element.unknown:
                    case ICharacterController.Element.wood:
                        damageElement = 0f;
                        break;
                    case ICharacterController.Element.water:
                        damageElement = _damageOfBullet * 0.3f;
                        bonusDame += (_damageOfBullet * parameterBonus.percentDamageBonusWhenEnemyHasElementalAbuse / 100f);
                        break;
                    case ICharacterController.Element.fire:
                        damageElement = -_damageOfBullet * 0.3f;
                        break;
                }
                break;
            case ICharacterController.Element.water:
                switch (_targetElement)
                {
                    case ICharacterController.Element.unknown:
                    case ICharacterController.Element.water:
                        damageElement = 0f;
                        break;
                    case ICharacterController.Element.fire:
                        damageElement = _damageOfBullet * 0.3f;
                        bonusDame += (_damageOfBullet * parameterBonus.percentDamageBonusWhenEnemyHasElementalAbuse / 100f);
                        break;
                    case ICharacterController.Element.wood:
                        damageElement = -_damageOfBullet * 0.3f;
                        break;
                }
                break;
        }

        totalDame += damageElement;

        // Xét theo tag enemy
        switch (_targetElement)
        {
            case ICharacterController.Element.fire:
                bonusDame += _damageOfBullet * parameterBonus.percentDamageBonusVsFireMonster / 100f;
                bonusCri += parameterBonus.criticalChanceBonusVsFireMonster;


                break;
            case ICharacterController.Element.water:
                bonusDame += _damageOfBullet * parameterBonus.percentDamageBonusVsWaterMonster / 100f;
                bonusCri += parameterBonus.criticalChanceBonusVsWaterMonster;


                break;
            case ICharacterController.Element.wood:
                bonusDame += _damageOfBullet * parameterBonus.percentDamageBonusVsWoodMonster / 100f;
                bonusCri += parameterBonus.criticalChanceBonusVsWoodMonster;


                break;
        }

        // Xét theo hiệu ứng enemy
        if (_enemyIsFrozen || _enemyIsSlow || _enemyIsPoisoned || _enemyIsBurned)
        {
            bonusDame += _damageOfBullet * parameterBonus.percentDamageBonusWhenEnemyIsUnbenefitcal / 100f;
        }

        if (_enemyIsWeak)
        {
            bonusDame += _damageOfBullet * parameterBonus.percentDamageBonusWhenEnemyIsWeak / 100f;
        }

        // Close range means within 4 world units of the shooter, measured in 2D.
        if (parameterBonus.percentDamageBonusWhenEnemyClose > 0f && whoShot != null)
        {
            if (Vector2.Distance(whoShot.transform.position, _posOfHit) <= 4f)
            {
                bonusDame += _damageOfBullet * parameterBonus.percentDamageBonusWhenEnemyClose / 100f;
            }
        }

        totalDame += bonusDame;

        // Xét theo tỉ lệ crit
        damageCritical = 0f;
        // Each full 100 of critical chance adds one certain copy of the damage so far; the
        // remainder is a chance against the roll. Example: chance 150 and damage 100 give one
        // certain copy, 100. A roll of 30 is under the remaining 50 and adds 100 more, so the
        // total reaches 300.
        float _calCri = valueDetail.criticalChance + bonusCri;
        int _multiple = (int)(_calCri / 100f);
        damageCritical = totalDame * _multiple;

        // Rerolled on every call, so each hit gets its own 0 to 99 roll.
        SetCritical();

        if (_tmpTyLeCritical < _calCri % 100f)
        {
            damageCritical += totalDame;
        }

        // The sound and effect play when the chance is 100 or more, or when the roll is at most
        // the chance and the chance is above zero. The effect is spawned only at a valid hit
        // position.
        if (effCurrentBulletCritical != null)
        {
            if (_calCri < 100f)
            {
                if (_tmpTyLeCritical <= _calCri)
                {
                    if (_calCri > 0f)
                    {
                        // Hiệu ứng đạn vhí mạng
                        AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.critical);

                        if (Constant.isVector3Valid(_posOfHit))
                        {
                            GamePlayManager.instance.effectManager.CreateEffect(effCurrentBulletCritical, _posOfHit);
                        }
                    }
                }
            }
            else
            {
                AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.critical);

                if (Constant.isVector3Valid(_posOfHit))
                {
                    GamePlayManager.instance.effectManager.CreateEffect(effCurrentBulletCritical, _posOfHit);
                }
            }
        }

        totalDame += damageCritical;

        // Armor-pierce damage is only rounded up. Normal damage is scaled by a random factor from
        // 0.7 to 1.3, then rounded up; 300 becomes 210 to 390.
        if (_getArmorPierceDamage)
        {
            totalDame = Mathf.CeilToInt(totalDame);
        }
        else
        {
            totalDame *= Random.Range(0.7f, 1.3f);
            totalDame = Mathf.Ceil(totalDame);
        }

        return totalDame;
    }

    // Quay cơ hội ăn crit
    public void SetCritical()
    {
        // Integer Random.Range excludes its upper bound, so the roll is 0 to 99.
        _tmpTyLeCritical = Random.Range(0, 100);
    }

    // ==================== Effect Bullet ====================
    public void AddEffectExplode(Vector3 _pos)
    {
        // Invalid positions are logged and rejected before any explosion is made.
        if (!Constant.isVector3Valid(_pos))
        {
            Debug.LogError("Đạn nổ ở vị trí tào lao!");
            return;
        }

        // Quay lại cơ hội ăn crit
        SetCritical();

        // Nothing happens without a bonus explosion. The critical check here uses only the
        // bullet's own critical chance, with no target bonus. The critical explosion is used when
        // it is assigned and the roll succeeds, or when the chance is 100 or more; otherwise the
        // normal one is used.
        if (explosionBonus != null)
        {
            // Làm cho nổ lệch đi 1 chút
            _pos.y += Random.Range(-0.1f, 0.1f);
            // Position jitter of up to 0.1 units on each axis.
            _pos.x += Random.Range(-0.1f, 0.1f);

            if (valueDetail.criticalChance < 100f)
            {
                if (_tmpTyLeCritical <= valueDetail.criticalChance)
                {
                    if (valueDetail.criticalChance > 0f)
                    {
                        if (explosionCriticalBonus != null)
                        {
                            GamePlayManager.instance.explosionManager.CreateExplosionB(explosionCriticalBonus, _pos, this);
                        }
                        else
                        {
                            GamePlayManager.instance.explosionManager.CreateExplosionB(explosionBonus, _pos, this);
                        }
                    }
                    else
                    {
                        GamePlayManager.instance.explosionManager.CreateExplosionB(explosionBonus, _pos, this);
                    }
                }
                else
                {
                    GamePlayManager.instance.explosionManager.CreateExplosionB(explosionBonus, _pos, this);
                }
            }
            else
            {
                if (explosionCriticalBonus != null)
                {
                    GamePlayManager.instance.explosionManager.CreateExplosionB(explosionCriticalBonus, _pos, this);
                }
                else
                {
                    GamePlayManager.instance.explosionManager.CreateExplosionB(explosionBonus, _pos, this);
                }
            }
        }
    }
}
