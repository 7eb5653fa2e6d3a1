/*
 * Drives a beehive underling that flies with a stored velocity and is then watched until it leaves
 * the screen. CommandFly gives the velocity to the rigidbody and starts the TriggerOutOfCamera
 * routine held in commands. That routine reports through callbacks.onOutOfCamera, so
 * commands.triggerOutOfCamera must be assigned before the hive flies.
 */
using UnityEngine;
using System;
using System.Collections;

public class Boss01ControllerBeehive : IBossUnderlingController {
    [Header("[Settings]")]
    public Animator                 animator;
    public Rigidbody2D              body;
    public Commands                 commands;
    public Callbacks                callbacks;

    public override void SetUpHit(Collider2D _bodyOfBullet) {
        // A collider tagged Skill kills the hive outright and skips the base hit handling.
        if (_bodyOfBullet.CompareTag("Skill")){ SetUpDie(); return; }
        base.SetUpHit(_bodyOfBullet);
    }

    [Serializable] public class CommandFly
    {
        [HideInInspector] public Vector2 velocity;
        [Header("Tổ ong bay đến Player")]
        [Range(0, 20f)] public float speed = 10;
           
        public IEnumerator GetRoutine(Boss01ControllerBeehive target){
            yield return new WaitForFixedUpdate();

            // Scale multiplies the stored velocity field in place, per axis; a direction of (0.6,
            // -0.8) with speed 10 becomes (6, -8), which then goes to the rigidbody.
            velocity.Scale(new Vector2(speed, speed));
            target.body.velocity = velocity;

            var yMin = -Constant.SizeOfCamera().y / 2 - 2f;
            var xMin = -Constant.SizeOfCamera().x / 2 - 2f;
            var xMax =  Constant.SizeOfCamera().x / 2 + 2f;
            target.StartCoroutine(target.commands.triggerOutOfCamera.GetRoutine(target));
        }
    }

    [Serializable] public class TriggerOutOfCamera
    {
        public IEnumerator GetRoutine(Boss01ControllerBeehive target){
            // Bounds are half the camera size plus a 2-unit margin, measured from world origin;
            // with a 10 by 18 view, x must stay within -7..7 and y above -11. Only the bottom and
            // the sides end the loop; leaving through the top does not.
            var yMin = -Constant.SizeOfCamera().y / 2 - 2f;
            var xMin = -Constant.SizeOfCamera().x / 2 - 2f;
            var xMax =  Constant.SizeOfCamera().x / 2 + 2f;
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

    [Serializable] public class Commands
    {
        public TriggerOutOfCamera       triggerOutOfCamera; 
    }

    [Serializable] public class Callbacks
    {
        public Action<Boss01ControllerBeehive>          onOutOfCamera;
        public Action<Boss01ControllerBeehive>          onDestroy;
    }
}
