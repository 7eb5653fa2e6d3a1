/*
 * Each frame, sets the particle start rotation from the particle transform's Euler angles.
 */
using UnityEngine;

public class Boss08BoomerangObject : MonoBehaviour
{
    public ParticleSystem systemParticle;
    
    public void Update()
    {
        float eulerAngleX = systemParticle.transform.eulerAngles.x;
        // For example, x of 30 gives -150 degrees when y is below 180, and -30 degrees otherwise.
        eulerAngleX = systemParticle.transform.eulerAngles.y < 180 ? eulerAngleX - 180 : -eulerAngleX;
        systemParticle.startRotation = eulerAngleX * Mathf.Deg2Rad;
    }
}
