/*
 * Controls a large sting that flies along an arc and destroys itself once off screen.
 * CommandInstall must run first: it installs the enemy, creates the data that holds the bullet
 * speed factor RoutineShoot reads, and replaces callbacks with an empty set. DestroyEnemy raises
 * onDestroy before the base teardown.
 */
using UnityEngine;
using System;
using System.Collections;

public class Boss01ControllerMegaSting : IBossUnderlingController {
    public Rigidbody2D                                          body;
    public Data                                                 data;
    [HideInInspector] public Callbacks                          callbacks;

    public override void Install(int level, int index){
        base.Install(level, index);
    }

    public override void DestroyEnemy(){
        if (callbacks.onDestroy != null){
            callbacks.onDestroy(this);
        }
        base.DestroyEnemy();
    }

    [Serializable] public class CommandShoot
    {
        public Vector2          direction;
        public float            speedShoot;
        public float            rot;

        public IEnumerator RoutineShoot(Boss01ControllerMegaSting target)
        {
            var tf = target.transform;
            var rotation = Quaternion.FromToRotation(Vector2.up, direction);
            // The per-level factor is added once, not multiplied by a level: speedShoot 5 with
            // 0.01 gives 5.05. Direction is not normalized, so its length also scales the speed.
            var speed = speedShoot * (1+target.data.bulletSpeedPerLevel);
    
            // FromToRotation turns the sprite's up axis to face the direction of travel.
            tf.rotation = rotation;
            var distance = new Vector2(direction.x * speed, direction.y * speed);

            while(true){
                yield return Yielders.FixedUpdate;
                var eulerAngle = tf.localEulerAngles;
                // Each physics step turns both the sprite and the velocity by rot degrees, so the
                // sting curves along a circle while still facing forward; rot 0 flies straight.
                eulerAngle.z += rot;
                tf.localEulerAngles = eulerAngle;
                distance = Quaternion.Euler(0, 0, rot) * distance;
                var position = tf.position + new Vector3(distance.x * Time.fixedDeltaTime, distance.y * Time.fixedDeltaTime);
                target.body.MovePosition(position);
                if (target.IsOutOfCamera(1f,1f)) target.DestroyEnemy();
            }
        }

        public CommandShoot Clone(){
            return (CommandShoot) MemberwiseClone();
        }
    }

    [Serializable] public class CommandInstall
    {
        [NonSerialized] public int  atkLevel;

        [Header("Tốc độ đạn tăng theo cấp độ tấn công")]
        [Range(0, 1f)] public float bulletSpeedPerLevel = 0.01f;

        public IEnumerator GetRoutine(Boss01ControllerMegaSting target)
        {
            target.Install(atkLevel, 0);
            target.data = new Data();
            target.data.bulletSpeedPerLevel = bulletSpeedPerLevel;
            // A fresh Callbacks drops any handler set earlier, so onDestroy must be attached after
            // this routine.
            target.callbacks = new Callbacks();

            yield break;
        }
    }

    [Serializable] public class Data
    {
        public float        bulletSpeedPerLevel = 0.01f;
    }

    [Serializable] public class Callbacks
    {
        public Action<Boss01ControllerMegaSting>          onDestroy;
    }
}
