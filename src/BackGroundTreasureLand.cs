/*
 * Serializable pair linking a treasure land type to its background sprite.
 */
using I2.Loc;
using UnityEngine;

[System.Serializable]
public class BackGroundTreasureLand {

	public TreasureLandType type;
	public Sprite background;

}
