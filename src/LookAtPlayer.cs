/*
 * Turns this object about Z every frame so that its local up axis points at the mount controller,
 * whose transform is fetched each time the object is enabled.
 */
using UnityEngine;

public class LookAtPlayer : MonoBehaviour
{
    private Transform target;
    private void OnEnable()
    {
        target = GamePlayManager.instance.playerManager.mountController.transform;
    }
    private void Update()
    {
        if (target != null)
        {
            Vector2 _direction = new Vector2(target.position.x - transform.position.x, target.position.y - transform.position.y);
            // Vector2.Angle is unsigned (0 to 180), so the sign of x restores the side; target
            // above gives 180 and z = 360, target below gives z = 180, target to the right gives
            // +90 and z = 270, all pointing local up at it.
            float angle = Vector2.Angle(_direction, Vector2.down);

            if (_direction.x < 0)
            {
                angle = -angle;
            }


            transform.eulerAngles = new Vector3(0, 0, 180 + angle);
        }
    }
}
