/*
 * Holds a bullet's combat data and turns it into damage, hit effects and explosions.
 * GetTotalDamage starts from the basic or armor-pierce value, adds element, target and status
 * bonuses from parameterBonus, then adds critical damage and a random spread; as a side effect it
 * writes damageElement and damageCritical. The critical roll is shared: SetCritical draws
 * _tmpTyLeCritical once and latches hasSetCritical, so GetTotalDamage and AddEffectExplode see the
 * same roll until ResetData clears it. The Init overloads copy stats, bonuses, shooter and that
 * roll from another bullet's info, so a spawned bullet keeps its parent's critical outcome.
 */
using UnityEngine;

public class BulletInfo : IBulletInfo
{
	/// <summary>
	/// Only lightning changes behavior in this class: its critical effect spawns at the
	/// MainCollider child instead of at the bullet's own position.
	/// </summary>
	public enum BulletStyle
	{
		normal,
		lightning,
		boomerang,
		bubble,
		slash,
		poisonGas,
		virtualBullet,
        electrified
	};

	protected BulletStyle _style;

    public GameObject effectHit;
    public GameObject effCritical;
    public Vector3 localPosOfEffectHit;
	/// <summary>
	/// Both Init overloads set this to true, and BulletPingPongController never bounces while it is
	/// false.
	/// </summary>
	public bool canPenetrated;

	/// <summary>
	/// Kept out of Unity serialization so a prefab does not carry a latched roll; SetCritical sets
	/// it and ResetData clears it.
	/// </summary>
	[System.NonSerialized]
	public bool hasSetCritical = false;
	
	/// <summary>
	/// Virtual, so a subclass may override it; the base only reads and writes _style.
	/// </summary>
	virtual public BulletStyle style {
		get
		{
			return _style;
		}
		set
		{
			_style = value;
		}
	}
	
	/// <summary>
	/// Clears per-shot state so that the next use has no shooter, reset bonuses and a fresh
	/// critical roll on its next SetCritical call.
	/// </summary>
	public override void ResetData()
	{
		hasCheckedShotMiss = false;
		whoShot = null;
		parameterBonus.ResetData();
		
		hasSetCritical = false;
		_tmpTyLeCritical = 0;
	}
	
	/// <summary>
	/// Same calculation as GetTotalDamage with armor-pierce damage as the base, which means the
	/// result is rounded up but gets no random spread.
	/// </summary>
	public float GetArmorPierceDamage(ICharacterController.Element _targetElement, Transform _target = null, bool _enemyIsFrozen = false, bool _enemyIsSlow = false, bool _enemyIsPoisoned = false, bool _enemyIsBurned = false, bool _enemyIsWeak = false)
	{
		return GetTotalDamage(_targetElement, _target, true, _enemyIsFrozen, _enemyIsSlow, _enemyIsPoisoned, _enemyIsBurned, _enemyIsWeak);
	}
	
	/// <summary>
	/// Worked example: damageBasic 100, a fire bullet against a wood target, elemental-abuse bonus
	/// 20, bonus against wood 10 and criticalChance 150. The element adds 30 and the bonuses add 20
	/// and 10, giving 160. critFloor 1 adds 160, and a roll below 50 adds another 160, so the total
	/// is 320 or 480 before the 0.7 to 1.3 spread and rounding up.
	/// </summary>
	public float GetTotalDamage(ICharacterController.Element _targetElement, Transform _target = null, bool _getArmorPierceDamage = false, bool _enemyIsFrozen = false, bool _enemyIsSlow = false, bool _enemyIsPoisoned = false, bool _enemyIsBurned = false, bool _enemyIsWeak = false)
	{
        float damage;
        // Sums every percent bonus as a flat amount. Each one is taken from realBasicDamage rather
        // than from the running damage, so the bonuses add up but do not compound.
        float boomerangPer = 0f;
        // Percentage points that the target's element adds to valueDetail.criticalChance.
        float critChanceBonus = 0f;
		
		float realBasicDamage = valueDetail.damageBasic;
		// Armor-pierce mode swaps the base value, and every later percentage is then taken from
		// that base.
		if(_getArmorPierceDamage)
		{
			realBasicDamage = valueDetail.armorPierceDamage;
		}
		damage = realBasicDamage;

        // Reset here so that an element with no matching case leaves 0 instead of the value from
        // the previous call.
        damageElement = 0f;
        boomerangPer = 0f;
		// Element triangle: fire beats wood, wood beats water and water beats fire. An advantage
		// adds 30% of the base and also adds the elemental-abuse bonus; a disadvantage subtracts
		// 30%; the same element, or unknown on either side, gives 0. Example: base 50, water
		// against fire gives +15.
		switch(valueDetail.element)
		{
			case ICharacterController.Element.unknown:
				damageElement = 0f;
				break;
				
			case ICharacterController.Element.fire:
				switch(_targetElement)
				{
					case ICharacterController.Element.unknown:
					case ICharacterController.Element.fire:
						damageElement = 0f;
						break;
						
					case ICharacterController.Element.wood:
                        damageElement = realBasicDamage * 0.3f;
                        boomerangPer += (realBasicDamage * parameterBonus.percentDamageBonusWhenEnemyHasElementalAbuse) / 100f;
						break;
						
					case ICharacterController.Element.water:
							damageElement = -realBasicDamage * 0.3f;
						break;
				}
				break;
				
			case ICharacterController.Element.wood:
				switch(_targetElement)
				{
					case ICharacterController.Element.unknown:
					case ICharacterController.Element.wood:
						damageElement = 0f;
						break;
						
					case ICharacterController.Element.water:
                        damageElement = realBasicDamage * 0.3f;
                        boomerangPer += (realBasicDamage * parameterBonus.percentDamageBonusWhenEnemyHasElementalAbuse) / 100f;
						break;
						
					case ICharacterController.Element.fire:
						damageElement = -realBasicDamage * 0.3f;
						break;
				}
				break;
				
			case ICharacterController.Element.water:
				switch(_targetElement)
				{
					case ICharacterController.Element.unknown:
					case ICharacterController.Element.water:
						damageElement = 0f;
						break;	
						
					case ICharacterController.Element.fire:
                        damageElement = realBasicDamage * 0.3f;
                        boomerangPer += (realBasicDamage * parameterBonus.percentDamageBonusWhenEnemyHasElementalAbuse)/100f;
						break;
						
					case ICharacterController.Element.wood:
						damageElement = -realBasicDamage * 0.3f;
						break;
				}
				break;
		}
		damage += damageElement;
		
		// Target-element bonuses apply whatever the bullet's own element is; an unknown target
		// gets neither the damage bonus nor the critical bonus.
		switch(_targetElement)
		{
			case ICharacterController.Element.fire:
                boomerangPer += (realBasicDamage * parameterBonus.percentDamageBonusVsFireMonster) / 100f;
                critChanceBonus += parameterBonus.criticalChanceBonusVsFireMonster;
				break;
				
			case ICharacterController.Element.water:
                boomerangPer += (realBasicDamage * parameterBonus.percentDamageBonusVsWaterMonster) / 100f;
                critChanceBonus += parameterBonus.criticalChanceBonusVsWaterMonster;
				break;	
				
			case ICharacterController.Element.wood:
                boomerangPer += (realBasicDamage * parameterBonus.percentDamageBonusVsWoodMonster) / 100f;
                critChanceBonus += parameterBonus.criticalChanceBonusVsWoodMonster;
				break;
		}
		
		// Any of the four ailments grants this bonus once; having several at the same time does
		// not stack it.
		if(_enemyIsFrozen || _enemyIsSlow || _enemyIsPoisoned || _enemyIsBurned)
		{
            boomerangPer += (realBasicDamage * parameterBonus.percentDamageBonusWhenEnemyIsUnbenefitcal) / 100f;
		}
		
		// The weak bonus is separate and adds on top of the ailment bonus.
		if(_enemyIsWeak)
		{
            boomerangPer += (realBasicDamage * parameterBonus.percentDamageBonusWhenEnemyIsWeak)/100f;
		}

        // Needs a positive bonus and both a shooter and a target. The distance is measured in the
        // XY plane, so a target 3 units away qualifies and one 4.5 units away does not.
        if (parameterBonus.percentDamageBonusWhenEnemyClose > 0 && whoShot != null && _target != null)
        {
            float distance = Vector2.Distance(whoShot.transform.position, _target.position);
            if (distance <= 4f)
                boomerangPer += (realBasicDamage * parameterBonus.percentDamageBonusWhenEnemyClose) / 100f;
        }
		
        damage += boomerangPer;
		
		damageCritical = 0f;
		// critChance may exceed 100: each full 100 adds one guaranteed copy of damage, and the
		// remainder is the chance of one more. Example: 230 gives critFloor 2, plus a further copy
		// when the roll is under 30.
		float critChance = valueDetail.criticalChance + critChanceBonus;

        int critFloor = (int)(critChance / 100);
        damageCritical = damage * critFloor;
		// Rolled after critFloor and before the remainder check; if the latch is already set, the
		// roll from an earlier call or from Init is reused.
		SetCritical();
        if(_tmpTyLeCritical < (critChance % 100))
		{
			damageCritical += damage;
		}
        // Sound and effect need effCritical. At 100 or more they always play; below 100 they play
        // when the roll is at most critChance and critChance is positive.
        if (effCritical != null)
        {
            if (critChance < 100)
            {
                if (_tmpTyLeCritical <= critChance && critChance > 0f)
                {
                    AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.critical, 1f);
                    // If the MainCollider child is missing, FindChild returns null and reading its
                    // position throws.
                    if (style == BulletStyle.lightning)
                    {
                        GamePlayManager.instance.effectManager.CreateEffect(effCritical, transform.FindChild("MainCollider").position);
                    }
                    else
                    {
                        GamePlayManager.instance.effectManager.CreateEffect(effCritical, transform.position);
                    }
                }
            }
            else
            {
                AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.critical, 1f);
                if (style == BulletStyle.lightning)
                {
                    GamePlayManager.instance.effectManager.CreateEffect(effCritical, transform.FindChild("MainCollider").position);
                }
                else
                {
                    GamePlayManager.instance.effectManager.CreateEffect(effCritical, transform.position);
                }
            }
        }
		
        damage += damageCritical;
		
		// Armor-pierce damage is only rounded up. Normal damage is scaled by a random factor from
		// 0.7 to 1.3 and then rounded up, so 160 lands between 112 and 208.
		if(_getArmorPierceDamage)
		{
            damage = Mathf.CeilToInt(damage);
		}
		else
		{
            damage *= Random.Range(0.7f, 1.3f);
            damage = Mathf.Ceil(damage);
		}
		return damage;
	}
	
	/// <summary>
	/// Integer Random.Range excludes its max, so the roll is 0 to 99; the latch makes later calls
	/// keep the first roll.
	/// </summary>
	public void SetCritical()
	{
		if(!hasSetCritical)
		{
			_tmpTyLeCritical = Random.Range(0,100);
			hasSetCritical = true;
		}
	}
	
	/// <summary>
	/// Does nothing without effectHit. With a target, the effect sits on the target; otherwise it
	/// sits at the bullet offset by localPosOfEffectHit. Each axis is jittered by up to 0.1.
	/// </summary>
	public void AddEffectHit(Transform _target)
	{
		if(effectHit != null)
		{
			Vector3 tmpPos = Vector3.zero;
			if(_target != null)
			{
				tmpPos = _target.position;
				tmpPos.y += Random.Range(-0.1f, 0.1f);
				tmpPos.x += Random.Range(-0.1f, 0.1f);
			}
			else
			{
				tmpPos = transform.position;
                tmpPos.y += Random.Range(-0.1f, 0.1f) + localPosOfEffectHit.y;
                tmpPos.x += Random.Range(-0.1f, 0.1f) + localPosOfEffectHit.x;
			}
            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.hit, 1f);
			GamePlayManager.instance.effectManager.CreateEffect(effectHit, tmpPos);
		}
	}
	
	/// <summary>
	/// Spawns explosionBonus near the target or the bullet, and only when explosionBonus is set.
	/// explosionCriticalBonus is used instead when the shared roll is at most
	/// valueDetail.criticalChance, or always at 100 or more; if it is missing, explosionBonus is
	/// used. This check uses the base criticalChance without the target-element bonus that
	/// GetTotalDamage adds.
	/// </summary>
	virtual public void AddEffectExplode(Transform _target)
    {  
		// Makes sure a roll exists, so the explosion choice matches what GetTotalDamage computes
		// with the same roll.
		SetCritical();
        if (explosionBonus != null)
        {
			Vector3 tmpPos = Vector3.zero;
			if(_target != null)
			{
				tmpPos = _target.position;
				tmpPos.y += Random.Range(-0.1f, 0.1f);
				tmpPos.x += Random.Range(-0.1f, 0.1f);
			}
			else
			{
				tmpPos = transform.position;
                tmpPos.y += Random.Range(-0.1f, 0.1f) + localPosOfEffectHit.y;
                tmpPos.x += Random.Range(-0.1f, 0.1f) + localPosOfEffectHit.x;
			}
			if(valueDetail.criticalChance < 100)
			{
                if (_tmpTyLeCritical <= valueDetail.criticalChance && valueDetail.criticalChance > 0f)
				{
                    if (explosionCriticalBonus != null)
					{
						GamePlayManager.instance.explosionManager.CreateExplosionA(explosionCriticalBonus,
		                                                     tmpPos,
		                                                     this);
					}
					else
					{
						GamePlayManager.instance.explosionManager.CreateExplosionA(explosionBonus,
		                                                     tmpPos,
		                                                     this);
					}
                }
                else
				{
					GamePlayManager.instance.explosionManager.CreateExplosionA(explosionBonus,
		                                                     tmpPos,
		                                                     this);
				}	
			}
			else
			{
				if(explosionCriticalBonus != null)
				{
					GamePlayManager.instance.explosionManager.CreateExplosionA(explosionCriticalBonus,
		                                                     tmpPos,
		                                                     this);
				}
				else
				{
					GamePlayManager.instance.explosionManager.CreateExplosionA(explosionBonus,
		                                                     tmpPos,
		                                                     this);
				}		
			}
		}
	}
	
	/// <summary>
	/// Returns at once on null and leaves this info untouched. Otherwise it turns canExplode off
	/// and canPenetrated on, and replaces soundExplode only when the source has one.
	/// </summary>
	public void Init(BulletInfo _bulletInfoOther)
	{
        if (_bulletInfoOther == null)
        {
            return;
        }
		canExplode = false;
		canPenetrated = true;
		hasCheckedShotMiss = false;

        // explode sound effect
        if (_bulletInfoOther.soundExplode != null)
        {
            soundExplode = _bulletInfoOther.soundExplode;
        }

		//Gun info
		valueDetail.damageBasic = _bulletInfoOther.valueDetail.damageBasic;
		valueDetail.element = _bulletInfoOther.valueDetail.element;
		valueDetail.armorPierceDamage = _bulletInfoOther.valueDetail.armorPierceDamage;
		valueDetail.criticalChance = _bulletInfoOther.valueDetail.criticalChance;
		valueDetail.freezingChance = _bulletInfoOther.valueDetail.freezingChance;
		valueDetail.timeFreezing = _bulletInfoOther.valueDetail.timeFreezing;
		valueDetail.slowChance = _bulletInfoOther.valueDetail.slowChance;
		valueDetail.timeSlow = _bulletInfoOther.valueDetail.timeSlow;
		valueDetail.percentSpeedSlow = _bulletInfoOther.valueDetail.percentSpeedSlow;
		valueDetail.poisonChance = _bulletInfoOther.valueDetail.poisonChance;
		valueDetail.timePoison = _bulletInfoOther.valueDetail.timePoison;
		valueDetail.damagePoison = _bulletInfoOther.valueDetail.damagePoison;
		valueDetail.burnChance = _bulletInfoOther.valueDetail.burnChance;
		valueDetail.timeBurn = _bulletInfoOther.valueDetail.timeBurn;
        valueDetail.percentDamageBonusWhenBurn = _bulletInfoOther.valueDetail.percentDamageBonusWhenBurn;
        valueDetail.knockBackInfo = _bulletInfoOther.valueDetail.knockBackInfo;

        //Copy parameter bonus
        parameterBonus.Copy(_bulletInfoOther.parameterBonus);
		
		// Carries the source's roll and latch so that both bullets deal and show the same critical
		// outcome; if the source has not rolled yet, this bullet rolls on its own later.
		hasSetCritical = _bulletInfoOther.hasSetCritical;
		_tmpTyLeCritical = _bulletInfoOther._tmpTyLeCritical;

        this.whoShot = _bulletInfoOther.whoShot;
        this.whichGun = _bulletInfoOther.whichGun;
	}
	
	/// <summary>
	/// Same copy from a BulletParticleInfo, except for how the critical latch is handled.
	/// </summary>
	public void Init(BulletParticleInfo _bulletInfoOther)
	{
        if (_bulletInfoOther == null)
        {
            return;
        }
		canExplode = false;
		canPenetrated = true;
		hasCheckedShotMiss = false;

        // explode sound effect
        if (_bulletInfoOther.soundExplode != null)
        {
            soundExplode = _bulletInfoOther.soundExplode;
        }

		//Gun info
		valueDetail.damageBasic = _bulletInfoOther.valueDetail.damageBasic;
		valueDetail.element = _bulletInfoOther.valueDetail.element;
		valueDetail.armorPierceDamage = _bulletInfoOther.valueDetail.armorPierceDamage;
		valueDetail.criticalChance = _bulletInfoOther.valueDetail.criticalChance;
		valueDetail.freezingChance = _bulletInfoOther.valueDetail.freezingChance;
		valueDetail.timeFreezing = _bulletInfoOther.valueDetail.timeFreezing;
		valueDetail.slowChance = _bulletInfoOther.valueDetail.slowChance;
		valueDetail.timeSlow = _bulletInfoOther.valueDetail.timeSlow;
		valueDetail.percentSpeedSlow = _bulletInfoOther.valueDetail.percentSpeedSlow;
		valueDetail.poisonChance = _bulletInfoOther.valueDetail.poisonChance;
		valueDetail.timePoison = _bulletInfoOther.valueDetail.timePoison;
		valueDetail.damagePoison = _bulletInfoOther.valueDetail.damagePoison;
		valueDetail.burnChance = _bulletInfoOther.valueDetail.burnChance;
		valueDetail.timeBurn = _bulletInfoOther.valueDetail.timeBurn;
        valueDetail.percentDamageBonusWhenBurn = _bulletInfoOther.valueDetail.percentDamageBonusWhenBurn;
        valueDetail.knockBackInfo = _bulletInfoOther.valueDetail.knockBackInfo;

        //Copy parameter bonus
		parameterBonus.Copy(_bulletInfoOther.parameterBonus);
		
		// The latch is forced on, so this bullet always reuses the source's _tmpTyLeCritical, even
		// when the source never called SetCritical.
		hasSetCritical = true;
		_tmpTyLeCritical = _bulletInfoOther._tmpTyLeCritical;

        this.whoShot = _bulletInfoOther.whoShot;
        this.whichGun = _bulletInfoOther.whichGun;
	}
}

#region BulletPrefab
/// <summary>
/// Serializable, so Unity can show and save it as a field or list element holding one BulletInfo
/// prefab.
/// </summary>
[System.Serializable]
public class BulletPrefab
{
    public BulletInfo prefab;
}
#endregion
