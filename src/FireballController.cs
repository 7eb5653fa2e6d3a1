/*
 * Keeps a fireball homing. Start launches a coroutine that, on every FixedUpdate, asks
 * findTargetController for a new targetLocked whenever the current one is missing or inactive.
 */
using UnityEngine;
using System.Collections;

public class FireballController : BulletController
{
    public FindTargetController findTargetController;

    void Start()
    {
        StartCoroutine(DoActionAutoFindTarget());
    }

    IEnumerator DoActionAutoFindTarget()
    {
        while (true)
        {
            yield return Yielders.FixedUpdate;

            if(targetLocked == null || !targetLocked.activeSelf)
            {
                if(findTargetController != null)
                {
                    targetLocked = findTargetController.FindTarget();
                }
            }
        }
    }
}
