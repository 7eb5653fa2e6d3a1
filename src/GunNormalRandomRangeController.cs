/*
 * Each read of currentRangeShot rolls a fresh range between rangeShotRandom.min and max and stores
 * it in rangeShot.
 */
using PathologicalGames;
using UnityEngine;

public class GunNormalRandomRangeController : GunNormalController
{
    public RandomValue rangeShotRandom;

    public override float currentRangeShot
    {
        get
        {
            rangeShot = Random.Range(rangeShotRandom.min, rangeShotRandom.max);
            return rangeShot;
        }

        set
        {
            rangeShot = value;
        }
    }
}
