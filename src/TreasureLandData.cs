/*
 * Saved state of one treasure land. InitData sets its id and type and rolls one reward per default
 * reward group in the matching settings. StartHunting moves the land from New to Hunting and
 * records the mount, power and end time; TreasureHuntData later marks it FinishHunting once
 * endTime has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

[System.Serializable]
public class TreasureLandData
{
    public enum Status
    {
        New,
        Hunting,
        FinishHunting,
        ClaimedReward
    }
    public string id;

    public bool isUnlocked = true;
    public Status status = Status.New;

    public TreasureLandType type;

    public List<ItemInfo.ItemID> rewards;

    public int miningPower;

    public DateTime endTime;

    public float timeLeft
    {
        set
        {
            // Write-only: turns a remaining duration in seconds into an absolute end time.
            endTime = System.DateTime.Now.AddSeconds(value);
        }
    }

    public IMountInfo.MountType mountType;

    public ICharacterController.Element element
    {
        get
        {
            // ice maps to the water element; any type outside the three cases falls back to fire.
            switch (type)
            {
                case TreasureLandType.fire:
                    return ICharacterController.Element.fire;
                case TreasureLandType.ice:
                    return ICharacterController.Element.water;
                case TreasureLandType.wood:
                    return ICharacterController.Element.wood;
            }

            return ICharacterController.Element.fire;
        }
    }

    public TreasureLandInfo myInfo
    {
        get
        {

            // Returns the first settings entry with the same type, or null; it is looked up again
            // on each access.
            return GameInformation.instance.treasureHuntInfo.treasureLands.Find(x => x.type == type);
        }
    }




    public void InitData(string id, TreasureLandType type)
    {
        this.id = id;
        this.type = type;


        this.rewards = new List<ItemInfo.ItemID>();

        var info = myInfo;

        // rewards ends up with one id per defaultReward entry, each chosen by Weightable.Randomize
        // from that entry's weighted list.
        for (int i = 0; i < info.defaultReward.Count; i++)
        {
            var rewardInfo = info.defaultReward[i];
            var reward = Weightable.Randomize<ItemInfoWithWeight>(rewardInfo.reward).reward;
            this.rewards.Add(reward.id);

        }
    }

    public void StartHunting(IMountInfo.MountType mount, int miningPower, int timeMining)
    {
        // Only a New land can start; any other status logs an error and leaves the land unchanged.
        if (status != Status.New)
        {
            Debug.LogError("Status must be New before Start Treasure Land");
            return;
        }

        var info = myInfo;
        status = Status.Hunting;
        this.miningPower = miningPower;
        this.endTime = System.DateTime.Now.AddSeconds(timeMining);
        this.mountType = mount;




    }
}
