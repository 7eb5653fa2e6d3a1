/*
 * Runs one laser attack from warning to despawn. A warning line fades in along the aim, then a
 * beam grows from the start point to a fixed length and retracts toward its tip, with an optional
 * sweep toward the player in between. The beam's endpoints live on the view object, which this
 * class updates each frame and which copies them to the line renderer and the edge collider. After
 * the shot the laser destroys itself, and a skill hit stops the shoot phase through the stored
 * coroutine controller.
 */
using System.Collections;
using UnityEngine;

public class Boss07LaserController : IBossUnderlingController
{
    [Header("[Setup]")]
    public Boss07LaserObject viewObject;

    /// <summary>
    /// Holds the running shoot phase so SetUpHit can stop it. It is set each time a shoot phase
    /// starts.
    /// </summary>
    [Header("[Debug]")]
    public CoroutineController behaviorShootLaser;

    [Space]
    public float startDuration = 0.4f;

    public float endDuration = 0.4f;

    public float sweepDuration = 0.8f;

    public float delay = 1f;

    public float delayAfterWarn = 0.2f;
    
    /// <summary>
    /// Degrees the follow-player sweep turns, in whichever direction the player lies.
    /// </summary>
    public float maxAngle = 15f;

    /// <summary>
    /// The target point only sets the direction; every beam has this length.
    /// </summary>
    public float laserLength = 12f;

    [Space]
    public float maxAlpha = 0.5f;

    public float maxSize = 1f;

    public float warningDuration = 0.4f;

    public override void Install(int level, int index)
    {
        base.Install(level, index);
        viewObject.StartClearLaser();
    }

    public override void SetUpHit(Collider2D _bodyOfBullet)
    {
        // A skill hit stops the beam and skips the base hit handling.
        if (_bodyOfBullet.CompareTag("Skill"))
        {
            if (behaviorShootLaser != null)
            {
                behaviorShootLaser.Stop();
            }
            return;
        }
        base.SetUpHit(_bodyOfBullet);
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        OnEventTriggerEnter2D(other);
    }


    public Coroutine StartWarnAndShootLaser(Vector3 fromPosition, Vector3 toPosition, System.Action newCallbackOnShootLaser)
    {
        return StartCoroutine(new CoroutineController(WarningAndShoot(fromPosition, toPosition, newCallbackOnShootLaser)));
    }

    public IEnumerator WarningAndShoot(Vector3 fromPosition, Vector3 toPosition, System.Action newCallbackOnShootLaser)
    {
        yield return StartWarn(fromPosition, toPosition);
        yield return StartWaitForSeconds(delayAfterWarn);
        // The callback fires between warning and beam so the boss plays its cast animation as the
        // shot starts.
        newCallbackOnShootLaser();
        yield return StartShootLaser(fromPosition, toPosition);
        // The laser despawns itself when the shot ends.
        DestroyEnemy();
    }

    public Coroutine StartWarnAndShootLaserFollowPlayer(Vector3 fromPosition, Vector3 toPosition, System.Action newCallbackOnShootLaser)
    {
        return StartCoroutine(new CoroutineController(WarnAndShootLaserFollowPlayer(fromPosition, toPosition, newCallbackOnShootLaser)));
    }

    public IEnumerator WarnAndShootLaserFollowPlayer(Vector3 fromPosition, Vector3 toPosition, System.Action newCallbackOnShootLaser)
    {
        yield return StartWarn(fromPosition, toPosition);
        yield return StartWaitForSeconds(delayAfterWarn);
        newCallbackOnShootLaser();
        yield return StartShootLaserFollowPlayer(fromPosition, toPosition);
        DestroyEnemy();
    }

    public Coroutine StartWarn(Vector3 fromPosition, Vector3 toPosition)
    {
        return StartCoroutine(Warn(fromPosition, toPosition));
    }

    public IEnumerator Warn(Vector3 fromPosition, Vector3 toPosition)
    {
        fromPosition.z = 0f;
        toPosition.z = 0f;
        var direction = (toPosition - fromPosition).normalized;
        // From (0, 2) toward (3, -2) the direction is (0.6, -0.8), so with a length of 12 the end
        // is (7.2, -7.6).
        toPosition = fromPosition + direction * laserLength;
        viewObject.lineRenderer.SetPositions(new Vector3[2] { fromPosition, toPosition });
        var value = 0f;
        while (value < 1f)
        {
            // Over warningDuration the line fades in to maxAlpha at the end and to 30 percent of
            // that at the start, while its width shrinks from maxSize to 0.
            value = Mathf.Clamp01(value + deltaTime / warningDuration);
            viewObject.lineRenderer.SetColors(new Color(1f, 0f, 0f, value * maxAlpha * 0.3f), new Color(1f, 0f, 0f, value * maxAlpha));
            viewObject.lineRenderer.SetWidth((1 - value) * maxSize, (1 - value) * maxSize);
            yield return null;
        }
        yield return null;
    }

    public Coroutine StartShootLaser(Vector3 fromPosition, Vector3 toPosition)
    {
        return StartCoroutine(behaviorShootLaser = new CoroutineController(ShootLaser(fromPosition, toPosition)));
    }

    public IEnumerator ShootLaser(Vector3 fromPosition, Vector3 toPosition)
    {
        fromPosition.z = 0f;
        toPosition.z = 0f;
        var direction = (toPosition - fromPosition).normalized;
        toPosition = fromPosition + direction * laserLength;
        viewObject.fromPosition = fromPosition;
        // Starts as a zero-length beam at the start point so the tip can grow outward.
        viewObject.toPosition = fromPosition;
        viewObject.StartRefreshLaser();
        var t = 0f;
        while (t < 1f)
        {
            yield return null;
            t += deltaTime / startDuration;
            // Lerp clamps t, so the tip ends exactly at full length even if t overshoots 1.
            viewObject.toPosition = Vector3.Lerp(fromPosition, toPosition, t);
            viewObject.StartRefreshLaserAndCollider();
        }
        t = 0f;
        while (t < 1f)
        {
            yield return null;
            t += deltaTime / endDuration;
            // The tail then slides to the tip, shrinking beam and collider to nothing.
            viewObject.fromPosition = Vector3.Lerp(fromPosition, toPosition, t);
            viewObject.StartRefreshLaserAndCollider();
        }
    }

    public Coroutine StartShootLaserFollowPlayer(Vector3 fromPosition, Vector3 toPosition)
    {
        return StartCoroutine(behaviorShootLaser = new CoroutineController(ShootLaserFollowPlayer(fromPosition, toPosition)));
    }

    public IEnumerator ShootLaserFollowPlayer(Vector3 fromPosition, Vector3 toPosition)
    {
        fromPosition.z = 0f;
        toPosition.z = 0f;
        var fromDirection = (toPosition - fromPosition).normalized;
        toPosition = fromPosition + fromDirection * laserLength;
        viewObject.fromPosition = fromPosition;
        viewObject.toPosition = fromPosition;
        viewObject.StartRefreshLaser();
        var t = 0f;
        while (t < 1f)
        {
            yield return null;
            t += deltaTime / startDuration;
            viewObject.toPosition = Vector3.Lerp(fromPosition, toPosition, t);
            viewObject.StartRefreshLaserAndCollider();
        }
        yield return StartWaitForSeconds(delay);
        // The player's position is sampled once after the hold; the beam does not track the player
        // afterward.
        var currentPosition = transformPlayer.position;
        currentPosition.z = 0f;
        var newDirection = (currentPosition - fromPosition).normalized;
        // eulerAngles.z lies in [0, 360). A value under 180 means the player is counterclockwise
        // from the beam and the sweep turns +maxAngle; otherwise it turns -maxAngle. A player
        // exactly on the beam gives +.
        var rotationSign = Quaternion.FromToRotation(fromDirection, newDirection).eulerAngles.z < 180f ? 1 : -1;
        var targetDirection = Quaternion.Euler(0f, 0f, rotationSign * maxAngle) * fromDirection;
        t = 0f;
        while (t < 1f)
        {
            yield return null;
            t += deltaTime / sweepDuration;
            // SmoothStep eases the sweep in and out over sweepDuration.
            var currentDirection = Vector3.Slerp(fromDirection, targetDirection, Mathf.SmoothStep(0f, 1f, t));
            viewObject.toPosition = fromPosition + currentDirection * laserLength;
            viewObject.StartRefreshLaserAndCollider();
        }
        // The tail retracts toward where the sweep ended, not toward the first aim.
        toPosition = viewObject.toPosition;
        t = 0f;
        while (t < 1f)
        {
            yield return null;
            t += deltaTime / endDuration;
            viewObject.fromPosition = Vector3.Lerp(fromPosition, toPosition, t);
            viewObject.StartRefreshLaserAndCollider();
        }
        yield return null;
    }

    public Coroutine StartAnimateLaser()
    {
        return StartCoroutine(AnimateLaser());
    }

    public IEnumerator AnimateLaser()
    {
        var color = Color.white;
        // Pulses the laser's alpha between 0.5 and 1 forever by playing the tween forward and then
        // reversed.
        var tween = SmartTween.TweenValue((value) => viewObject.lineRendererLaser.SetColors(new Color(1, 1, 1, value), new Color(1, 1, 1, value)));
        tween.fromValue = 0.5f;
        tween.toValue = 1f;
        while (true)
        {
            yield return tween.ResetRoutine();
            yield return tween.Reverse.ResetRoutine();
        }
    }
}
