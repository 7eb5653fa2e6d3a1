/*
 * Gun settings and their expansion into per-level values. GunInfo stores base values and per-level
 * increments for damage, bullet size and armor pierce, plus one BulletLevelDetailInfo of asset
 * paths per level. GunValueDetail takes a GunInfo and the gun's current level and builds one
 * GunLevelDetail per bullet entry, computing linear stats and loading assets only near that level.
 * Init copies one GunInfo's settings into another. Each context-menu method rebuilds bulletsInfo
 * with numbered sprite paths for one mount folder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weighted item id for use with Weightable.Randomize.
/// </summary>
[System.Serializable]
public class ItemDropRate : Weightable
{
    public ItemInfo.ItemID id;
}

[System.Serializable]
public class BulletLevelDetailInfo
{
    public string pathBulletSprite;
    public string pathBulletPrefab;

    /// <summary>
    /// Both getters return null for an empty path and otherwise call Resources.Load on every read.
    /// The bullet sprite loads as a Texture, not a Sprite.
    /// </summary>
    public Texture bulletSprite
    {
        get
        {
            if (pathBulletSprite.Equals(string.Empty))
            {
                return null;
            }
            return Resources.Load<Texture>(pathBulletSprite);
        }
    }

    public GameObject bulletPrefab
    {
        get
        {
            if (pathBulletPrefab.Equals(string.Empty))
            {
                return null;
            }
            return Resources.Load<GameObject>(pathBulletPrefab);
        }
    }
}
public class GunInfo : DataObject<GunInfo>
{
    public string name;
    public string description;
    public ICharacterController.Element element;
    [Tooltip("Số lần bắn trong 1s")]
    public float atkSpeed;
    /// <summary>
    /// Armor pierce at index 0, with a default of 1 for new assets; each later index i adds
    /// additionalArmorPierceDamage times i.
    /// </summary>
    public float basicArmorPierceDamage = 1;

    public float criticalChance;
    [Header("Bullet Setting")]
    public List<BulletLevelDetailInfo> bulletsInfo;
    /// <summary>
    /// Also sets how many bullet entries the reset menus create: maxLevel plus 10.
    /// </summary>
    public int maxLevel;
    /// <summary>
    /// Damage at index 0; each later index adds additionalDamage, as computed in GunValueDetail.
    /// </summary>
    public float basicDamage;
    public float additionalDamage;
    public float basicSizeOfBulletIncrease;
    public float additionalSizeOfBulletIncrease;
    public float additionalArmorPierceDamage;

    [Header("Freeze Status Setting")]
    public FreezeStatusEffectInfo freezeStatusEffect;
    [Header("Poision Status Setting")]
    public PoisonStatusEffectInfo poisonStatusEffect;
    [Header("Burn Status Setting")]
    public BurnStatusEffectInfo burnStatusEffect;

    [Header("Knock Back Setting")]
    public KnockBackInfo knockBackInfo;

    /// <summary>
    /// Copies every settings field from the source. bulletsInfo is assigned by reference, so both
    /// objects then share one List, and edits to it show in both.
    /// </summary>
    public void Init(GunInfo _origin)
    {
        this.name = _origin.name;
        this.description = _origin.description;
        this.element = _origin.element;
        this.bulletsInfo = _origin.bulletsInfo;
        this.maxLevel = _origin.maxLevel;
        this.basicDamage = _origin.basicDamage;
        this.additionalDamage = _origin.additionalDamage;
        this.basicSizeOfBulletIncrease = _origin.basicSizeOfBulletIncrease;
        this.additionalSizeOfBulletIncrease = _origin.additionalSizeOfBulletIncrease;
        this.basicArmorPierceDamage = _origin.basicArmorPierceDamage;
        this.additionalArmorPierceDamage = _origin.additionalArmorPierceDamage;
        this.atkSpeed = _origin.atkSpeed;
        this.criticalChance = _origin.criticalChance;
        this.freezeStatusEffect = _origin.freezeStatusEffect;
        this.poisonStatusEffect = _origin.poisonStatusEffect;
        this.burnStatusEffect = _origin.burnStatusEffect;
        this.knockBackInfo = _origin.knockBackInfo;
    }


    [ContextMenu("Reset BulletInfo Of Mount 00")]
    void ResetBulletInfoOfMount00()
    {
        // Replaces the list with maxLevel+10 new entries whose sprite paths under the Mount00
        // folder end in 1 up to maxLevel+10; for example, maxLevel 5 gives paths ending 1 to 15.
        // Prefab paths are not set.
        this.bulletsInfo = new List<BulletLevelDetailInfo>();
        for (int i = 0; i < (this.maxLevel + 10); i++)
        {
            BulletLevelDetailInfo item = new BulletLevelDetailInfo();
            item.pathBulletSprite = "Sprites/Bullets/Mounts/Mount00/" + (i + 1);
            this.bulletsInfo.Add(item);
        }
    }

    [ContextMenu("Reset BulletInfo Of Mount 01")]
    void ResetBulletInfoOfMount01()
    {
        // Same as the Mount00 reset, using the Mount01 folder.
        this.bulletsInfo = new List<BulletLevelDetailInfo>();
        for (int i = 0; i < (this.maxLevel + 10); i++)
        {
            BulletLevelDetailInfo item = new BulletLevelDetailInfo();
            item.pathBulletSprite = "Sprites/Bullets/Mounts/Mount01/" + (i + 1);
            this.bulletsInfo.Add(item);
        }
    }

    [ContextMenu("Reset BulletInfo Of Mount 02")]
    void ResetBulletInfoOfMount02()
    {
        // Same as the Mount00 reset, using the Mount02 folder.
        this.bulletsInfo = new List<BulletLevelDetailInfo>();
        for (int i = 0; i < (this.maxLevel + 10); i++)
        {
            BulletLevelDetailInfo item = new BulletLevelDetailInfo();
            item.pathBulletSprite = "Sprites/Bullets/Mounts/Mount02/" + (i + 1);
            this.bulletsInfo.Add(item);
        }
    }

    [ContextMenu("Reset BulletInfo Of Mount 03")]
    void ResetBulletInfoOfMount03()
    {
        // Same as the Mount00 reset, using the Mount03 folder.
        this.bulletsInfo = new List<BulletLevelDetailInfo>();
        for (int i = 0; i < (this.maxLevel + 10); i++)
        {
            BulletLevelDetailInfo item = new BulletLevelDetailInfo();
            item.pathBulletSprite = "Sprites/Bullets/Mounts/Mount03/" + (i + 1);
            this.bulletsInfo.Add(item);
        }
    }

    [ContextMenu("Reset BulletInfo Of Mount 04")]
    void ResetBulletInfoOfMount04()
    {
        // Same as the Mount00 reset, using the Mount04 folder.
        this.bulletsInfo = new List<BulletLevelDetailInfo>();
        for (int i = 0; i < (this.maxLevel + 10); i++)
        {
            BulletLevelDetailInfo item = new BulletLevelDetailInfo();
            item.pathBulletSprite = "Sprites/Bullets/Mounts/Mount04/" + (i + 1);
            this.bulletsInfo.Add(item);
        }
    }

    [ContextMenu("Reset BulletInfo Of Mount 05")]
    void ResetBulletInfoOfMount05()
    {
        // Same as the Mount00 reset, using the Mount05 folder.
        this.bulletsInfo = new List<BulletLevelDetailInfo>();
        for (int i = 0; i < (this.maxLevel + 10); i++)
        {
            BulletLevelDetailInfo item = new BulletLevelDetailInfo();
            item.pathBulletSprite = "Sprites/Bullets/Mounts/Mount05/" + (i + 1);
            this.bulletsInfo.Add(item);
        }
    }

    [ContextMenu("Reset BulletInfo Of Mount 06")]
    void ResetBulletInfoOfMount06()
    {
        // Same as the Mount00 reset, using the Mount06 folder.
        this.bulletsInfo = new List<BulletLevelDetailInfo>();
        for (int i = 0; i < (this.maxLevel + 10); i++)
        {
            BulletLevelDetailInfo item = new BulletLevelDetailInfo();
            item.pathBulletSprite = "Sprites/Bullets/Mounts/Mount06/" + (i + 1);
            this.bulletsInfo.Add(item);
        }
    }

    [ContextMenu("Reset BulletInfo Of Mount 07")]
    void ResetBulletInfoOfMount07()
    {
        // Same as the Mount00 reset, using the Mount07 folder.
        this.bulletsInfo = new List<BulletLevelDetailInfo>();
        for (int i = 0; i < (this.maxLevel + 10); i++)
        {
            BulletLevelDetailInfo item = new BulletLevelDetailInfo();
            item.pathBulletSprite = "Sprites/Bullets/Mounts/Mount07/" + (i + 1);
            this.bulletsInfo.Add(item);
        }
    }

    [ContextMenu("Reset BulletInfo Of Mount 08")]
    void ResetBulletInfoOfMount08()
    {
        // Same as the Mount00 reset, using the Mount08 folder.
        this.bulletsInfo = new List<BulletLevelDetailInfo>();
        for (int i = 0; i < (this.maxLevel + 10); i++)
        {
            BulletLevelDetailInfo item = new BulletLevelDetailInfo();
            item.pathBulletSprite = "Sprites/Bullets/Mounts/Mount08/" + (i + 1);
            this.bulletsInfo.Add(item);
        }
    }

    [ContextMenu("Reset BulletInfo Of Mount 09")]
    void ResetBulletInfoOfMount09()
    {
        // Same as the Mount00 reset, using the Mount09 folder.
        this.bulletsInfo = new List<BulletLevelDetailInfo>();
        for (int i = 0; i < (this.maxLevel + 10); i++)
        {
            BulletLevelDetailInfo item = new BulletLevelDetailInfo();
            item.pathBulletSprite = "Sprites/Bullets/Mounts/Mount09/" + (i + 1);
            this.bulletsInfo.Add(item);
        }
    }
}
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

    /// <summary>
    /// Builds one GunLevelDetail per bullet entry, so the list length follows bulletsInfo.Count
    /// rather than maxLevel. The asset window treats _level as 1-based, with index i standing for
    /// level i+1.
    /// </summary>
    public GunValueDetail(GunInfo _origin, int _level) {
        element = _origin.element;
        gunsLevelDetail = new List<GunLevelDetail>();
        for (int i = 0; i < _origin.bulletsInfo.Count; i++) {
            // Stats grow linearly with the index. For example, basicDamage 10 and additionalDamage
            // 2 give damage 16 at index 3; armor pierce and bullet size follow the same rule.
            float tmpDamageOfLevel = _origin.basicDamage + (_origin.additionalDamage * i);
            float tmpArmorPierceDamageOfLevel = _origin.basicArmorPierceDamage + (_origin.additionalArmorPierceDamage * i);
            float tmpSizeOfBulletIncreaseLevel = _origin.basicSizeOfBulletIncrease + (_origin.additionalSizeOfBulletIncrease * i);
            Texture tmpBulletSprite = null;
            GameObject tmpBulletPrefab = null;
            // Only indices from _level-1 to _level+9 load their sprite and prefab, which is at
            // most 11 entries. For example, _level 5 loads indices 4 to 14, and every other entry
            // keeps null assets even when its paths are set.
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
        // Settings that do not depend on level are taken straight from the source.
        atkSpeed = _origin.atkSpeed;
        criticalChance = _origin.criticalChance;
        freezeStatusEffect = _origin.freezeStatusEffect;
        poisonStatusEffect = _origin.poisonStatusEffect;
        burnStatusEffect = _origin.burnStatusEffect;
        knockBackInfo = _origin.knockBackInfo;
    }
}

/// <summary>
/// Computed values for one level; the assets are null when the level fell outside the loading
/// window.
/// </summary>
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
