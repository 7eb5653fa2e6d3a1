/*
 * Holds the player's profile, currencies and account level, and keeps a local stamina estimate
 * between server updates. Server stamina info goes in through staminaInfo, whose setter turns the
 * seconds until the next point into an absolute timeToRegainStamina. reCaculateStamina then adds
 * the points that have come due, and ConsumeStamina starts the timer when stamina is spent;
 * zeroTime marks that no regeneration is pending.
 */
using I2.Loc;
using MonsterTrainer;
using System;
using UnityEngine;

[Serializable]
public class PlayerData
{
    public string userId;
    public string fbId;
    public int gold;
    public int diamond;
    public int socialPoint;
    public string name;
    public string avatarUrl;
    public int level;
    public int staminaPackCount;
    private int _exp;

    public bool isGuest
    {
        get
        { 
            return string.IsNullOrEmpty(fbId);
        }
    }

    public bool hasCreatedAccount
    {
        get
        {
            return !string.IsNullOrEmpty(name);
        }
    }

    public int exp
    {
        get
        { 
            return _exp;
        }
        set
        {
            _exp = value;
        }
    }

    /// <summary>
    /// Stamina nằm trên server
    /// Cách tính:
    /// Khi vào game thì user sẽ request lên server để lấy thông tin Stamina
    /// 
    /// Player có:
    /// num: Số stamina hiện tại
    /// time to recover: Thời gian nạp được stamina tiếp theo (nếu stamina < max stamina)
    /// time to recover 1 stamina: Thời gian để nạp 1 stamina 
    /// </summary>
    [SerializeField]
    private WSStaminaInfo _staminaInfo;
    /// <summary>
    /// Null is replaced with an empty info. A positive seconds-to-next value becomes an absolute
    /// time, and a positive per-point interval overwrites the static timeFor1Stamina, which all
    /// instances share.
    /// </summary>
    public WSStaminaInfo staminaInfo
    {
        get
        {
            if (_staminaInfo == null)
            {
                _staminaInfo = new WSStaminaInfo();
            }
            return _staminaInfo;
        }
        set
        {
            if (value == null)
            {
                _staminaInfo = new WSStaminaInfo();
            }
            else
            {
                _staminaInfo = value;
            }
            
            if (staminaInfo.timeForNextStamina > 0)
            {
                timeToRegainStamina = DateTime.Now.AddSeconds(staminaInfo.timeForNextStamina);
            }
            if (staminaInfo.timeForOneStamina > 0)
            {
                timeFor1Stamina = staminaInfo.timeForOneStamina;
            }
        }
    }

    public static DateTime zeroTime = new DateTime(1970, 1, 1);
    public static int timeFor1Stamina = 300;

    public int usedFreeReviveCount;

    public DateTime timeToRegainStamina;
    public VipData vipData = new VipData();

    /// <function>
    /// Call when user login first time
    /// </function>
    public void LoadDefaultFromGameInfomation()
    {
        level = 1;

        _exp = 0;
        _staminaInfo = new WSStaminaInfo();

        reCaculateStamina();
    }

    /// <summary>
    /// Adds the exp, then spends it on as many levels as it covers; at max level exp is set to 0.
    /// Example: 90 exp plus 30, with 100 needed for the level, gives the next level with 20 exp.
    /// </summary>
    public void AddExp(int exp)
    {
        this.exp += exp;

        while (true)
        {
            if (GameInformation.instance.isLevelMaxed(level))
            {
                this.exp = 0;
                break;
            }

            if (this.exp >= GameInformation.instance.GetExpForLevel(level))
            {
                this.exp -= GameInformation.instance.GetExpForLevel(level);
                level++;
            }
            else break;
        }
    }

    /// <summary>
    /// Base maximum from GameInformation plus the staminaLimitBonus of the current VIP level.
    /// </summary>
    public int maxStamina
    {
        get
        {
            return GameInformation.instance.levelUpInfos.maxStamina + vipData.GetCurrentLevelInfo().staminaLimitBonus;
        }
    }

    /// <summary>
    /// Calls itself once per elapsed interval, adding a point and moving the deadline forward by
    /// timeFor1Stamina. It stops when stamina is full, which clears the timer, or when the deadline
    /// lies ahead. With a deadline 7 minutes past and 300 seconds per point, it adds two points and
    /// the next is due in 3 minutes.
    /// </summary>
    public void reCaculateStamina()
    {
        if (staminaInfo.stamina >= maxStamina)
        {
            timeToRegainStamina = zeroTime;
        }
        else if (timeToRegainStamina.Equals(zeroTime))
        {
            timeToRegainStamina = DateTime.Now.AddSeconds(timeFor1Stamina);
        }
        else if (DateTime.Now > timeToRegainStamina)
        {
            _staminaInfo.stamina++;
            timeToRegainStamina = timeToRegainStamina.AddSeconds(timeFor1Stamina);
            reCaculateStamina();
        }
    }

    public void ConsumeStamina(int quantity)
    {
        _staminaInfo.stamina -= quantity;

        if (timeToRegainStamina.Equals(zeroTime))
        {
            timeToRegainStamina = DateTime.Now.AddSeconds(timeFor1Stamina);
        }
    }

    /// <summary>
    /// Fills stamina to the current maximum and clears the regeneration timer.
    /// </summary>
    public void ResetStaminaInfo()
    {
        timeToRegainStamina = zeroTime;
        staminaInfo.stamina = maxStamina;
    }
}
