/*
 * Calls callbackProtect while an Enemy-tagged collider stays in this trigger, at most once every
 * 0.1 s; the first 0.1 s after Awake is also ignored.
 */
using UnityEngine;

public class ColliderCheckToProtectMountController : MonoBehaviour {
    public CircleCollider2D myCollider;
    public System.Action callbackProtect;
    float _time;
    void Awake()
    {
        _time = Time.time;
    }
    private void OnTriggerStay2D(Collider2D other)
    {
        if(Time.time - _time < 0.1f)
            return;
        
        if (other.CompareTag("Enemy"))
        {
            if (callbackProtect != null)
            {
                callbackProtect();
            }
            _time = Time.time;
        }
    }
}
