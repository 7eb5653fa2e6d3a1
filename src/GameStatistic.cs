/*
 * Serializable holder for a single integer high score.
 */
using UnityEngine;

[System.Serializable]
public class GameStatistic
{
    public int highScore;
}
