/*
 * Serializable holder for one enemy state duration value, timeShotSlowly.
 */
using System;

[Serializable]
public class TimeDurationOfEnemyState {
    public float timeShotSlowly;
}
