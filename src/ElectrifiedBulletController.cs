/*
 * A bullet that sets its info style to electrified on Awake and keeps its own state next to the
 * base one. That state turns to Damege when the base SetUpMove leaves the bullet moving, and
 * ResetData sets it back to None.
 */
using System;
using UnityEngine;

public class ElectrifiedBulletController : BulletController
{
    /// <summary>
    /// Hides the base State enum, so the base one must be written BulletController.State.
    /// </summary>
    public new enum State
    {
        None,
        Damege
    }

    [NonSerialized] public State myState;

    void Awake()
    {
        base.Awake();
        if (info != null)
        {
            info.style = BulletInfo.BulletStyle.electrified;
        }
    }

    public override void ResetData()
    {
        base.ResetData();
        myState = State.None;
    }

    public override void SetUpMove(LeanTweenType _leanTweenType = LeanTweenType.notUsed)
    {
        base.SetUpMove(_leanTweenType);
        if (state == BulletController.State.move)
        {
            myState = State.Damege;
        }
    }
}
