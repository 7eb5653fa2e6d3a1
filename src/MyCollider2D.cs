/*
 * Tests axis-aligned overlap between this object's rect, placed at its world position with z
 * dropped, and another rect. That is either another collider's rect at its position, or a
 * caller-supplied rect at any object's position; Constant.IsOverLap does the geometry.
 */
using UnityEngine;

public class MyCollider2D : MonoBehaviour
{
    public Rect rect;

    public bool IsOverLap(MyCollider2D _colliderOther)
    {
        return Constant.IsOverLap(new Vector2(transform.position.x, transform.position.y),
            rect,
            new Vector2(_colliderOther.transform.position.x, _colliderOther.transform.position.y),
            _colliderOther.rect);
    }

    public bool IsOverLap(GameObject _other, Rect _rect)
    {
        return Constant.IsOverLap(new Vector2(transform.position.x, transform.position.y),
            rect,
            new Vector2(_other.transform.position.x, _other.transform.position.y),
            _rect);
    }
}
