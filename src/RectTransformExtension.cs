using UnityEngine;

public static class RectTransformExtension
{
    public static Vector3 GetCenter(this Transform rectTransform)
    {
        RectTransform tmp = (RectTransform)rectTransform;

        Vector3 _tmpCenter = new Vector3((tmp.offsetMin.x + tmp.offsetMax.x) / 2 / 100, (tmp.offsetMin.y + tmp.offsetMax.y) / 2 / 100,0);

        return tmp.position.MoveBy(_tmpCenter.x, _tmpCenter.y, 0);
    }
}
