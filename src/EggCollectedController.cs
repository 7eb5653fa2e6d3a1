/*
 * Shows a collected egg entry: Set dims the image to half alpha and reveals the quantity panel
 * when the egg is full, or restores full opacity and hides that panel otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class EggCollectedController : MonoBehaviour
{
    #region Setup

    public Image image;
    public GameObject panelQuantityInfo;

    #endregion

    private void Awake()
    {
        // The quantity panel stays hidden until Set is called with true.
        panelQuantityInfo.SetActive(false);
    }

    public void Set(bool _isFull)
    {
        if (_isFull)
        {
            Color color = image.color;
            color.a = 0.5f;
            image.color = color;

            panelQuantityInfo.SetActive(true);
        }
        else
        {
            Color color = image.color;
            color.a = 1f;
            image.color = color;

            panelQuantityInfo.SetActive(false);
        }
    }
}
