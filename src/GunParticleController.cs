/*
 * Fires bullets by emitting particles from a list of particle-system guns and keeps their launch
 * settings in step with level, tempo and speed modifiers. Each gun's start speed and lifetime are
 * backed up, so tempo and speed scaling act on the saved base values rather than compounding.
 * Install applies the level's texture and size. SetUpShot prepares bullet info, then starts a loop
 * that emits numBulletPerShot particles from the first numGunActive guns every timeDelayToShot /
 * tempoShot seconds until SetUpStopShot. Range is start speed multiplied by lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GunDetailInfoSaved
{
    public float startSpeed = 0f;
    public float startLifetime = 0f;
}

[System.Serializable]
public class GunParticleInfo
{
    public ParticleSystem gunDetail = null;
    /// <summary>
    /// Not serialized by Unity; it is rebuilt by BackUpGunDetail, first in Awake.
    /// </summary>
    [System.NonSerialized] public GunDetailInfoSaved gunDetailSaved = null;
    public ParticleSystemRenderer gunRenderer = null;

    // Información Bala
    public BulletParticleInfo bulletInfo = null;

    /// <summary>
    /// If there is no particle system, the earlier backup, or null, stays in place.
    /// </summary>
    public void BackUpGunDetail()
    {
        if (gunDetail == null)
        {
            return;
        }

        gunDetailSaved = new GunDetailInfoSaved();
        gunDetailSaved.startSpeed = gunDetail.startSpeed;
        gunDetailSaved.startLifetime = gunDetail.startLifetime;
    }

    public void LoadGunDetailFromDataSaved()
    {
        if (gunDetailSaved == null)
        {
            return;
        }

        if (gunDetail == null)
        {
            return;
        }

        gunDetail.startSpeed = gunDetailSaved.startSpeed;
        gunDetail.startLifetime = gunDetailSaved.startLifetime;
    }
}

[System.Serializable]
public class ElementBulletParticle
{
    public Texture fire = null;
    public Texture wood = null;
    public Texture water = null;
}
public class GunParticleController : IGunController
{
	public override TypeGun typeGun { get { return TypeGun.particle; } }

	/// <summary>
	/// Reads only the first non-null gun; speed 10 and lifetime 0.8 give a range of 8. The setter
	/// derives lifetime from range and speed and re-saves the backup, again for that gun alone.
	/// </summary>
	public override float currentRangeShot 
	{
		get 
		{
			float _returnValue = 0;
			if (guns.Count > 0) 
			{
				for (int _i = 0; _i < guns.Count; _i++) 
				{
					if (_returnValue == 0 && guns[_i] != null) 
					{
						_returnValue = guns[_i].gunDetail.startSpeed * guns[_i].gunDetail.startLifetime;
						break;
					}
				}
			}
			return _returnValue;
		}
		set 
		{
			float _v = value;
			if (guns.Count > 0) 
			{
				for (int _i = 0; _i < guns.Count; _i++) 
				{
					if (guns[_i] != null) 
					{
						guns[_i].gunDetail.startLifetime = _v / guns[_i].gunDetail.startSpeed;
						guns[_i].BackUpGunDetail();
						break;
					}
				}
			}
		}
	}

	public override float currentSpeedOfBullet 
	{
		get 
		{
			float _returnValue = 0;
			if (guns.Count > 0) 
			{
				for (int _i = 0; _i < guns.Count; _i++) 
				{
					if (_returnValue == 0 && guns[_i] != null) 
					{
						_returnValue = guns[_i].gunDetail.startSpeed;
						break;
					}
				}
			}
			return _returnValue;
		}
		set 
		{
			float _v = value;
			if (guns.Count > 0) 
			{
				for (int _i = 0; _i < guns.Count; _i++) 
				{
					if (guns[_i] != null) 
					{
						// The range is read before the speed changes, so it is preserved: range 8
						// with a new speed of 20 gives a lifetime of 0.4.
						float _rangeShot = currentRangeShot;
						guns[_i].gunDetail.startSpeed = _v;
						guns[_i].gunDetail.startLifetime = _rangeShot / _v;
						guns[_i].BackUpGunDetail();
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Clamped to the gun count by SetUpShotWithNumGun; the shooting loop emits from indices below
	/// this value.
	/// </summary>
	public int numGunActive = 1;
	public List<GunParticleInfo> guns;
	public int numBulletPerShot = 1;
	[Tooltip("This value use for scale local of bullet. Don't chage it if you don't know what do you do. Design thinking of value is 0.5")]
	public float basicSizeBullet = 0.5f;
	private StyleShot myStyleShot;
	/// <summary>
	/// Lets SetBulletInfo run once per shooting setup unless it is forced.
	/// </summary>
	protected bool hasSetBulletInfo;

	/// <summary>
	/// The backup happens before ResetData so the saved values are the authored ones. ResetData
	/// also zeroes emission, leaving particles to come only from Emit.
	/// </summary>
	void Awake()
	{
		if (guns != null) 
		{
			for (int _i = 0; _i < guns.Count; _i++) 
			{
				guns[_i].BackUpGunDetail();
			}
		}
		ResetData();
	}

	/// <summary>
	/// Stopping all coroutines ends any shooting loop, and tempo and bullet-speed scale return to
	/// 1.
	/// </summary>
	public override void ResetData()
	{
		base.ResetData();
		ResetEmission();
		StopAllCoroutines();
		isInstalled = false;
		state = State.none;
		tempoShot = 1;
		speedOfBulletScale = 1;
	}

	/// <summary>
	/// Levels are 1-based and index gunsLevelDetail at level minus one. Texture, size and
	/// status-effect setup run only when that index is in range. Example: base size 0.5 plus an
	/// increase of 0.2 gives a start size of 0.7.
	/// </summary>
	public override void Install(GameObject _whoShot, int _lvBullet, GunInfo _gunInfo= null)
	{
		if (isInstalled) 
		{
			return;
		}

		currentLevelOfBullet = _lvBullet;
		if (_gunInfo != null) 
		{
			gunValueDetail = new GunValueDetail(_gunInfo, currentLevelOfBullet);
		}
		whoShot = _whoShot;
		isInstalled = true;

		if (gunValueDetail != null && gunValueDetail.gunsLevelDetail != null && currentLevelOfBullet - 1 >= 0 && currentLevelOfBullet - 1 < gunValueDetail.gunsLevelDetail.Count) 
		{
			gunValueDetail.freezeStatusEffect.Init(currentLevelOfBullet);
			gunValueDetail.poisonStatusEffect.Init(currentLevelOfBullet);
			gunValueDetail.burnStatusEffect.Init(currentLevelOfBullet);
		}

		if (guns.Count > 0) 
		{
			for (int _i = 0; _i < guns.Count; _i++) 
			{
				if (guns[_i].gunDetail != null && gunValueDetail != null && gunValueDetail.gunsLevelDetail != null && currentLevelOfBullet - 1 >= 0 && currentLevelOfBullet - 1 < gunValueDetail.gunsLevelDetail.Count) 
				{
					guns[_i].gunRenderer.material.mainTexture = currentBulletTexture;
					guns[_i].gunDetail.startSize = basicSizeBullet + gunValueDetail.gunsLevelDetail[currentLevelOfBullet-1].sizeOfBulletIncrease;
				}
			}
		}

		RefreshCurrentBullet();
	}

	public Texture currentBulletTexture 
	{
		// The getter has no range check, so it needs a valid level and level data.
		get { return gunValueDetail.gunsLevelDetail[currentLevelOfBullet-1].bulletSprite; }
		set 
		{ 
			gunValueDetail.gunsLevelDetail[currentLevelOfBullet-1].bulletSprite = value; 
			if (guns != null) 
			{
				for (int _i = 0; _i < guns.Count; _i++) 
				{
					if (guns[_i].gunDetail != null && gunValueDetail != null && gunValueDetail.gunsLevelDetail != null && currentLevelOfBullet - 1 >= 0 && currentLevelOfBullet - 1 < gunValueDetail.gunsLevelDetail.Count) 
					{
						guns[_i].gunRenderer.material.mainTexture = value;
					}
				}
			}
		}
	}

	/// <summary>
	/// Recolouring happens only when canSwitchElementBullet is set; the unknown element leaves the
	/// colour unchanged.
	/// </summary>
	public override void RefreshCurrentBullet()
	{
		if (canSwitchElementBullet) 
		{
			if (guns.Count > 0) 
			{
				for (int _i = 0; _i < guns.Count; _i++) 
				{
					if (guns[_i].gunDetail != null) 
					{
						switch (currentElementOfBullet) {
						case ICharacterController.Element.fire:
							guns[_i].gunDetail.startColor = colorElementBullet.fire;
							break;
						case ICharacterController.Element.wood:
							guns[_i].gunDetail.startColor = colorElementBullet.wood;
							break;
						case ICharacterController.Element.water:
							guns[_i].gunDetail.startColor = colorElementBullet.water;
							break;
						}
					}
				}
			}
		}
	}

	public override void SetInfoAgain()
	{
		SetBulletInfo(true);
	}

	/// <summary>
	/// Initialises each gun's bullet info from this controller's current values. After the first
	/// run, a repeat needs _setAgain.
	/// </summary>
	public virtual void SetBulletInfo(bool _setAgain= false)
	{
		if (!isInstalled) 
		{
			return;
		}

		if (!_setAgain && hasSetBulletInfo) 
		{
			return;
		}

		if (guns.Count > 0) 
		{
			for (int _i = 0; _i < guns.Count; _i++) 
			{
				if (guns[_i].bulletInfo != null) 
				{
					guns[_i].bulletInfo.Init(this);
				}
			}
		}

		hasSetBulletInfo = true;
	}

	private enum StyleShot {single, dualShot}

	#region Set Num gun is shot
	/// <summary>
	/// Arranging spreads the active guns side by side, spaced one bullet size apart and centred on
	/// zero. Example: 3 guns of size 0.5 span 1.5, so their x values are -0.5, 0 and 0.5.
	/// </summary>
	public void SetUpShotWithNumGun(int _numGun, bool _arrangeGunsAgain= false)
	{
		if (!isInstalled) 
		{
			return;
		}

		numGunActive = _numGun;
		if (numGunActive > guns.Count) 
		{
			numGunActive = guns.Count;
		}
		if (_arrangeGunsAgain) 
		{
			float _sizeOfBullet = (basicSizeBullet + gunValueDetail.gunsLevelDetail[currentLevelOfBullet-1].sizeOfBulletIncrease);
			float _offsetOfBullets = 0;
			float _distanceOfTwoAngleGun = numGunActive * (_sizeOfBullet + _offsetOfBullets) - _offsetOfBullets;
			for (int _i = 0; _i < numGunActive; _i++) 
			{
				Vector3 v = guns[_i].gunDetail.transform.localPosition;
				v.x = -_distanceOfTwoAngleGun / 2 + _sizeOfBullet / 2 + _i * (_sizeOfBullet + _offsetOfBullets);
				guns[_i].gunDetail.transform.localPosition =  v;
			}
		}
	}

	#endregion

	#region Shot
	/// <summary>
	/// A second call while already shooting is ignored, so only one loop runs. Tempo and speed are
	/// reapplied to the particle systems before emission starts.
	/// </summary>
	public override void SetUpShot()
	{
		if (!isInstalled) 
		{
			return;
		}

		if (state == State.shot) 
		{
			return;
		}

		state = State.shot;
		canShot = true;

		SetCheckCallBackForGun();
		SetBulletInfo();
		SetTempoShotAgain();
		SetSpeedScaleOfBulletAgain();

		StartCoroutine(DoActionShot());
	}

	/// <summary>
	/// While canShot is false, the loop keeps its timing but emits nothing. Example:
	/// timeDelayToShot 0.5 and tempo 2 fire every 0.25 seconds.
	/// </summary>
	protected virtual IEnumerator DoActionShot()
	{
		while (state == State.shot) 
		{
			if (canShot) 
			{
				if (guns != null) 
				{
					for (int i = 0; i < numGunActive; i++) 
					{
						if (guns[i] != null && guns[i].gunDetail != null) 
						{
							guns[i].gunDetail.Emit(numBulletPerShot);
						}
					}
				}
			}

			yield return Yielders.Get(timeDelayToShot/tempoShot);
		}
	}

	/// <summary>
	/// Only the state changes; the loop exits after its current wait.
	/// </summary>
	public override void SetUpStopShot()
	{
		if (!isInstalled) 
		{
			return;
		}

		if (state == State.shot) 
		{
			state = State.none;
		}
	}

	/// <summary>
	/// A zero rate stops automatic emission, so bullets appear only through Emit.
	/// </summary>
	void ResetEmission()
	{
		if (guns.Count > 0) 
		{
			for (int _i = 0; _i < guns.Count; _i++) 
			{
				if (guns[_i].gunDetail != null) 
				{
					var emission = guns[_i].gunDetail.emission;
					ParticleSystem.MinMaxCurve rate = new ParticleSystem.MinMaxCurve(0);
					emission.rate = rate;
				}
			}
		}
	}

	public override void PauseShot()
	{
		if (!isInstalled) 
		{
			return;
		}

		if (state == State.shot) 
		{
			canShot = false;
		}
	}

	public override void ResumeShot()
	{
		if (!isInstalled) 
		{
			return;
		}

		if (state == State.shot) 
		{
			canShot = true;
		}
	}

	public override void SetUpTempoShotInfo(float _ratio)
	{
		if (!isInstalled) 
		{
			return;
		}

		// Ratios of zero or less are rejected, keeping the loop delay positive and finite.
		if (_ratio <= 0) 
		{
			return;
		}

		tempoShot = _ratio;

		SetTempoShotAgain();
	}

	/// <summary>
	/// Lifetime is divided by tempo, so a faster tempo shortens bullet life: a saved 1 second at
	/// tempo 2 becomes 0.5 seconds.
	/// </summary>
	public override void SetTempoShotAgain()
	{
		if (guns != null) 
		{
			for (int _i = 0; _i < guns.Count; _i++) 
			{
				if (guns[_i] != null && guns[_i].gunDetail != null && guns[_i].gunDetailSaved != null) 
				{
					guns[_i].gunDetail.startLifetime = guns[_i].gunDetailSaved.startLifetime / tempoShot;
				}
			}
		}
	}

	public override void SetUpSpeedScaleOfBulletInfo(float _ratio)
	{
		if (!isInstalled) 
		{
			return;
		}

		speedOfBulletScale = _ratio;
		SetSpeedScaleOfBulletAgain();
	}

	/// <summary>
	/// Speed is the saved speed times the scale; for example, 10 times 1.5 gives 15.
	/// </summary>
	public override void SetSpeedScaleOfBulletAgain()
	{
		if (guns != null) 
		{
			for (int _i = 0; _i < guns.Count; _i++) 
			{
				if (guns[_i] != null && guns[_i].gunDetail != null && guns[_i].gunDetailSaved != null) 
				{
					guns[_i].gunDetail.startSpeed = guns[_i].gunDetailSaved.startSpeed * speedOfBulletScale;
				}
			}
		}
	}
	#endregion
}
