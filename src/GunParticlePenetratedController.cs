/*
 * Treats each gun's particles as bullets: every frame, for each active sub-gun, it places one
 * pooled BulletInfo object on each live particle and hides the rest. SetBulletInfo marks every
 * pooled entry as a penetrating virtual bullet once, or again when _setAgain is true.
 * bulletsVirtualInfo must have at least numGunActive lists, matched by index to guns.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BulletVirtualInfo
{
	public List<BulletInfo> bulletsInfo;
}

public class GunParticlePenetratedController : GunParticleController
{
	public List<BulletVirtualInfo> bulletsVirtualInfo;

	public override void SetBulletInfo(bool _setAgain= false)
	{
		if (!isInstalled) 
		{
			return;
		}

		// hasSetBulletInfo makes later calls no-ops unless _setAgain forces a re-init.
		if (!_setAgain && hasSetBulletInfo) 
		{
			return;
		}

		for (int i = 0; i < bulletsVirtualInfo.Count; i++)
		{
			for (int j = 0; j < bulletsVirtualInfo[i].bulletsInfo.Count; j++) {
				bulletsVirtualInfo[i].bulletsInfo[j].Init(this);
				bulletsVirtualInfo[i].bulletsInfo[j].style = BulletInfo.BulletStyle.virtualBullet;
				bulletsVirtualInfo[i].bulletsInfo[j].canPenetrated = true;
			}
		}

		hasSetBulletInfo = true;
	}

	void Update()
	{
		if (gameObject == null || !gameObject.activeSelf) 
		{
			return;
		}

		for (int i = 0; i < numGunActive; i++) 
		{
			// The buffer is sized to the pool for that gun, so GetParticles copies at most that
			// many particles; any extra particles get no object. The returned count is the number
			// copied.
			ParticleSystem.Particle[] systemParticles = new ParticleSystem.Particle[bulletsVirtualInfo[i].bulletsInfo.Count];
			int deadParticleCounter = guns[i].gunDetail.GetParticles(systemParticles);
			int tempoIdxBullet = 0;
			for (int j = 0; j < deadParticleCounter; j++) 
			{
				bulletsVirtualInfo[i].bulletsInfo[tempoIdxBullet].gameObject.SetActive(true);
				bulletsVirtualInfo[i].bulletsInfo[tempoIdxBullet].gameObject.transform.position = systemParticles[j].position;
				tempoIdxBullet++;
			}
			// Pool entries past the copied count are deactivated, so objects left from earlier
			// frames do not linger.
			for (int j = tempoIdxBullet; j < bulletsVirtualInfo[i].bulletsInfo.Count; j++) 
			{
				bulletsVirtualInfo[i].bulletsInfo[j].gameObject.SetActive(false);
			}
		}
	}
}
