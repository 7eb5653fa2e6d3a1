/*
 * Holds the outcome of refreshing a mount's feed state: a status, the level and experience
 * reported, and an error that Init leaves null unless one is given.
 */
using UnityEngine;

public class RefreshFeedMountResult {
    public enum Status {
        Unknown,

        Successful,

        ErrorFromServer
    }

    public Status status;
    public int newLevel;
    public int newExp;

    public WSError error;

    public RefreshFeedMountResult(){

    }

    public void Init ( Status _status, int _newLevel, int _newExp, WSError _error = null ) {
        status = _status;
        newLevel = _newLevel;
        newExp = _newExp;
        error = _error;
    }
}
