/*
 * Shows a win or lose background and reveals up to three stars one by one. Install decides the
 * outcome once. DoActionShow waits 1.2 s and then shows one star every 0.3 s, or just waits 2 s
 * when there are no stars.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelStarController : MonoBehaviour
{
    public GameObject bgWin;
    public GameObject bgLose;
    public List<GameObject> listStar;

    private int numStar;

    private bool isInstalled;

    public void Install(bool _isWin, int _numStar)
    {
        if (!isInstalled)
        {
            // Anything other than a win with 1 to 3 stars is treated as a loss with zero stars;
            // for example, a win with 4 stars shows the lose background.
            if (_isWin && _numStar > 0 && _numStar <= 3)
            {
                bgWin.SetActive(true);
                bgLose.SetActive(false);
                numStar = _numStar;
                for (int i = 0; i < listStar.Count; i++)
                {
                    listStar[i].SetActive(false);
                }
            }
            else
            {
                bgWin.SetActive(false);
                bgLose.SetActive(true);
                numStar = 0;
                for (int i = 0; i < listStar.Count; i++)
                {
                    listStar[i].SetActive(false);
                }
            }
            isInstalled = true;
        }
    }

    public IEnumerator DoActionShow()
    {
        if (numStar <= 0)
        {
            yield return Yielders.Get(2f);
            yield break;
        }
        yield return Yielders.Get(1.2f);
        for (int i = 0; i < numStar; i++)
        {
            // listStar needs at least numStar entries.
            listStar[i].SetActive(true);
            yield return Yielders.Get(0.3f);
        }
        yield return null;
    }
}
