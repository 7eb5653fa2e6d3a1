/*
 * Holds the outcome of summoning a mount: a status, and an error that Init leaves null unless one
 * is passed.
 */
using UnityEngine;

public class SummonMountResult {
    public enum Status {
        Unknown,

        Successfull,
        ErrorFromServer,
        NotEnoughSoulStone,
        NotEnoughGold,
        HasSummoned
    }

    public Status status;
    public WSError error;

    public SummonMountResult(){

    }

    public void Init ( Status _status,  WSError _error = null ) {
        status = _status;
        error = _error;
    }
}
