/*
 * Holds a mission id with a start and end value, set either through the three-argument constructor
 * or by assigning the fields directly.
 */
using UnityEngine;
using ArabicSupport;

using MonsterTrainer;
using DG.Tweening;

public class MissionProgress
{
    public int missionId;
    public float startValue;
    public float endValue;

    public MissionProgress()
    {

    }

    public MissionProgress(int missionId,float start,float end)
    {
        this.missionId = missionId;
        this.startValue = start;
        this.endValue = end;
    }
}
