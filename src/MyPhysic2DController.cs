/*
 * Moves an object with simple 2D physics. OnSpawned clears the collider list, resets the scale and
 * sets velocity to baseVelocity, then starts a loop. Each frame the loop applies gravity to
 * vertical velocity and advances the transform by velocity times frame time, scaled per axis by
 * physicScale; OnDespawned stops it. The horizontal update does nothing, so horizontal speed
 * changes only through AddForce, which replaces the velocity rather than adding to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MyPhysic2DController : MonoBehaviour
{
    public MyCollider2D myCollider;
    public Transform myTransform;
    public Vector2 baseVelocity;

    public float mass = 1;

    public float gravity = 1;

    [System.NonSerialized]
    public Vector2 physicScale;
    [System.NonSerialized]
    public Vector2 veclocity;

    public List<MyCollider2D> colliderNeedToCheck
    {
        get;
        set;
    }

    void OnSpawned()
    {
        if (colliderNeedToCheck == null)
            colliderNeedToCheck = new List<MyCollider2D>();
        else
            colliderNeedToCheck.Clear();

        physicScale = new Vector2(1, 1);
        ResetVeclocity();
        StartCoroutine(DoActionUpdate());
    }

    void OnDespawned()
    {
        StopAllCoroutines();
    }

    IEnumerator DoActionUpdate()
    {
        while (true)
        {
            yield return null;
            UpdateVertical();
            UpdateHorizontal();
            UpdateAgainPosition();
        }
    }

    void UpdateAgainPosition()
    { 
        Vector2 posNew = myTransform.position;
        Vector2 velocityForFramework = veclocity * Time.deltaTime;
        velocityForFramework.Scale(physicScale);
        posNew += velocityForFramework;
        myTransform.position = posNew;
    }

    void ResetVeclocity()
    {
        veclocity = baseVelocity;
    }

    void UpdateHorizontal()
    {
    }

    void UpdateVertical()
    {
        // A zero vertical scale turns off gravity, and the position step multiplies vertical
        // movement by the same zero.
        if (physicScale.y == 0)
            return;

        if (gravity > 0)
        {
            // Mass is floored at 0.001 and written back. Example: mass 2, gravity 1 and a 0.02
            // second frame lower vertical velocity by 0.04.
            if (mass < 0.001f)
                mass = 0.001f;
            veclocity.y -= mass * gravity * Time.deltaTime;
        }
    }

    public void AddForce(Vector2 _veclocity)
    {
        veclocity = _veclocity;
    }
}
