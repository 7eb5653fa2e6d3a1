/*
 * Serializable pair of hit and death effect prefabs assigned in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class EffectOfPcPlayer
{
    public GameObject effHitPrefab;
    public GameObject effDiePrefab;
}
