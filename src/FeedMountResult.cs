/*
 * Holds the outcome of feeding a mount: a status, the resulting level and experience, and an error
 * that Init leaves null unless one is given.
 */
using UnityEngine;

public class FeedMountResult {
    public enum Status {
        Unknown,

        NotEnoughSoulStone,
        NotEnoughGold,
        NotBeSummonedYet,
        MaxLevel,
        Successful,

        ErrorFromServer
    }

    public Status status;
    public int newLevel;
    public int newExp;

    public WSError error;

    public FeedMountResult(){

    }

    public void Init ( Status _status, int _newLevel, int _newExp, WSError _error = null ) {
        status = _status;
        newLevel = _newLevel;
        newExp = _newExp;
        error = _error;
    }
}
