/*
 * Holds the beam's two endpoints and copies them to the laser line renderer and a two-point edge
 * collider on each refresh, so the drawn beam and its hit area match.
 */
using UnityEngine;

public class Boss07LaserObject : MonoBehaviour
{
    public EdgeCollider2D edgeCollider2d;

    public LineRenderer lineRenderer;

    public LineRenderer lineRendererLaser;

    public Vector3 fromPosition;

    public Vector3 toPosition;

    public Vector2 scale;

    public float startSize = 0.4f;

    public float endSize = 0.5f;

    [Range(0, 1)]
    public float value = 1f;

    public void Start()
    {
        // Both lines draw on the enemy bullet sorting layer.
        lineRenderer.sortingLayerName = "BulletOfEnemy";
        lineRendererLaser.sortingLayerName = "BulletOfEnemy";
    }

    public void StartClearLaser()
    {
        fromPosition = Vector3.zero;
        toPosition = Vector3.zero;
        // Collapses both beam and collider to a zero-length segment at the origin.
        StartRefreshLaserAndCollider();
    }

    public void StartRefreshLaserAndCollider()
    {
        StartRefreshLaser();
        StartRefreshCollider();
    }

    public void StartRefreshLaser()
    {
        // Three points, with the middle one 90 percent of the way to the tip.
        lineRendererLaser.SetPositions(new Vector3[3] { fromPosition, Vector3.Lerp(fromPosition, toPosition, 0.9f), toPosition });
    }

    public void StartRefreshCollider()
    {
        // EdgeCollider2D points are in the collider's local space; the boss spawns each laser at
        // the origin.
        edgeCollider2d.points = new Vector2[2] { fromPosition, toPosition };
    }

    public void StartChangeLaserScale(float newScale)
    {
        lineRendererLaser.SetWidth(startSize * newScale, endSize * newScale);
    }
}
