/*
 * When enabled, sends the body across the screen from a random start to a random end. It then
 * hides the body and destroys the skill 0.3 s later.
 */
using System;
using System.Collections;
using UnityEngine;

public class IcanisSkillController : BulletController
{
    public IcanisSkillBodyController body;
    public GameObject trail;
    public GameObject explosion;

    void OnEnable()
    {
        // Integer Random.Range excludes its max, so the start y is -3 to 4 at x -3, and the end y
        // is -5 to 4 at x 12.
        var posY = UnityEngine.Random.Range(-3, 5);
        var poxX = -3;
        var desY = UnityEngine.Random.Range(-5, 5);
        var desX = 12;

        var pos = new Vector3(poxX, posY, 0);
        var des = new Vector3(desX, desY, 0);

        Debug.Log("Source: " + pos);
        Debug.Log("Des: " + des);

        body.transform.position = pos;
        body.gameObject.SetActive(true);
        trail.SetActive(true);
        explosion.SetActive(true);
        body.onFinished = () =>
        {
            body.gameObject.SetActive(false);
            StartCoroutine(DoActionAutoDestroy());
        };
        body.RotateToAndMove(des);
    }

    IEnumerator DoActionAutoDestroy()
    {
        yield return Yielders.Get(0.3f);
        SelfDestruction();
    }
}
