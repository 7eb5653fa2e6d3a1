/*
 * Tracks the player's mission state: an ordered chain of main missions walked one at a time
 * through currentMission, and after that chain ends, a list of daily missions.
 * finishedMainMissionDate is the pivot. It stays DateTime.MinValue until the chain ends, and after
 * that the two date properties compare it with DataManager's last login date to pick which set of
 * missions is live. Game events feed progress through the Add/Set methods. The ordered variants
 * also queue MissionProgress entries for OrderedMissionProgressManager, and the GetRewards
 * overloads pay out a completed daily mission and drop it from the list. DialogueMission is a
 * small serializable record that names a dialogue and a tab and plays the dialogue as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using MonsterTrainer;
using System;
using UnityEngine.SceneManagement;
using I2.Loc;

[System.Serializable]
public class MissionData
{

    /// <summary>
    /// Holds only the day part when set by Init. DateTime.MinValue means the main chain is not
    /// finished, and both properties below then return false.
    /// </summary>
    public DateTime finishedMainMissionDate = DateTime.MinValue;

    /// <summary>
    /// True from the finishing day onward, because the last login date is not earlier than the
    /// finish date. Unlike dailyMissionIsOn, this is already true on the finishing day itself.
    /// </summary>
    public bool finishedMainMission
    {
        get
        {
            if (finishedMainMissionDate == DateTime.MinValue) return false;
            return !(DataManager.Instance.lastLogedInDate.CompareTo(finishedMainMissionDate) < 0);
        }
    }

    /// <summary>
    /// True only on days strictly after the finish date, so daily missions start on the login day
    /// after the chain ends, not on the day it ends.
    /// </summary>
    public bool dailyMissionIsOn
    {
        get
        {
            if (finishedMainMissionDate == DateTime.MinValue) return false;
            return (DataManager.Instance.lastLogedInDate.CompareTo(finishedMainMissionDate) > 0);
        }
    }

    [UnityEngine.HideInInspector]
    public WSOrderedMissionDetail currentMission;
    /// <summary>
    /// Parsed by Init into finishedMainMissionDate. An empty or null value leaves that field as it
    /// was.
    /// </summary>
    public string finishedMainMissionTime;
    
    /// <summary>
    /// Must run after DataManager has its login date and timezone offset, because both date
    /// properties read them. Steps run in order: rebuild the finish date, clear a stale current
    /// mission, reset dailies if they are not active yet, then drop rewarded dailies.
    /// </summary>
    public void Init()
    {
        if (DataManager.Instance.lastLogedInDate == DateTime.MinValue)
        {
            UnityEngine.Debug.LogError("May Need to check if DataManager.timezoneOffset is setted up");
        }

        if (!string.IsNullOrEmpty(finishedMainMissionTime))
        {
            DateTime _finishedMainMissionDateTime = DateTime.Parse(finishedMainMissionTime);
            // The stored time is shifted by the difference between DataManager's offset and the
            // device's own UTC offset. For example, device offset +7 and DataManager offset 0 move
            // 03:00 back 7 hours to 20:00 of the previous day, so the date drops by one.
            double _timeOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalHours;
            DateTime _timeSetValue = _finishedMainMissionDateTime.AddHours(DataManager.Instance.timezoneOffset - _timeOffset);
            finishedMainMissionDate = _timeSetValue.Date;
        }

        if (finishedMainMission)
        {
            currentMission = null;
        }
        if (!dailyMissionIsOn)
        {
            // Before daily missions are active, any saved daily list is discarded, so a list
            // cannot carry over from the day the chain ends.
            dailyMissions = new List<WSDailyMissionDetail>();
        }

        // Missions whose reward was already claimed are removed, so only unclaimed ones reach the
        // UI.
        dailyMissions.RemoveAll(x => x.isClaimedReward);
    }

    /// <summary>
    /// The getter below never returns null; it creates an empty list on first access.
    /// </summary>
    private List<WSDailyMissionDetail> _dailyMissions;
    public List<WSDailyMissionDetail> dailyMissions
    {
        get
        {
            if (_dailyMissions == null)
            {
                _dailyMissions = new List<WSDailyMissionDetail>();
            }
            return _dailyMissions;
        }
        set
        {
            _dailyMissions = value;
        }
    }

    /// <summary>
    /// Not serialized, so queued progress entries exist only for the current run.
    /// </summary>
    [System.NonSerialized]
    private List<MissionProgress> _missionProgresses;
    public List<MissionProgress> missionProgresses
    {
        get
        {
            if (_missionProgresses == null)
            {
                _missionProgresses = new List<MissionProgress>();
            }
            return _missionProgresses;
        }
        set
        {
            _missionProgresses = value;
        }
    }

    /// <summary>
    /// Get MissionInfomation From missionId, if Player finished Main Mission get from GameInformation.GetDailyMissionInfo, 
    /// if Player still doing main mission get from GameInformation.GetMissionInfo
    /// </summary>
    public MissionInfomation GetMissionInfo(int missionId)
    {
        // Picks the lookup table by phase, so the same id is looked up among daily infos after the
        // chain ends and among main infos before.
        if (finishedMainMission)
        {
            return GameInformation.instance.GetDailyMissionInfo(missionId);
        }
        else
        {
            return GameInformation.instance.GetMissionInfo(missionId);
        }
    }

    /// <summary>
    /// Function Call every time when app change day
    /// </summary>
    public void CheckForResetDailyMission()
    {
        // Does nothing until dailyMissionIsOn. Once it is on, it discards all current daily
        // progress and builds one fresh detail per entry in GameInformation.dailyMissionInfos.
        if (dailyMissionIsOn)
        {
            dailyMissions = new List<WSDailyMissionDetail>();
            GameInformation.instance.dailyMissionInfos.ForEach(x =>
            {
                WSDailyMissionDetail _dailyMission = new WSDailyMissionDetail(x.id);
                dailyMissions.Add(_dailyMission);
            });
        }
    }

    /// <summary>
    /// Add Value To Mission
    /// </summary>
    /// <param name="_typeMission"> type mission </param>
    /// <param name="_valueBonus"> value  need add to missonDetail.currentValue</param>
    public void AddValueToOrderedMission(MissionInfomation.MissionValueType _typeMission, int _valueBonus = 1)
    {
        // Before the chain ends, the target is currentMission. After it ends, the target is the
        // first daily mission whose info type matches.
        WSOrderedMissionDetail _mission = null;
        if (finishedMainMission)
        {
            _mission = dailyMissions.Find(x => x.GetMissionInfo().type == _typeMission);
        }
        else
        {
            _mission = currentMission;
        }

        if (_mission == null) return;
        if (_mission.IsCompleted()) return;
        if (_mission.GetMissionInfo() == null) return;
        
        // The value is kept from before the change so a progress entry can describe the step from
        // old to new value.
        float _currentValueBeforChange = _mission.currentValue;
        if (_mission.GetMissionInfo().type == _typeMission)
        {
            _mission.currentValue += _valueBonus;
            // Clamps to the target. For example, current 8, target 10 and bonus 5 give 13, which
            // becomes 10, and a progress entry (8, 10) is queued.
            if (_mission.currentValue > _mission.GetMissionInfo().valueTarget)
            {
                _mission.currentValue = _mission.GetMissionInfo().valueTarget;
            }
        }
        float _currentValue = _mission.currentValue;
        // A progress entry is queued only when the value actually rose. A non-matching type or a
        // zero or negative bonus queues nothing.
        if (_currentValue > _currentValueBeforChange)
        {
            MissionProgress _missionProgress = new MissionProgress(_mission.missionId, _currentValueBeforChange, _currentValue); 
            missionProgresses.Add(_missionProgress);
        }
        // The progress display is triggered only in the MainMenu scene. In other scenes entries
        // pile up in missionProgresses until a later call made there.
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            OrderedMissionProgressManager.Instance.CheckAndShow();
        }
    }

    /// <summary>
    /// Set Value To Mission
    /// </summary>
    /// <param name="_typeMission"> type mission </param>
    /// <param name="_valueBonus"> value to set to missonDetail.currentValue</param>
    public void SetValueToOrderedMission(MissionInfomation.MissionValueType _typeMission, int _valueBonus, bool forceUpdate = false)
    {
        WSOrderedMissionDetail _mission = null;
        if (finishedMainMission)
        {
            // Chooses its target the same way as AddValueToOrderedMission; only the value update
            // differs.
            _mission = dailyMissions.Find(x => x.GetMissionInfo().type == _typeMission);
        }
        else
        {
            _mission = currentMission;
        }

        if (_mission == null) return;
        if (_mission.IsCompleted()) return;
        float _currentValueBeforChange = _mission.currentValue;
        if (_mission.GetMissionInfo().type == _typeMission)
        {
            // Raises the value only, unless forceUpdate is set. For example, current 3 with value
            // 7 gives 7, while value 2 leaves 3. Forced to 2, the value drops, but no entry is
            // queued because the value did not rise.
            if (_mission.currentValue < _valueBonus || forceUpdate)
            {
                _mission.currentValue = _valueBonus;
            }
            if (_mission.currentValue > _mission.GetMissionInfo().valueTarget)
            {
                _mission.currentValue = _mission.GetMissionInfo().valueTarget;
            }
        }
        float _currentValue = _mission.currentValue;
        if (_currentValue > _currentValueBeforChange)
        {
            MissionProgress _missionProgress = new MissionProgress(_mission.missionId, _currentValueBeforChange, _currentValue);
            missionProgresses.Add(_missionProgress);
        }
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            OrderedMissionProgressManager.Instance.CheckAndShow();
        }
    }

    public void InitFirstMission()
    {
        // Always starts the chain at the first entry of missionInfos. An empty table leaves
        // currentMission null.
        int index = 0;
        currentMission = null;
        if (index < GameInformation.instance.missionInfos.Count)
        {
            currentMission = new WSOrderedMissionDetail(GameInformation.instance.missionInfos[index].id);
        }
    }

    public void GoToNextMission()
    {
        if (currentMission == null) return;
        // FindIndex returns -1 for an unknown id, so the +1 makes it 0 and the chain restarts at
        // the first mission.
        int index = GameInformation.instance.missionInfos.FindIndex((x) => x.id == currentMission.missionId) + 1;
        currentMission = null;
        if (index < GameInformation.instance.missionInfos.Count)
        {
            currentMission = new WSOrderedMissionDetail(GameInformation.instance.missionInfos[index].id);
        }
        else
        {
            // Passing the last mission ends the chain. finishedMainMission becomes true at once,
            // and dailyMissionIsOn becomes true from the next login day. Only this DateTime is
            // set; Init recomputes it from finishedMainMissionTime when that string is non-empty.
            finishedMainMissionDate = DataManager.Instance.lastLogedInDate;
        }
    }

    /// <summary>
    /// Add new Mission to list mission
    /// </summary>
    public void AddNewMission(WSDailyMissionDetail _missionDetail)
    {
        if (dailyMissions == null)
        {
            dailyMissions = new List<WSDailyMissionDetail>();
        }
        // A mission id that is already present is ignored, so the list holds at most one detail
        // per id.
        bool _isNeedToAdd = true;
        for (int i = 0; i < dailyMissions.Count; i++)
        {
            if (dailyMissions[i].missionId.Equals(_missionDetail.missionId))
            {
                _isNeedToAdd = false;
                break;
            }
        }
        if (_isNeedToAdd)
        {
            dailyMissions.Add(_missionDetail);
        }
    }

    /// <summary>
    /// Add Value To Mission
    /// </summary>
    /// <param name="_typeMission"> type mission </param>
    /// <param name="_valueBonus"> value  need add to missonDetail.currentValue</param>
    public void AddValueToMission(MissionInfomation.MissionValueType _typeMission, int _valueBonus)
    {
        // Unlike AddValueToOrderedMission, this updates every incomplete daily mission of the
        // type, applies no clamp to the target, and queues no progress entries.
        if (dailyMissions == null || dailyMissions.Count <= 0)
        {
            UnityEngine.Debug.LogError("listMissionDetail = null or listMissionDetail.Count <= 0");
            return;
        }
        List<WSDailyMissionDetail> _listMissionCompleted = new List<WSDailyMissionDetail>();
        for (int i = 0; i < dailyMissions.Count; i++)
        {
            if (!dailyMissions[i].IsCompleted() && dailyMissions[i].GetMissionInfo().type == _typeMission)
            {
                dailyMissions[i].currentValue += _valueBonus;
                if (dailyMissions[i].IsCompleted())
                {
                    UnityEngine.Debug.LogError("Mission Complete!");
                    _listMissionCompleted.Add(dailyMissions[i]);
                }
            }
        }
    }

    /// <summary>
    /// Set Value To Mission
    /// </summary>
    /// <param name="_typeMission"> type mission </param>
    /// <param name="_value"> value to set to missonDetail.currentValue</param>
    public void SetValueToMission(MissionInfomation.MissionValueType _typeMission, int _value, bool _forceToAddValue = false)
    {
        if (dailyMissions == null || dailyMissions.Count <= 0)
        {
            return;
        }
        List<WSDailyMissionDetail> _listMissionCompleted = new List<WSDailyMissionDetail>();
        for (int i = 0; i < dailyMissions.Count; i++)
        {
            if (!dailyMissions[i].IsCompleted() && dailyMissions[i].GetMissionInfo().type == _typeMission)
            {
                // Forced calls overwrite the value even when it is lower. Otherwise the value only
                // rises, as in SetValueToOrderedMission.
                if (_forceToAddValue)
                {
                    dailyMissions[i].currentValue = _value;
                }
                else if (_value > dailyMissions[i].currentValue)
                {
                    dailyMissions[i].currentValue = _value;
                }
                if (dailyMissions[i].IsCompleted())
                {
                    UnityEngine.Debug.LogError("Mission Complete!");
                    _listMissionCompleted.Add(dailyMissions[i]);
                }
            }
        }
    }

    /// <summary>
    /// Get RewardsWhenMissionComplete
    /// </summary> 
    /// <param name="_missionId">MissionId you want to Get Reward </param>
    /// <param name="_callbackGetRewards">Callback When Get Reward Successed</param>
    public void GetRewardsWhenMissionComplete(string _missionId, System.Action<List<MissionRewardInfo>> _callbackGetRewards = null)
    {
        if (dailyMissions == null || dailyMissions.Count <= 0)
        {
            return;
        }
        WSDailyMissionDetail _missionDetail = null;
        for (int i = 0; i < dailyMissions.Count; i++)
        {
            if (dailyMissions[i].missionId.Equals(_missionId))
            {
                _missionDetail = dailyMissions[i];
                break;
            }
        }
        if (_missionDetail == null)
        {
            return;
        }
        if (!_missionDetail.IsCompleted())
        {
            return;
        }
        // Each non-null reward with an item is added to the inventory. The callback receives the
        // whole rewards list and is called only when that list is non-empty.
        if (_missionDetail.GetMissionInfo().rewards != null && _missionDetail.GetMissionInfo().rewards.Count > 0)
        {
            for (int i = 0; i < _missionDetail.GetMissionInfo().rewards.Count; i++)
            {
                if (_missionDetail.GetMissionInfo().rewards[i] != null && _missionDetail.GetMissionInfo().rewards[i].rewardItem != null)
                {
                    StackableItemData _item = new StackableItemData();
                    _item.infoId = _missionDetail.GetMissionInfo().rewards[i].rewardItem.id;
                    _item.quantity = _missionDetail.GetMissionInfo().rewards[i].numberOfRewardItem;
                    DataManager.Instance.inventoryData.AddStackableItem(_item.infoId, _item.quantity);
                }
            }

            if (_callbackGetRewards != null)
                _callbackGetRewards(_missionDetail.GetMissionInfo().rewards);
        }
        
        // The mission is removed once it is complete, even when it had no rewards, so each
        // completed mission pays out once.
        dailyMissions.Remove(_missionDetail);
    }

    /// <summary>
    /// Get RewardsWhenMissionComplete
    /// </summary> 
    /// <param name="_indexMission"> Index of MissionDetail need to get Rewards in listMissions</param>
    /// <param name="_callbackGetRewards">Callback When Get Reward Successed</param>
    public void GetRewardsWhenMissionComplete(int _indexMission, System.Action<List<MissionRewardInfo>> _callbackGetRewards = null)
    {
        if (dailyMissions == null || dailyMissions.Count <= 0)
        {
            return;
        }

        // An index outside 0 to Count-1 does nothing. Otherwise this behaves like the id overload.
        if (_indexMission < 0 || _indexMission >= dailyMissions.Count)
        {
            return;
        }
        
        WSDailyMissionDetail _missionDetail = dailyMissions[_indexMission];

        if (_missionDetail == null)
        {
            return;
        }
        if (!_missionDetail.IsCompleted())
        {
            return;
        }
        if (_missionDetail.GetMissionInfo().rewards != null && _missionDetail.GetMissionInfo().rewards.Count > 0)
        {
            for (int i = 0; i < _missionDetail.GetMissionInfo().rewards.Count; i++)
            {
                if (_missionDetail.GetMissionInfo().rewards[i] != null && _missionDetail.GetMissionInfo().rewards[i].rewardItem != null)
                {
                    StackableItemData _item = new StackableItemData();
                    _item.infoId = _missionDetail.GetMissionInfo().rewards[i].rewardItem.id;
                    _item.quantity = _missionDetail.GetMissionInfo().rewards[i].numberOfRewardItem;
                    DataManager.Instance.inventoryData.AddStackableItem(_item.infoId, _item.quantity);
                }
            }
            if (_callbackGetRewards != null)
                _callbackGetRewards(_missionDetail.GetMissionInfo().rewards);
        }
        dailyMissions.Remove(_missionDetail);
    }

    /// <summary>
    /// Get RewardsWhenMissionComplete
    /// </summary> 
    /// <param name="_missionDetail"> Mission Detail need to get Rewards in listMissions</param>
    /// <param name="_callbackGetRewards">Callback When Get Reward Successed</param>
    public void GetRewardsWhenMissionComplete(WSDailyMissionDetail _missionDetail, System.Action<List<MissionRewardInfo>> _callbackGetRewards = null)
    {
        if (_missionDetail == null)
        {
            return;
        }
        if (!_missionDetail.IsCompleted())
        {
            return;
        }
        if (dailyMissions == null || dailyMissions.Count <= 0)
        {
            return;
        }
        // The detail must already be in dailyMissions. A detail from elsewhere is not paid out
        // even if it is complete.
        if (!dailyMissions.Contains(_missionDetail))
        {
            return;
        }
        if (_missionDetail.GetMissionInfo().rewards != null && _missionDetail.GetMissionInfo().rewards.Count > 0)
        {
            for (int i = 0; i < _missionDetail.GetMissionInfo().rewards.Count; i++)
            {
                if (_missionDetail.GetMissionInfo().rewards[i] != null && _missionDetail.GetMissionInfo().rewards[i].rewardItem != null)
                {
                    StackableItemData _item = new StackableItemData();
                    _item.infoId = _missionDetail.GetMissionInfo().rewards[i].rewardItem.id;
                    _item.quantity = _missionDetail.GetMissionInfo().rewards[i].numberOfRewardItem;
                    DataManager.Instance.inventoryData.AddStackableItem(_item.infoId, _item.quantity);
                }
            }
            if (_callbackGetRewards != null)
                _callbackGetRewards(_missionDetail.GetMissionInfo().rewards);
        }
        dailyMissions.Remove(_missionDetail);
    }

    public void AddNewDialogueMission(DialogueMission _dialogueMission)
    {
        // Only logs an error and ignores its argument.
        UnityEngine.Debug.LogError("This function is Disabled");
    }
}

[System.Serializable]
public class DialogueMission
{
    public enum TabName
    {
        home, worldMap
    }

    public TabName tabName;
    public string dialogueId;
    /// <summary>
    /// Not serialized, so after loading only tabName and dialogueId remain set.
    /// </summary>
    [System.NonSerialized]
    private DataDialogueList dialogue;

    public DialogueMission(TabName _tabName, string _dialogueId)
    {
        tabName = _tabName;
        dialogueId = _dialogueId;
    }

    public DataDialogueList GetDialogue()
    {
        return dialogue;
    }

    /// <summary>
    /// A coroutine. When GetDialogue returns a list, it waits for DialogueManager to play it, then
    /// yields one more frame. With no list it only yields that frame.
    /// </summary>
    public IEnumerator Show()
    {
        DataDialogueList _tmpDialogue = GetDialogue();
        if (_tmpDialogue != null)
        {
            yield return DialogueManager.ShowDialogueList(_tmpDialogue);
        }
        yield return null;
    }
}
