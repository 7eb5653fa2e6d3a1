/*
 * Tracks which way the object moved over each fixed step and stores it in direction. Tracking
 * starts on enable when checkOnAwake is set, and direction is reset to zero on disable.
 */
using UnityEngine;
using System.Collections;

public class DirectionInfo : MonoBehaviour {
    public Vector3 direction = Vector3.zero;
    public bool checkOnAwake = true;

    void OnEnable()
    {
        if (checkOnAwake)
            StartCoroutine(DoActionCheckDirection());
    }


    void OnDisable()
    {
        direction = Vector3.zero;
    }

    IEnumerator DoActionCheckDirection()
    {
        Vector3 _tmpLastPos = transform.position;
        while (true)
        {
            yield return Yielders.FixedUpdate;
            direction = (transform.position - _tmpLastPos);
            // Each axis moving beyond ±0.2 snaps to ±1, while smaller moves keep the raw delta: a
            // step of (0.5, 0.1, 2) gives (1, 0.1, 0).
            if (direction.x > 0.2f)
                direction.x = 1f;
            else if (direction.x < -0.2f)
                direction.x = -1f;
            if (direction.y > 0.2f)
                direction.y = 1f;
            else if (direction.y < -0.2f)
                direction.y = -1f;
         
            direction.z = 0;
            _tmpLastPos = transform.position;
        }
    }
}
