/*
 * Drives an apple underling that ordinary hits cannot hurt, since Run and the install command both
 * leave it invincible. The move command pushes it straight down each physics step and stores
 * itself in actions so the hit command can stop it. The hit command plays the Hit animation, drops
 * the apple faster until IsOutOfCamera reports true, and then destroys it. A hit from a
 * Skill-tagged collider kills it at once.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System.Collections;
using System;
public class Boss02ControllerApple : IBossUnderlingController
{
    [Header("[Settings]")]
    public Rigidbody2D body;
    public Animator animator;
    [HideInInspector]
    public Actions actions;
    public override void Run()
    {
        // Invincibility is set after base.Run, so the apple starts its run invincible whatever
        // base.Run leaves in the flag.
        base.Run(); isInvincible = true;
    }
    [System.Serializable]
    public class CommandInstall
    {
        [System.NonSerialized]
        public int index;
        [System.NonSerialized]
        public int atkLevel;
        [System.NonSerialized]
        public int hpLevel;
        [System.NonSerialized]
        public float rateOfHpPerLevel;
        public IEnumerator GetRoutine(Boss02ControllerApple target)
        {
            target.atkLevel = atkLevel;
            target.hpLevel = hpLevel;
            target.rateOfHpPerLevel = rateOfHpPerLevel;
            // Install runs once the levels are copied onto the target, and invincibility is set
            // again after it.
            target.Install(atkLevel, index);target.isInvincible = true;
            yield break;
        }
    }
    [System.Serializable]
    public class CommandMove
    {
        public float speedMoveNormal;
        public IEnumerator routine;
        [System.NonSerialized]
        public Boss02ControllerApple target;
        public IEnumerator GetRoutine(Boss02ControllerApple target)
        {
            // Storing this command lets CommandHit find and stop the movement. Its routine field
            // must hold the running coroutine for that stop to work.
            target.actions.actionMove = this;
            this.target = target;
            Vector2 position = Vector2.zero;
            Rigidbody2D body = target.body;
            Animator animator = target.animator;
            Transform transform = target.transform;
            target.BeginCheckForOutOfCamera();

            while (true)
            {
               
                yield return Yielders.FixedUpdate;
                position = transform.position;
                // Moves down at speedMoveNormal units per second; for example, 3 × 0.02 s gives
                // 0.06 units per physics step.
                position += new Vector2(0, -speedMoveNormal * Time.fixedDeltaTime);
                body.MovePosition(position);
            }
        }
    }
    public override void SetUpHit(Collider2D _bodyOfBullet)
    {
        // Skill hits skip the base handling and kill the apple.
        if (_bodyOfBullet.CompareTag("Skill"))
        {
            SetUpDie();
            return;
        }
        base.SetUpHit(_bodyOfBullet);
    }
    public class CommandHit
    {
        public float speedMoveHit;
        public IEnumerator GetRoutine(Boss02ControllerApple target)
        {
            if (target.actions.actionMove != null)
            {
                target.StopCoroutine(target.actions.actionMove.routine);
                target.actions.actionMove = null;
            }

            Transform transform = target.transform;
            Animator animator = target.animator;
            Rigidbody2D body = target.body;

            Vector2 position = target.transform.position;
            animator.SetTrigger("Hit");
            Vector2 direction = Vector2.zero;

            direction.x = 0;
            direction.y = -1;
            direction.Normalize();

            while (true)
            {
                yield return Yielders.FixedUpdate;

                if (target.IsOutOfCamera(1f, 1f))
                { break; }
                position = transform.position;
                // With direction fixed at (0, -1), a speedMoveHit of 5 and a 0.02 s step, this
                // moves the apple 0.1 units straight down.
                position += new Vector2(direction.x * speedMoveHit * Time.fixedDeltaTime, direction.y * speedMoveHit * Time.fixedDeltaTime);
                body.MovePosition(position);
            }
            // Reached only once IsOutOfCamera reports true, so a falling apple is removed only
            // after it leaves the view.
            target.DestroyEnemy();
        }
    }
    [System.Serializable]
    public class Actions
    {
        public CommandMove actionMove;
    }
}
