/*
 * Moves the frost ball straight to its destination with a tween. On arrival it explodes and shakes
 * the view if info.canExplode is true, then destroys itself.
 */
using UnityEngine;

public class FrostBallController : BulletController
{
    override public void SetUpMove(LeanTweenType _leanTweenType = LeanTweenType.notUsed)
    {
        // Does nothing before Install, and starts a move only once while the state stays move.
        if (!isInstalled)
        {
            return;
        }
        if (state != State.move)
        {
            state = State.move;

            // Duration is distance divided by speed: 6 units at speed 3 takes 2 seconds, whatever
            // ease is used.
            timeToMove = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), destination) / speed;
            if (_leanTweenType == LeanTweenType.notUsed)
            {
                LeanTween.move(gameObject, destination, timeToMove).setOnComplete(
                    delegate()
                    {
                        if(info.canExplode)
                        {
                            info.AddEffectExplode(null);
                            GamePlayManager.instance.shakeController.SetUpShakeWorldPoint(0.5f, 0.2f);
                        }

                        SelfDestruction();
                    });
            }
            else
            {
                LeanTween.move(gameObject, destination, timeToMove).setEase(_leanTweenType).setOnComplete(
                    delegate()
                    {
                        if (info.canExplode)
                        {
                            info.AddEffectExplode(null);
                            GamePlayManager.instance.shakeController.SetUpShakeWorldPoint(0.5f, 0.2f);
                        }

                        SelfDestruction();
                    });
            }

            StartCoroutine(EnableSprite());
        }
    }
}
