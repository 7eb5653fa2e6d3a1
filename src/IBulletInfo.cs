/*
 * Holds a bullet's damage, element and status-effect values, filled from the gun by Init and read
 * by whatever handles hits. Each canX property reports true only when the matching duration is
 * above zero, so a chance with zero time never applies that effect. The explosion fields and
 * parameterBonus ride along for hit and explode handling. ResetData is an empty hook for
 * subclasses.
 */
using UnityEngine;

[System.Serializable]
public class KnockBackInfo {
	public float							knockBackChance;			// Tỷ lệ bị đề kháng
	public float							timeKnockBack;				// Thời gian bị đẩy lùi
	public float							knockBackRange;				// Tầm xa đẩy lùi
}

[System.Serializable]
public class BulletValueDetail {
	// Viên đạn bắn ra có nguyên tố hệ gì
	public ICharacterController.Element					element;

	// Chỉ số sát thương
	public float										damageBasic;
	/// <summary>
	/// The default 1 is an inspector value only; Init replaces it with the gun's value.
	/// </summary>
	public float										armorPierceDamage				= 1f;			// Sát thương xuyên giáp
	public float										criticalChance;					// Độ chí mạng

	// Freeze Setting
	[Header ("Freeze Setting")]
	public float										freezingChance;
	public float										timeFreezing;
	public float										slowChance;
	public float										timeSlow;
	public float										percentSpeedSlow;

	// Poision Setting
	[Header ("Poision Setting")]
	public float										poisonChance;							// Tỉ lệ nhiễm độc
	public float										timePoison;								// Thòi gian tồn tại Status Poison
	public float										damagePoison;							// Sát thương mỗi tick

	// Burned Setting
	[Header ("Burned Setting")]
	public float										burnChance;
	public float										timeBurn;
	public float										percentDamageBonusWhenBurn;				// Phần trăm sát thương tăng thêm mỗi tick

	// Knock Back
	[Space (10)]														public KnockBackInfo				knockBackInfo;
}

public class IBulletInfo : MonoBehaviour {

	[Header ("My Direction")]
	public Transform	myCompass;

	[Space (10)]
	public	BulletValueDetail valueDetail;

	protected float damageElement = 0f;
	protected float damageCritical = 0f;

	/// <summary>
	/// Set at runtime by Init and not saved by Unity's serializer.
	/// </summary>
	[System.NonSerialized]
	public GameObject whoShot;

	[System.NonSerialized]
	public GameObject whichGun;

	[Header ("Create Explosion")]
	[Space (10)]
	public bool				canExplode			= false;
	[Tooltip ("Gây damage trước khi nổ")]		
	public bool				damagedBeforeExploding;
	public AudioClip		soundExplode;
	public GameObject		explosionBonus;
	public GameObject		explosionCriticalBonus;

	// Chỉ số thưởng khi chạm mục tiêu
	[Space (10)]										public GunParameterBonus			parameterBonus;

	public int _tmpTyLeCritical {
		get; set;
	}

	/// <summary>
	/// Copied from the gun in Init; callers such as the beam overwrite it afterward.
	/// </summary>
	public bool		hasCheckedShotMiss	{
		get; set;
	}

	public int indexStyleAuraOfBullet {
		get; set;
	}

	public virtual void ResetData () {
		
	}

	/// <summary>
	/// Only timeFreezing is tested; freezingChance plays no part here. The slow, poison and burn
	/// checks below follow the same pattern with their own times.
	/// </summary>
	public bool canFreezeEnemy {
		get {
			if (valueDetail.timeFreezing > 0) {
				return true;
			} else {
				return false;
			}
		}
	}

	public bool canSlowEnemy {
		get {
			if (valueDetail.timeSlow > 0) {
				return true;
			} else {
				return false;
			}
		}
	}

	public bool canPoisonedEnemy {
		get {
			if (valueDetail.timePoison > 0) {
				return true;
			} else {
				return false;
			}
		}
	}

	public bool canKnockBack {
		get {
			return valueDetail.knockBackInfo.timeKnockBack > 0;
		}
	}

	public bool canBurnEnemy {
		get {
			if (valueDetail.timeBurn > 0) {
				return true;
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// Overwrites every value in valueDetail with the gun's current stats, so inspector values on
	/// the bullet do not survive a call. knockBackInfo is a class, so the field takes the same
	/// instance the gun's property returns rather than a copy.
	/// </summary>
	public virtual void Init (IGunController _gun) {
		valueDetail.element									= _gun.currentElementOfBullet;
		valueDetail.damageBasic					= _gun.currentDamageOfBullet;
		valueDetail.armorPierceDamage			= _gun.currentArmorPierceDamage;
		valueDetail.criticalChance				= _gun.currentCriticalChance;
		valueDetail.freezingChance				= _gun.currentFreezingChance;
		valueDetail.timeFreezing				= _gun.currentTimeFreezing;
		valueDetail.slowChance					= _gun.currentSlowChance;
		valueDetail.timeSlow					= _gun.currentTimeSlow;
		valueDetail.percentSpeedSlow			= _gun.currentPercentSpeedSlow;
		valueDetail.poisonChance				= _gun.currentPoisonChance;
		valueDetail.timePoison					= _gun.currentTimePoison;
		valueDetail.damagePoison				= _gun.currentDamagePoison;
		valueDetail.burnChance					= _gun.currentBurnChance;
		valueDetail.timeBurn					= _gun.currentTimeBurn;
		valueDetail.percentDamageBonusWhenBurn	= _gun.currentPercentDamageBonusWhenBurn;
		valueDetail.knockBackInfo				= _gun.currentKnockBackInfo;
		// When the gun has no bonus, the bullet keeps whatever parameterBonus already held.
		if (_gun.parameterBonus != null) {
			parameterBonus.Copy(_gun.parameterBonus);
		}
		whoShot				= _gun.whoShot;
		whichGun			= _gun.gameObject;
		hasCheckedShotMiss	= _gun.hasCheckedShotMiss;
	}
}
