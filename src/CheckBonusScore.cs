/*
 * Returns a score bonus level for an enemy. It is 0 without a mount and 1 for flying enemies or
 * bosses; otherwise it is 4, 3, 2 or 1 as the distance from the mount passes 1.25, 2.5 and 5
 * units.
 */
using UnityEngine;

public class CheckBonusScore
{
    public int CheckDistanceToMount(bool _isBoss, IEnemyController.TypeEnemy _typeEnemy, Vector3 _posEnemy)
    {
        if (GamePlayManager.instance.playerManager.GetMount() == null)
            return 0;

        if (_typeEnemy == IEnemyController.TypeEnemy.flying || _isBoss)
            return 1;
        else
        {
            // Vector2.Distance ignores z. Example: an enemy 2 units away falls in the 2.5 band and
            // gets 3.
            float distance = Vector2.Distance(GamePlayManager.instance.playerManager.GetMount().transform.position, _posEnemy);
            if (distance <= 1.25f)
                return 4;
            else if (distance <= 2.5f)
                return 3;
            else if (distance <= 5f)
                return 2;
            else
                return 1;
        }
    }
}
