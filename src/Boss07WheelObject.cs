/*
 * The Generate context menu, which also works in edit mode, refills listBallHolder with seven new
 * child holders spaced evenly on a unit circle.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Boss07WheelObject : MonoBehaviour
{
    public List<Transform> listBallHolder;

    [ContextMenu("Generate")]
    public void StartGenegrate()
    {
        listBallHolder.Clear();
        
        Vector3 rootPosition = new Vector3(0, -1, 0);
        
        int totalBall = 7;
        for (int i = 0; i < totalBall; i++)
        {
            var holder = new GameObject("HoldBall (" + i + ")");
            holder.transform.SetParent(transform);

            // Holder i is (0,-1) turned by -i*360/7 degrees, so holder 0 sits straight below the
            // center and each next holder is about 51.4 degrees further clockwise.
            holder.transform.localPosition = Quaternion.Euler(0, 0, -i * 360f / totalBall) * rootPosition;
            listBallHolder.Add(holder.transform);
        }
    }
}
