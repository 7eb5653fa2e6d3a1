/*
 * Serializable settings: endless mode generator numbers, a wave leader prefab with a
 * numWaveToFightBoss range, and a Weightable boss index.
 */
using System;
using UnityEngine;

[Serializable]
public class EndlessModeGenerator
{
    public float powerExponent = 0.22f;
    public float densityOffset = -3.5f;
    public float pointMultiplier = 1000f;
    public float divider = 1f;
}

[Serializable]
public class WaveInfo
{
    public GameObject waveLeaderPrefab;
    public RandomValue numWaveToFightBoss;
}

[Serializable]
public class WaveLeaderInfo
{
    public WaveInfo waveEndlessInfo;
}

[Serializable]
public class BossIndexEggAppearanceRate : Weightable
{
    public int bossIndex;
}
