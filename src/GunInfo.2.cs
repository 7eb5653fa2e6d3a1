using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GunValueDetail
{
    public ICharacterController.Element element;
    public List<GunLevelDetail> gunsLevelDetail;
    /// <summary>
    /// Số lần bắn trong 1s
    /// </summary>
    /// <value></value>
    [Tooltip("Số lần bắn trong 1s")]
    public float atkSpeed;
    public float criticalChance;
    [Header("Freeze Status Setting")]
    public FreezeStatusEffectInfo freezeStatusEffect;
    [Header("Poision Status Setting")]
    public PoisonStatusEffectInfo poisonStatusEffect;
    [Header("Burn Status Setting")]
    public BurnStatusEffectInfo burnStatusEffect;
    [Header("Knock Back Setting")]
    public KnockBackInfo knockBackInfo;

    public GunValueDetail(GunInfo _origin, int _level) {
        element = _origin.element;
        gunsLevelDetail = new List<GunLevelDetail>();
        for (int i = 0; i < _origin.bulletsInfo.Count; i++) {
            float tmpDamageOfLevel = _origin.basicDamage + (_origin.additionalDamage * i);
            float tmpArmorPierceDamageOfLevel = _origin.basicArmorPierceDamage + (_origin.additionalArmorPierceDamage * i);
            float tmpSizeOfBulletIncreaseLevel = _origin.basicSizeOfBulletIncrease + (_origin.additionalSizeOfBulletIncrease * i);
            Texture tmpBulletSprite = null;
            GameObject tmpBulletPrefab = null;
            if (i >= _level - 1 && i <= _level + 9) {
                tmpBulletSprite = _origin.bulletsInfo[i].bulletSprite;
                tmpBulletPrefab = _origin.bulletsInfo[i].bulletPrefab;
            }

            GunLevelDetail tmpGunDetail = new GunLevelDetail(tmpBulletSprite,
                tmpBulletPrefab, tmpDamageOfLevel,
                tmpSizeOfBulletIncreaseLevel, tmpArmorPierceDamageOfLevel
            );
            gunsLevelDetail.Add(tmpGunDetail);
        }
        atkSpeed = _origin.atkSpeed;
        criticalChance = _origin.criticalChance;
        freezeStatusEffect = _origin.freezeStatusEffect;
        poisonStatusEffect = _origin.poisonStatusEffect;
        burnStatusEffect = _origin.burnStatusEffect;
        knockBackInfo = _origin.knockBackInfo;
    }
}

[Serializable]
public class GunLevelDetail
{
    public Texture bulletSprite;
    public GameObject bulletPrefab;
    public float damage;
    public float sizeOfBulletIncrease;
    public float armorPierceDamage = 1f;

    public GunLevelDetail(Texture _bulletSprite, GameObject _bulletPrefab, float _damage, float _sizeOfBulletIncrease, float _armorPierceDamage)
    {
        this.bulletSprite = _bulletSprite;
        this.bulletPrefab = _bulletPrefab;
        this.damage = _damage;
        this.sizeOfBulletIncrease = _sizeOfBulletIncrease;
        this.armorPierceDamage = _armorPierceDamage;
    }
}
