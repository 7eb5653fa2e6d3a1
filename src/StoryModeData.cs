/*
 * Tracks story progress: per-stage stars, dialog and effect flags, and daily play and refresh
 * counts, plus the last cleared stage and the last unlocked area. Each daily count is stored with
 * the date it belongs to and resets lazily: logging on a new day starts at 1, and reading on
 * another day returns 0.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StageData
{
    public int stageId;
    public int starAchieved;
    [SerializeField]
    private int playedTimeToday;
    [SerializeField]
    private int refreshedTimeToday;
    /// <summary>
    /// An old default date makes the first log of a stage count as a new day.
    /// </summary>
    [SerializeField]
    private DateTime lastPlayedDate = new DateTime(1980, 1, 1);
    [SerializeField]
    private DateTime lastRefreshedDate = new DateTime(1980, 1, 1);
    public bool didShowIntroductionDialog;
    public bool didShowUnlockedEffect;

    public void LogPlayedTime()
    {
        if (lastPlayedDate.Equals(DateTime.Today))
        {
            playedTimeToday++;
        }
        else
        {
            playedTimeToday = 1;
            lastPlayedDate = DateTime.Today;
        }
    }

    public int GetPlayedTimeToday()
    {
        if (lastPlayedDate.Equals(DateTime.Today))
        {
            return playedTimeToday;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Sets today's play count to 0 without waiting for the date to change.
    /// </summary>
    public void RefreshDailyLimitPlayTime()
    {
        playedTimeToday = 0;
        lastPlayedDate = DateTime.Today;
    }

    public void LogRefreshedTime()
    {
        if (lastRefreshedDate.Equals(DateTime.Today))
        {
            refreshedTimeToday++;
        }
        else
        {
            refreshedTimeToday = 1;
            lastRefreshedDate = DateTime.Today;
        }
    }

    public int GetRefreshedTimeToday()
    {
        if (lastRefreshedDate.Equals(DateTime.Today))
        {
            return refreshedTimeToday;
        }
        else
        {
            return 0;
        }
    }
}

[Serializable]
public class StoryModeData
{
    [SerializeField]
    private List<StageData> stageDatas;
    public int lastClearedStageId = 0;
    public AreaInfo.AreaId lastUnlockedAreaId;    

    public StoryModeData()
    {
        stageDatas = new List<StageData>();
    }

    /// <summary>
    /// Never returns null: an unknown id gets a new entry that is stored in the list, so later
    /// calls return the same object.
    /// </summary>
    public StageData GetStageDataWithId(int stateId)
    {
        StageData _stage = stageDatas.Find(x => x.stageId == stateId);
        if (_stage == null)
        {
            _stage = new StageData();
            _stage.stageId = stateId;
            stageDatas.Add(_stage);
        }
        return _stage;
    }

    /// <summary>
    /// Compares ids only: with lastClearedStageId 5, stage 3 counts as completed and stage 6 does
    /// not.
    /// </summary>
    public bool IsStageCompleted(int _stageId)
    {
        return lastClearedStageId >= _stageId;
    }
}
