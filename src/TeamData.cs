/*
 * Keeps the player's teams, each holding a mount and the pet ids in its left and right slots, plus
 * the current team id and the id counter. Init runs only while IsInitialized is false. The current
 * team object is not serialized and is looked up again by currentTeamId on first read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TeamData
{
    public List<TeamDetail> listTeamDetail;
    public int currentIdCreated;
    public int currentTeamId;
    public bool IsInitialized;
    [NonSerialized]
    private TeamDetail _currentTeamDetail;

    public TeamData()
    {

    }

    /// <summary>
    /// Resets the id counter and the list, calls AddNewTeam, then makes the first list entry the
    /// current team by id and by reference.
    /// </summary>
    public void Init()
    {
        if (!IsInitialized)
        {
            currentIdCreated = 0;
            listTeamDetail = new List<TeamDetail>();
            AddNewTeam();
            currentTeamId = listTeamDetail[0].id;
            _currentTeamDetail = listTeamDetail[0];
            IsInitialized = true;
        }
    }

    public void AddNewTeam()
    {
        /// Bỏ 2 team khác chỉ để 1 đội rồi do mất môi đội còn lại. 
    }

    /// <summary>
    /// Caches the team whose id matches currentTeamId; if none matches it returns null and searches
    /// again on the next read.
    /// </summary>
    public TeamDetail currentTeamDetail
    {
        get
        {
            if (_currentTeamDetail == null)
            {
                if (listTeamDetail == null)
                {
                    AddNewTeam();
                }
                for (int i = 0; i < listTeamDetail.Count; i++)
                {
                    if (listTeamDetail[i].id == currentTeamId)
                    {
                        _currentTeamDetail = listTeamDetail[i];
                        break;
                    }
                }
            }

            return _currentTeamDetail;
        }
        set
        {
            _currentTeamDetail = value;
        }
    }
}

[Serializable]
public class TeamDetail
{
    public int id
    {
        get;
        set;
    }
    public int mountId;
    public string petOnLeftId;
    public string petOnRightId;

    /// <summary>
    /// Stores the team id, the mount and both pet slot ids exactly as given.
    /// </summary>
    public TeamDetail(int _teamId, int _mountId, string _petOnLeftId, string _petOnRightId)
    {
        this.id = _teamId;
        this.mountId = _mountId;
        this.petOnLeftId = _petOnLeftId;
        this.petOnRightId = _petOnRightId;
    }
}
