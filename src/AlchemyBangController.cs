/*
 * Turns a bullet's position into gold: it spawns the effCreateGold effect there, then creates the
 * gold item that itemGoldHolder picks for the current wave HP level.
 */
using UnityEngine;

public class AlchemyBangController : BulletController
{
    public EffectController effCreateGold;
    public ItemGoldHolderController itemGoldHolder;

    public void TransformBulletToGold(Vector3 _posOfBullet)
    {
        GamePlayManager.instance.effectManager.CreateEffect(effCreateGold.gameObject, _posOfBullet);

        GamePlayManager.instance.itemManager.CreateItem(itemGoldHolder.GetPrefabGold(GamePlayManager.instance.waveManager.waveHpLevel),
            _posOfBullet,
            Vector3.zero,
            1);
    }
}
