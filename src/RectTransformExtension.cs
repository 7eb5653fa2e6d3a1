/*
 * Size, centre and child-clearing helpers for UI transforms. The Transform-typed methods cast to
 * RectTransform and throw for a plain Transform.
 */
using UnityEngine;

public static class RectTransformExtension
{
    public static Vector3 GetCenter(this Transform rectTransform)
    {
        RectTransform tmp = (RectTransform)rectTransform;

        // Takes the midpoint of the offsets divided by 100: offsetMin (-50, -20) and offsetMax
        // (150, 20) give (0.5, 0), which is then added to the world position.
        Vector3 _tmpCenter = new Vector3((tmp.offsetMin.x + tmp.offsetMax.x) / 2 / 100, (tmp.offsetMin.y + tmp.offsetMax.y) / 2 / 100,0);

        return tmp.position.MoveBy(_tmpCenter.x, _tmpCenter.y, 0);
    }

    public static float GetWidth(this Transform rectTransform)
    {
        return ((RectTransform)rectTransform).rect.width;
    }

    public static float GetHeight(this Transform rectTransform)
    {
        return ((RectTransform)rectTransform).rect.height;
    }

    public static Vector2 GetSize(this RectTransform rectTransform)
    {
        return rectTransform.rect.size;
    }

    public static void SetSize(this RectTransform rectTransform, Vector2 size)
    {
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
    }

    public static void SetHeight(this RectTransform rectTransform, float height)
    {
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    }

    public static void ClearChildren(this Transform transform)
    {
        // Destroy is deferred to the end of the frame, so the children stay in the hierarchy until
        // then.
        foreach (Transform child in transform)
        {
            Object.Destroy(child.gameObject);
        }
    }
}
