/*
 * Saved treasure hunt state: a counter for land ids, the refresh price and time, and the list of
 * lands. Settings are read through GameInformation.instance, which must exist before GenerateLand,
 * myInfo or isFeatureUnlocked run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using System.Linq;


[System.Serializable]
public class TreasureHuntData
{
    /// <summary>
    /// Fixed past time used as the default refresh time.
    /// </summary>
    private static DateTime zeroTime = new DateTime(1980, 1, 1);
 

    public int idCount = 0;
    public PriceInfo refreshPrice;
    public DateTime refreshTime = zeroTime;

    public float refreshTimeLeft
    {
        set
        {
            // Write-only: stores an absolute time equal to now plus the given seconds.
            refreshTime = DateTime.Now.AddSeconds(value);
        }
    }
 

    public List<TreasureLandData> treasureLandDatas = new List<TreasureLandData>();
    public TreasureHuntInfo myInfo
    {
        get
        {
            return GameInformation.instance.treasureHuntInfo;
        }
    }

    public void RefreshTreasureLand(bool forceRefresh = false)
    {
        for (int i = 0; i < treasureLandDatas.Count; i++)
        {
            var land = treasureLandDatas[i];
            // CompareTo is below 1 when endTime is at or before now, so expired Hunting lands
            // become FinishHunting; other statuses are left as they are.
            if (land.status == TreasureLandData.Status.Hunting && land.endTime.CompareTo(DateTime.Now) < 1)
            {
                land.status = TreasureLandData.Status.FinishHunting;
            }
        }
     
    }

    public TreasureLandData GenerateLand()
    {
        var land = new TreasureLandData();
        // Picks a land type uniformly from the configured list, which needs at least one entry.
        TreasureLandType type = myInfo.treasureLands[UnityEngine.Random.Range(0, myInfo.treasureLands.Count)].type;
        // Pre-increment makes the first id 1. The new land is returned without being added to
        // treasureLandDatas.
        land.InitData((++idCount).ToString(), type);
        return land;
    }

    
    public bool isQuadeviaHunting(IMountInfo.MountType mountType)
    {
        for (int i = 0; i < treasureLandDatas.Count; i++)
        {
            // A mount counts as busy while hunting and also after its hunt has finished.
            if (treasureLandDatas[i].status == TreasureLandData.Status.Hunting ||
            treasureLandDatas[i].status == TreasureLandData.Status.FinishHunting)
            {
                if (treasureLandDatas[i].mountType == mountType)
                {
                    return true;
                }
            }
        }
       
        return false;
      
    }

    public bool isFeatureUnlocked()
    {
        return DataManager.Instance.playerData.level >= GameInformation.instance.treasureHuntInfo.unlockLevel;
    }

}
