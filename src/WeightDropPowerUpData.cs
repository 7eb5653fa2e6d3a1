/// <summary>
/// Relative drop weights for four power-up kinds, one float each.
/// </summary>
[System.Serializable]
public class WeightDropPowerUpData
{
	public float weightDropPowerUp_SpecialSkill;
	public float weightDropPowerUp_DoubleGun;
	public float weightDropPowerUp_DoubleScore;
	public float weightDropPowerUp_LevelUp;
}
