/*
 * An explosion that can travel and hits enemies through 2D triggers. SetUpMove tweens it to a
 * target at a given speed. Hits from enter and stay callbacks share one timestamp, so at most one
 * enemy is hit every 0.1 s.
 */
using UnityEngine;

public class ExplosionType02Controller : ExplosionController
{
    public Collider2D myCollider;

    private float _tmpTime;

    protected LTDescr moveTween;

    public override void ResetData()
    {
        base.ResetData();

        // Resets the hit cooldown timestamp to the current time.
        _tmpTime = UnityEngine.Time.time;
        moveTween = null;
    }

    public override void SetUpMove(Vector3 _destination, float _speed)
    {
        // Uses only x and y, so a difference in depth does not change the travel time. For
        // example, 6 units at speed 3 take 2 s.
        float _tmpDis = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), _destination);
        float _tmpTimeToMove = _tmpDis / _speed;

        if(moveTween != null)
        {
            // Cancels any earlier move, so a new SetUpMove call replaces it.
            LeanTween.cancel(gameObject, moveTween.uniqueId);
        }

        moveTween = null;

        moveTween = LeanTween.move(gameObject, _destination, _tmpTimeToMove).setOnComplete(() =>
        {
            moveTween = null;

            // A timeToSelfDestruction of -1 means the explosion is removed when the move ends.
            // Other values leave removal to the base auto-destroy timer.
            if (timeToSelfDestruction == -1f)
            {
                SelfDestruction();
            }
        });
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (Time.time - _tmpTime < 0.1f)
        {
            return;
        }

        if (!other.CompareTag("Enemy"))
        {
            return;
        }

        // The enemy's controller is expected on the parent of the collider tagged Enemy.
        IEnemyController _enemy = other.transform.parent.GetComponent<IEnemyController>();

        if (_enemy != null)
        {
            _enemy.SetUpHit(myCollider);
        }

        // One shared timestamp for every collider, so each hit starts a 0.1 s cooldown for all
        // enemies.
        _tmpTime = Time.time;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (Time.time - _tmpTime < 0.1f)
        {
            return;
        }

        if (!other.CompareTag("Enemy"))
        {
            return;
        }

        IEnemyController _enemy = other.transform.parent.GetComponent<IEnemyController>();

        if (_enemy != null)
        {
            _enemy.SetUpHit(myCollider);
        }

        _tmpTime = Time.time;
    }
}
