/*
 * Scrolls banner objects downward without end, moving each one that leaves the camera bottom to
 * just above the topmost banner. On enable it deactivates itself when the camera width-to-height
 * ratio is 0.65 or less; otherwise it starts moving at speedNormal. While it runs,
 * BackgroundManager tweens currentSpeed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Control banner in background
public class BannerController : MonoBehaviour
{
    public Vector2 sizeOfBg = new Vector2(7.68f, 10.24f);
    public List<GameObject> banners = null;

    public float speedNormal = 3f;
    public float speedFightBoss = 1.5f;
    public float speedAfterFightBoss = 15f;

    public float currentSpeed { get; set; }

    private void OnEnable()
    {
        float _ratioCam = Constant.SizeOfCamera().x / Constant.SizeOfCamera().y;

        if (_ratioCam <= 0.65f)
        {
            gameObject.SetActive(false);
            return;
        }

        currentSpeed = speedNormal;
        StartCoroutine(DoActionMove());
    }

    private IEnumerator DoActionMove()
    {
        // The camera position is read once, when the loop starts, so later camera movement is not
        // tracked.
        Vector3 _posCam = Camera.main.transform.position;

        while (true)
        {
            yield return null;

            // At least two banners are needed; with fewer, the loop only waits frames.
            if (banners != null && banners.Count > 1)
            {
                // Find last object
                GameObject lastObj = banners[0];
                // The topmost banner is found before this frame's move. A recycled banner is
                // placed relative to it: with a height of 10.24, it lands 10.24 above the top one.
                for (int i = 0; i < banners.Count; ++i)
                {
                    Vector3 pos = banners[i].transform.position;
                    if (lastObj.transform.position.y < pos.y)
                    {
                        lastObj = banners[i];
                    }
                }

                for (int i = 0; i < banners.Count; ++i)
                {
                    Vector3 pos = banners[i].transform.position;
                    pos.y -= (currentSpeed * Time.deltaTime);
                    banners[i].transform.position = pos;
                }

                for (int i = 0; i < banners.Count; ++i)
                {
                    Vector3 pos = banners[i].transform.position;
                    // A banner is recycled once its top edge reaches or passes the camera's bottom
                    // edge.
                    if (pos.y + sizeOfBg.y / 2f <= _posCam.y - Constant.SizeOfCamera().y / 2f)
                    {
                        pos.y = lastObj.transform.position.y + sizeOfBg.y;
                        banners[i].transform.position = pos;
                    }
                }
            }
        }
    }
}
