/*
 * Controls a mini bee that follows the hexagon, gathers to a point, and dives at the player as a
 * homing missile. Its commands run as coroutines on the bee. CommandInstall sets levels, depth and
 * gun and creates an empty actions holder; CommandFollow records itself there so CommandGather can
 * stop it. CommandShoot starts the out-of-camera watcher and hands a direction to homingMissle.
 * The bee reports leaving the screen and being destroyed through callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss01ControllerMiniBee : IBossUnderlingController {
    public HomingMissle             homingMissle;
    public GunController            gunController;
    public Animator                 animator;
    public Callbacks                callbacks;
    public Commands                 commands;

    [HideInInspector] public Actions                        actions;

    private Coroutine                                       coroutineFollow;

    public override void SetUpHit(Collider2D _bodyOfBullet) {
        // A Skill hit kills the bee at once instead of going through the base hit handling.
        if (_bodyOfBullet.CompareTag("Skill")){ SetUpDie(); return; }
        base.SetUpHit(_bodyOfBullet);
    }

    public void Shoot(){
        if (!gameObject.activeSelf) return;
        animator.SetTrigger("Shoot");
    }

    public override void DestroyEnemy(){
        // Unlike the mega sting, the base teardown runs before onDestroy is raised.
        base.DestroyEnemy();
        if (callbacks.onDestroy != null){
            callbacks.onDestroy(this);
        }
    }

    public override void Reset(){
        gunController.ResetData();
        base.Reset();
    }

    [Serializable] public class CommandFollow
    {
        [NonSerialized]
        [Header("Ong nhỏ bám theo Hexagon:")]
        public Transform                transformHexagon;

        /// <summary>
        /// CommandGather stops the follow through StopCoroutine, so this must hold the same
        /// enumerator that was passed to StartCoroutine.
        /// </summary>
        public IEnumerator              routine;
        [Header("Thời gian trễ")]
        [Range(0, 1f)]
        public float                    smoothTime = 0.1f;

        public IEnumerator GetRoutine(Boss01ControllerMiniBee target){
            // Registering here is what lets CommandGather find and stop the follow.
            target.actions.follow = this;
            var velocity = Vector3.zero;
            while (true){
                var position = transformHexagon.position;
                // Keeps the bee's own depth so only x and y chase the hexagon.
                position.z   = target.transform.position.z;
                // velocity is carried between frames by ref, which SmoothDamp needs to ease in and
                // out; smoothTime is roughly how long the bee takes to catch up.
                target.transform.position = Vector3.SmoothDamp(target.transform.position, position, ref velocity, smoothTime);
                yield return null;
            }
        }

        public CommandFollow Clone(){
            return (CommandFollow) MemberwiseClone();
        }
    }

    [Serializable] public class CommandShoot
    {
        [NonSerialized]
        [Header("Ong nhỏ bay về phía Player:")]
        public int                  dir;

        [NonSerialized] public Transform        transformPlayer;

        public IEnumerator GetRoutine(Boss01ControllerMiniBee target){
            var position = (Vector2) target.transform.position;
            Vector2 direction = Vector2.zero;
            try
            {
                direction = new Vector2(transformPlayer.position.x - position.x,
                                 transformPlayer.position.y - position.y);
                // ClampMagnitude only shortens: a player 3 units away gives a unit vector, while
                // one 0.5 away stays 0.5 long.
                direction = Vector2.ClampMagnitude(direction, 1f);
            }
            catch
            {
                // Reading a destroyed or missing player transform throws; the bee then heads
                // straight down.
                Debug.Log("Player transform is destroyed");
                direction = Vector2.down;
            }

            // fix lại hướng trên trục x , random từ (dir * 0.2 đến dir * 1)
            direction.x += UnityEngine.Random.Range(dir * 0.2f, dir * 1f);
            // With dir 1 the x part gains 0.2 to 1, with dir 0 nothing; clamping again keeps the
            // length at most 1.
            direction   = Vector2.ClampMagnitude(direction, 1f);
            // The watcher runs alongside the flight and raises onOutOfCamera when the bee leaves.
            target.StartCoroutine(target.commands.triggerOutOfCamera.GetRoutine(target));
            target.homingMissle.originDirection = direction;
            target.homingMissle.targetTransform = transformPlayer;
            // This routine ends only when whatever homingMissle.Shoot returns has finished.
            yield return target.homingMissle.Shoot();
        }

        public CommandShoot Clone(){
            return (CommandShoot) MemberwiseClone();
        }
    }

    [Serializable] public class CommandInstall
    {
        [NonSerialized] public int    hpLevel;
        [NonSerialized] public int    atkLevel;
        [NonSerialized] public int    index;   
        [NonSerialized] public float  hpRatePerLevel;   

        [Header("Tốc độ đạn tăng theo cấp độ tấn công")]
        [Range(0, 1f)]
        public float    bulletSpeedPerLevel = 0.01f;
        public IEnumerator GetRoutine(Boss01ControllerMiniBee target){
            
            target.hpLevel          = hpLevel;
            target.atkLevel         = atkLevel;
            target.rateOfHpPerLevel = hpRatePerLevel;
            target.Install(atkLevel, index);
            var position = target.transform.position;
            // Each index gets its own depth, e.g. index 3 sits at z -3.
            position.z = -index * 1;
            target.transform.position = position;
            // With 0.01 per level, attack level 5 gives bullets 1.05 times speed; the scale is set
            // before the gun is installed.
            target.gunController.speedOfBulletScale = 1 + (bulletSpeedPerLevel * atkLevel);
            target.gunController.Install(target.gameObject, 1);
            target.actions = new Actions();
            yield break;
        }
    }
 
    [Serializable] public class TriggerOutOfCamera
    {
        public IEnumerator GetRoutine(Boss01ControllerMiniBee target){
            // Same check as the hive's but with a 1-unit margin; leaving through the top does not
            // trigger it.
            var yMin = -Constant.SizeOfCamera().y / 2 - 1f;
            var xMin = -Constant.SizeOfCamera().x / 2 - 1f;
            var xMax =  Constant.SizeOfCamera().x / 2 + 1f;
            while (true) {
                if (target.transform.position.y < yMin) break;
                if (target.transform.position.x < xMin) break;
                if (target.transform.position.x > xMax) break;
                yield return null;
            }
            if (target.callbacks.onOutOfCamera != null){
                target.callbacks.onOutOfCamera(target);
            }
        }
    }

    [Serializable] public class CommandGather
    {
        [HideInInspector] 
        public Vector3              toPosition;
        [Header("Ong nhỏ tập trung lại 1 điểm:")]
        [Header("Thời gian tập trung lại")]
        public float                duration = 1f;

        public IEnumerator GetRoutine(Boss01ControllerMiniBee target){
            try
            {
                // Throws when nothing is following; the empty catch lets the gather go ahead
                // anyway.
                target.StopCoroutine(target.actions.follow.routine);
                target.actions.follow = null;
            }
            catch{}

            var fromPosition = target.transform.position; 
            var position = fromPosition;
            var t = 0f;
            while( t < 1 )
            {
                yield return null;
                // t grows by the frame's share of duration; with duration 1 and 0.02-second frames
                // it takes 50 frames. SmoothStep clamps t, so the last step lands exactly on
                // toPosition, and z is left unchanged.
                t += Time.deltaTime / this.duration;
                position.x = Mathf.SmoothStep(fromPosition.x, toPosition.x, t);
                position.y = Mathf.SmoothStep(fromPosition.y, toPosition.y, t);
                target.transform.position = position; 
            }
        }

        public CommandGather Clone(){
            return (CommandGather) MemberwiseClone();
        }
    }

    [Serializable] public class Commands
    {
        public TriggerOutOfCamera       triggerOutOfCamera;
    }

    [Serializable] public class Actions
    {
        [NonSerialized] public CommandFollow    follow;
    }

    [Serializable] public class Callbacks
    {
        public Action<Boss01ControllerMiniBee>          onOutOfCamera;
        public Action<Boss01ControllerMiniBee>          onDestroy;
    }
}
