/*
 * Holds the hexagon that carries up to six mini bees: Install resets a six-slot bee list,
 * CommandRotate spins the hexagon every frame, and CommandRemoveMiniBee empties the slot of a bee
 * that is gone.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Boss01ControllerHexagon : IBossUnderlingController {
    public HomingMissle                                         homingMissle;
    public List<Transform>                                      listTransform = new List<Transform>(6);
    public List<Boss01ControllerMiniBee>                        listMinibee = new List<Boss01ControllerMiniBee>(6);

    public override void Install(int level, int index){
        base.Install(level, index);
        // Six null slots let bees be stored by their index; the list is rebuilt on each install,
        // so bees from an earlier install are dropped.
        listMinibee = new List<Boss01ControllerMiniBee>(6);
        for (int i=0; i<6; i++){
            listMinibee.Add(null);
        }
    }
    
    public void ResetRotation(){
        transform.rotation = Quaternion.identity;
    }

    [Serializable] public class CommandRotate
    {
        [Header("Tốc độ xoay")]
        [Header("Hexagon xoay tròn:")]
        [Range(0f,1f)] public float speed = 0.1f;

        public IEnumerator GetRoutine(Boss01ControllerHexagon target){
            target.StopAllCoroutines();
            while ( true )
            {
                // The angle is in degrees per frame and not scaled by time, so 0.1 at 60 frames
                // per second turns 6 degrees per second.
                target.transform.Rotate(Vector3.forward, speed);
                yield return null;
            }
        }
    }

    [Serializable] public class CommandRemoveMiniBee
    {
        public Boss01ControllerMiniBee      miniBee;
        public IEnumerator GetRoutine(Boss01ControllerHexagon target){
            var listMinibee = target.listMinibee;
            var index = listMinibee.IndexOf(miniBee);
            // The slot is set to null rather than removed so the other bees keep their indices; a
            // bee not in the list is ignored.
            if (index >= 0){
                listMinibee[index] = null;
            }
            yield break;
        }

        public CommandRemoveMiniBee Clone(){
            // Shallow copy, so each removal can name its own bee.
            return (CommandRemoveMiniBee) MemberwiseClone();
        }
    }
}
