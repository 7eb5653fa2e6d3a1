/*
 * Serializable stage data: area, stamina cost, rating thresholds and daily play limit. Rewards
 * each carry a drop rate and a min–max amount. It also holds the intro dialogue, the in-game story
 * controller and the background sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StageInfo : DataObject<StageInfo>
{
	public AreaInfo areaInfo;
	public int id;
    public string name;
    public string description;
    public int staminaCost;
    
    public List<Sprite> monsters;
    public float[] ratingConditions;
    public int dailyLimitPlayTime;
    public List<StageRewardInfo> rewards;

    public DataDialogueList introductionDialog;

    [Header ("In Game")]
	public StoryModeController story;

    public Sprite background;
}

[Serializable]
public class StageRewardInfo
{
    public float dropRate;
    public ItemInfo itemId;
    public int minValue;
    public int maxValue;
}
