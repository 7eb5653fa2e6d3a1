/*
 * Bundles optional callbacks that gameplay code can fill in for events such as missed shots, boss
 * fights, enemy hits and deaths, mount revival, bonuses and skills. Every delegate starts out
 * null, so anything invoking one must check it first.
 */
using UnityEngine;

[System.Serializable]
public class CallbackInGamePlay
{
	public System.Action<GameObject> callbackShotMiss;
    public System.Action callbackFightBoss;
    public System.Action callbackFinishBoss;
    public System.Action callbackEnemyDie;
    public System.Action<string, GameObject, IBulletInfo> callbackHitEnemy;
    public System.Action<string, GameObject> callbackDestroyEnemy;
    public System.Action callbackWhenMountRevives;
    public System.Action callbackBonusExpToPet;
    public System.Action callbackBonusScore;
    public System.Action callbackBonusGold;
    public System.Action callbackActiveSkillFinished;
    public System.Action callbackGetSpecialSkillItem;

    public CallbackInGamePlay()
    {
        callbackShotMiss = null;
        callbackFightBoss = null;
        callbackFinishBoss = null;
        callbackEnemyDie = null;
        callbackHitEnemy = null;
        callbackDestroyEnemy = null;
        callbackWhenMountRevives = null;
        callbackBonusExpToPet = null;
        callbackBonusScore = null;
        callbackBonusGold = null;
        callbackGetSpecialSkillItem = null;
    }
}
