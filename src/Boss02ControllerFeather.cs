/*
 * Drives a feather underling that ignores pet contact and every hit except from Skill-tagged
 * colliders. Those destroy it and, when the skill's parent object has an AlchemyBangController,
 * turn the hit into gold at the feather's position. CommandShoot sends it along a path that turns
 * by rot degrees each physics step. CommandFlyToApple homes it onto an apple, reports the contact
 * through onHitApple, and then sends it drifting and spinning away.
 */
using UnityEngine;
using System.Collections;
using System;
public class Boss02ControllerFeather : IBossUnderlingController {
    [Header ("[Settings]")]
    public Rigidbody2D body;
    public ParticleSystem particles;
    /// <summary>
    /// Empty override, so contact with pets has no effect on a feather.
    /// </summary>
    public override void SetUpHitByPet (Collider2D _bodyOfCollider) {
    }
    /// <summary>
    /// Only Skill-tagged colliders are handled; the base handling is not called, so any other
    /// bullet leaves the feather untouched.
    /// </summary>
    public override void SetUpHit (Collider2D _bodyOfBullet ) {
        if ( _bodyOfBullet.CompareTag("Skill") )
        {
            GameObject go = _bodyOfBullet.transform.parent.gameObject;
            // The controller is looked up on the skill collider's parent object, so that collider
            // must have a parent.
            AlchemyBangController alchemy = go.GetComponent<AlchemyBangController>();
            if(alchemy!=null)
            {
                alchemy.TransformBulletToGold(base.transform.position);
            }
            DestroyEnemy();
            return;
        }
    }
    public override void Run (  ) {
        base.Run();
        // Clears any particles still alive on the system when the run starts.
        particles.Clear ();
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
        public IEnumerator GetRoutine (Boss02ControllerFeather target) {
            target.atkLevel = atkLevel;
            target.hpLevel = hpLevel;
            target.rateOfHpPerLevel = rateOfHpPerLevel;
            target.Install (atkLevel,index);
            yield break;
        }
    }

    [System.Serializable]
    public class CommandShoot {
        public Vector2 direction;
        public float speedShoot;
        public float rot;
        public IEnumerator RoutineShoot (Boss02ControllerFeather target) {
            Transform transform = target.transform;
            // Turns the sprite so its up axis points along the travel direction.
            Quaternion rotation = Quaternion.FromToRotation (Vector2.up, direction);
            transform.rotation = rotation;

            // This is the velocity in units per second. Direction is not normalized here, so its
            // length scales the speed.
            Vector2 distance = new Vector2 (direction.x * speedShoot, direction.y * speedShoot);
            while (true) {
                yield return Yielders.FixedUpdate;

                Vector3 eulerAngle = transform.localEulerAngles;
                eulerAngle.z += rot;
                transform.localEulerAngles = eulerAngle;

                // Turning the velocity by the same rot as the sprite keeps the two aligned and
                // bends the path into an arc; rot 2 at a 0.02 s step turns 100 degrees per second.
                distance = Quaternion.Euler (0, 0, rot) * distance;
                target.particles.startRotation = (target.transform.localRotation.z + 180) * Mathf.Deg2Rad;

                var position = transform.position + new Vector3 (distance.x * Time.fixedDeltaTime, distance.y * Time.fixedDeltaTime);
                target.body.MovePosition (position);

                if (target.IsOutOfCamera (1f, 1f)) {
                    target.DestroyEnemy();
                }
            }
        }
        //need Clone for calling again
        public CommandShoot Clone () {
            // MemberwiseClone copies the value fields, so each shot can change its own copy
            // without touching the configured command.
            return (CommandShoot) this.MemberwiseClone ();
        }
    }
    [System.Serializable]
    public class CommandFlyToApple {
        [System.NonSerialized]
        public Boss02ControllerApple apple;
        public Action<Boss02ControllerApple> onHitApple;
        [Range (0f, 20f)]
        public float speed = 10;
        [Range (0f, 20f)]
        public float speedKnockback = 2;
        public IEnumerator GetRoutine (Boss02ControllerFeather target) {
            Vector2 direction = Vector2.zero;
            Transform transform = target.transform;
            Rigidbody2D body = target.body;

            // apple must be assigned before the routine starts. This first direction is kept as
            // the course to follow while the apple is inactive.
            direction = (apple.transform.position - transform.position).normalized;
            Quaternion rotation = Quaternion.FromToRotation (Vector2.up, direction);
            transform.rotation = rotation;
            target.BeginCheckForOutOfCamera();
            while (true) {
                yield return Yielders.FixedUpdate;

                if (apple.gameObject.activeSelf) {
                    Vector2 position = Vector2.MoveTowards (transform.position, apple.transform.position, Time.fixedDeltaTime * speed);
                    body.MovePosition (position);
                    // MoveTowards returns the target exactly once it is within one step, so this
                    // equality marks arrival. onHitApple must be set, because it is invoked
                    // without a check.
                    if (position.Equals ((Vector2)apple.transform.position)) {
                        onHitApple (apple);
                        break;
                    }
                }
                else {
                    // While the apple is inactive the feather flies straight on, and the loop
                    // cannot exit.
                    body.MovePosition ((Vector2)transform.position + direction * Time.fixedDeltaTime * speed);
                }
            }

            // Reflecting off the down normal flips the vertical part; for example, (0.6, -0.8)
            // becomes (0.6, 0.8).
            direction = Vector2.Reflect (direction, Vector2.down).normalized;
            // The integer Random.Range gives 90 to 179 degrees of spin per step, signed by
            // direction.x so the spin follows the sideways drift. A direction.x of 0 gives no
            // spin.
            float angle = UnityEngine.Random.Range (90, 180) * direction.x;
            Vector2 distance = new Vector2 (direction.x * speedKnockback, direction.y * speedKnockback);

            // The knockback drift has no exit and goes on as long as the coroutine runs.
            while (true) {
                yield return Yielders.FixedUpdate;

                var position = transform.position + new Vector3 (distance.x * Time.fixedDeltaTime, distance.y * Time.fixedDeltaTime);
                body.MovePosition (position);
                body.rotation += angle;
            }
        }
    }
}
