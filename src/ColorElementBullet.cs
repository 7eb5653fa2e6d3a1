/*
 * Serializable bullet colours for fire, water and wood, defaulting to red, blue and green.
 */
using UnityEngine;

[System.Serializable]
public class ColorElementBullet
{
    public Color fire = Color.red;
    public Color water = Color.blue;
    public Color wood = Color.green;
}
