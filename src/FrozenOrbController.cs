/*
 * Frozen orb bullet that flies to a point and then fires a second gun. Install copies the firing
 * gun's current stats into info and sets up finalGun from them. SetUpMove tweens the orb to its
 * destination and, on arrival, calls finalGun.SetUpShot and destroys the orb. ResetData also
 * resets finalGun, so the inner gun starts clean along with the orb.
 */
using UnityEngine;

public class FrozenOrbController : BulletController
{
    public GunController finalGun;

    public override void ResetData()
    {
        base.ResetData();

        finalGun.ResetData();
    }

    public override void Install(GunController _gun, Vector2 _des)
    {
        // Runs once until isInstalled is cleared. It does not call base.Install, so everything the
        // orb needs is set here.
        if (!isInstalled)
        {
            //This
            speed = (_gun.currentSpeedOfBullet * _gun.speedOfBulletScale);
            destination = _des;

            // Without info, only the sound and the flag below are set.
            if (info != null)
            {
                info.valueDetail.element = _gun.currentElementOfBullet;
                info.valueDetail.damageBasic = _gun.currentDamageOfBullet;
                info.valueDetail.armorPierceDamage = _gun.currentArmorPierceDamage;
                info.valueDetail.criticalChance = _gun.currentCriticalChance;
                info.valueDetail.freezingChance = _gun.currentFreezingChance;
                info.valueDetail.timeFreezing = _gun.currentTimeFreezing;
                info.valueDetail.slowChance = _gun.currentSlowChance;
                info.valueDetail.timeSlow = _gun.currentTimeSlow;
                info.valueDetail.percentSpeedSlow = _gun.currentPercentSpeedSlow;
                info.valueDetail.poisonChance = _gun.currentPoisonChance;
                info.valueDetail.timePoison = _gun.currentTimePoison;
                info.valueDetail.damagePoison = _gun.currentDamagePoison;
                info.valueDetail.burnChance = _gun.currentBurnChance;
                info.valueDetail.timeBurn = _gun.currentTimeBurn;
                info.valueDetail.percentDamageBonusWhenBurn = _gun.currentPercentDamageBonusWhenBurn;
                info.valueDetail.knockBackInfo = _gun.currentKnockBackInfo;
                info.canPenetrated = _gun.canPenetrated;

                // A null gun bonus leaves info.parameterBonus as it was.
                if (_gun.parameterBonus != null)
                {
                    info.parameterBonus.Copy(_gun.parameterBonus);
                }

                info.whoShot = _gun.whoShot;
                info.hasCheckedShotMiss = false;

                //Final gun
                finalGun.parameterBonus.Copy(info.parameterBonus);
                // finalGun takes the orb's bonuses and element before its own Install runs.
                finalGun.currentElementOfBullet = info.valueDetail.element;

                // Installed with the orb's shooter. The basic values below are written after
                // Install, so they replace whatever Install sets for them.
                finalGun.Install(info.whoShot, 1);

                // Splits the orb's damage over finalGun's bullets: 90 damage with numBulletPerShot
                // 3 gives 30 each. The other stats are copied unchanged.
                finalGun.basicDamage = info.valueDetail.damageBasic / finalGun.numBulletPerShot;
                finalGun.basicCriticalChance = info.valueDetail.criticalChance;
                finalGun.basicFreezingChance = info.valueDetail.freezingChance;
                finalGun.basicTimeFreezing = info.valueDetail.timeFreezing;
                finalGun.basicSlowChance = info.valueDetail.slowChance;
                finalGun.basicTimeSlow = info.valueDetail.timeSlow;
                finalGun.basicPercentSpeedSlow = info.valueDetail.percentSpeedSlow;
                finalGun.basicPoisonChance = info.valueDetail.poisonChance;
                finalGun.basicTimePoison = info.valueDetail.timePoison;
                finalGun.basicDamagePoison = info.valueDetail.damagePoison;
                finalGun.basicBurnChance = info.valueDetail.burnChance;
                finalGun.basicTimeBurn = info.valueDetail.timeBurn;
                finalGun.basicPercentDamageBonusWhenBurn = info.valueDetail.percentDamageBonusWhenBurn;
            }

            finalGun.SetSfxShot(DataAudioList.Instance.listAudioInGamePlay.frozenOrb);
            isInstalled = true;
        }
    }

    override public void SetUpMove(LeanTweenType _leanTweenType = LeanTweenType.notUsed)
    {
        if (!isInstalled)
        {
            return;
        }
        if (state != State.move)
        {
            state = State.move;

            // Travel time is distance divided by speed; for example, 4 units at speed 2 takes 2
            // seconds.
            timeToMove = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), destination) / speed;
            if (_leanTweenType == LeanTweenType.notUsed)
            {
                // The default path still eases with easeOutCubic, which is set on the same tween
                // after the callback; a caller's ease replaces it on the other path.
                LeanTween.move(gameObject, destination, timeToMove).setOnComplete(
                    delegate()
                    {
                        // Fires the second gun at arrival, before the orb destroys itself.
                        finalGun.SetUpShot();

                        SelfDestruction();
                    }).setEase(LeanTweenType.easeOutCubic);
            }
            else
            {
                LeanTween.move(gameObject, destination, timeToMove).
                        setEase(_leanTweenType).
                        setOnComplete(
                            delegate()
                            {
                                finalGun.SetUpShot();

                                SelfDestruction();
                            });
            }

            StartCoroutine(EnableSprite());
        }
    }
}
