/*
 * Base class for collectible power-ups. Subclasses override typePowerUp, which reports Unknown
 * here. Destruction first removes the item from the game's power-up container, so its overlap
 * checks stop finding it.
 */
using UnityEngine;

public class PowerUpController : ItemController
{
    public EffectController notificationController;

    public enum TypePowerUp
    {
        Unknown
    ,
        SuperShot
    ,
        DoubleScore
    ,
        QuadeviaSpecialSkill
    ,
        TeamLevelUp

    }
    public virtual TypePowerUp typePowerUp
    {
        get
        {
            return TypePowerUp.Unknown;
        }
    }

    public override void SelfDestruction()
    {
        GamePlayManager.instance.powerUpContainer.RemovePowerUp(this);
        base.SelfDestruction();
    }
}
