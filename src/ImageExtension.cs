/*
 * Recursively sets the colour of every Image on a transform and all its descendants. A transform
 * without an Image is passed over, but its children are still visited.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ImageExtension 
{
    public static void SetColorAllImage(this Transform transform, Color color)
    {
        Image image = transform.GetComponent<Image>();
        if (image)
        {
            image.color = color;
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            SetColorAllImage(transform.GetChild(i), color);
        }
    }
}
