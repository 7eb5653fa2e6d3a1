/*
 * Controls a small sting that is installed hidden and later fired along a curving path.
 * CommandInstall builds data, copies levels, installs, stores the bullet speed factor and
 * deactivates the object. Whatever fires it must reactivate it and run RoutineShoot, which reads
 * that data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss01ControllerMiniSting : IBossUnderlingController {
    public Rigidbody2D                                     body;
    public Data                                            data;

    public override void SetUpHit(Collider2D _bodyOfBullet) {
        // Only Skill-tagged colliders are handled; other hits do nothing here because the base
        // handler is not called.
        if (_bodyOfBullet.CompareTag("Skill")){ 
            // The skill's controller sits on the collider's parent; when present, it turns the
            // bullet into gold at the sting's position before the sting is destroyed.
            var bulletObject = _bodyOfBullet.transform.parent.gameObject;
            AlchemyBangController bulletDrop = bulletObject.GetComponent<AlchemyBangController>();
            if (bulletDrop != null){
                bulletDrop.TransformBulletToGold(transform.position);
            }
            DestroyEnemy();
            return; 
        }
    }

    [Serializable] public class CommandInstall
    {
        [NonSerialized] public int  index; 
        [NonSerialized] public int  atkLevel;
        [NonSerialized] public int  hpLevel;
        [NonSerialized] public float rateOfHpPerLevel;

        [Header("Tốc độ đạn tăng theo cấp độ tấn công")]
        [Range(0, 1f)] public float bulletSpeedPerLevel = 0.01f;
        public IEnumerator GetRoutine(Boss01ControllerMiniSting target){
            target.data             = new Data();
            target.atkLevel         = atkLevel;
            target.hpLevel          = hpLevel;
            target.rateOfHpPerLevel = rateOfHpPerLevel;
            target.Install(atkLevel, index);
            target.data.bulletSpeedPerLevel = bulletSpeedPerLevel;
            // Hidden until fired.
            target.gameObject.SetActive(false);
            yield break;
        }

        public CommandInstall Clone(){
            // Shallow copy, so each sting can be installed with its own index and levels.
            return (CommandInstall) MemberwiseClone();
        }
    }

    [Serializable] public class CommandShoot
    {
        public Vector2          direction;
        public float            speedShoot;
        public float            rot;

        public IEnumerator RoutineShoot(Boss01ControllerMiniSting target)
        {
            var tf = target.transform;
            var rotation = Quaternion.FromToRotation(Vector2.up, direction);
            // As in the mega sting: speedShoot 4 with 0.01 gives 4.04, and a longer direction
            // flies faster.
            var speed = speedShoot * (1+target.data.bulletSpeedPerLevel);
    
            tf.rotation = rotation;
            var distance = new Vector2(direction.x * speed, direction.y * speed);

            while(true){
                yield return Yielders.FixedUpdate;
                var eulerAngle = tf.localEulerAngles;
                eulerAngle.z += rot;
                tf.localEulerAngles = eulerAngle;
                // Velocity turns rot degrees per physics step along with the sprite, tracing an
                // arc.
                distance = Quaternion.Euler(0, 0, rot) * distance;
                var position = tf.position + new Vector3(distance.x * Time.fixedDeltaTime, distance.y * Time.fixedDeltaTime);
                target.body.MovePosition(position);
                if (target.IsOutOfCamera(1f,1f)) target.DestroyEnemy();
            }
        }
    }

    public class Data
    {
        public float         bulletSpeedPerLevel = 0.01f;
    }
}
