/*
 * Scales the object relative to the local scale it had when particleScale was first set, so
 * assignments don't compound: setting 3 and then 2 gives twice the original scale, not six times.
 */
using UnityEngine;

public class ParticleScaler : MonoBehaviour
{
    private bool hasSavedScale;
    private Vector3 originalScale;
    private float _particleScale = 1f;

    public float particleScale
    {
        get
        {
            return _particleScale;
        }
        set
        {
            if (!hasSavedScale)
            {
                originalScale = transform.localScale;
                hasSavedScale = true;
            }

            _particleScale = value;
            transform.localScale = originalScale * _particleScale;
        }
    }
}
