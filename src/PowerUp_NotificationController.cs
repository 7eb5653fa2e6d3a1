/*
 * Notification effect, derived from EffectController, whose Init picks which of five serialized
 * sprites the SpriteRenderer shows from a Type value. Each enum member has its own sprite field,
 * and a value outside the enum leaves the current sprite unchanged.
 */
using UnityEngine;

public class PowerUp_NotificationController : EffectController
{
    public Sprite superShotPowerUpSprite;
    public Sprite doubleScorePowerUpSprite;
    public Sprite specialSkillPowerUpSprite;
    public Sprite collectEggSprite;
    public Sprite teamLevelUpSprite;

    public SpriteRenderer mySprite;
    public enum Type
    {
        SuperShotPowerUp,
        DoubleScorePowerUp,
        SpecialSkillPowerUp,
        CollectEgg,
        TeamLevelUp
    }
    /// <summary>
    /// Must run before the notification is shown, since it only swaps the sprite and starts nothing
    /// itself.
    /// </summary>
    public void Init(Type _type)
    {
        switch (_type)
        {
            case Type.TeamLevelUp:
                mySprite.sprite = teamLevelUpSprite;
                break;
            case Type.SuperShotPowerUp:
                mySprite.sprite = superShotPowerUpSprite;
                break;
            case Type.DoubleScorePowerUp:
                mySprite.sprite = doubleScorePowerUpSprite;
                break;
            case Type.SpecialSkillPowerUp:
                mySprite.sprite = specialSkillPowerUpSprite;
                break;
            case Type.CollectEgg:
                mySprite.sprite = collectEggSprite;
                break;
        }
    }
}
