/*
 * Data for one level: the experience needed to reach the next level and the rewards granted.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelInfo {
	public int expNeededToNextLevel;
	public List<MissionRewardInfo> rewards;
}
