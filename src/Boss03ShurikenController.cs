/*
 * Projectile fired by Boss03Controller. StartShoot moves it in a straight line, spinning, until it
 * leaves the camera, then destroys it. A hit from a Skill collider destroys it too, first turning
 * it into gold when the skill's parent has an AlchemyBangController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss03ShurikenController : IBossUnderlingController
{
    public override void SetUpHit(Collider2D _bodyOfBullet)
    {
        if (_bodyOfBullet.CompareTag("Skill"))
        {
            GameObject skill = _bodyOfBullet.transform.parent.gameObject;
            AlchemyBangController alchemy = skill.GetComponent<AlchemyBangController>();
            if (alchemy != null)
            {
                alchemy.TransformBulletToGold(transform.position);
            }
            DestroyEnemy();
            return;
        }
    }

    public Coroutine StartShoot(Vector2 direction, float speed)
    {
        return StartCoroutine(Shoot(direction, speed));
    }

    IEnumerator Shoot(Vector2 direction, float speed)
    {
        // Velocity is direction × speed units per second: at speed 4 it covers 4 units per second
        // while spinning 1500 degrees per second.
        Vector3 distance = direction * speed;
        while (true)
        {
            yield return Yielders.FixedUpdate;
            transform.Rotate(0, 0, 1500 * Time.fixedDeltaTime);
            Vector3 position = transform.position;
            position += distance * Time.fixedDeltaTime;
            transform.position = position;
            if (IsOutOfCamera(1f, 1f))
            {
                break;
            }
        }
        DestroyEnemy();
    }
}
