/*
 * Shakes the view and plays the new-best sound. It uses its own shake controller when one is set,
 * and the gameplay manager's controller otherwise.
 */
using UnityEngine;

public class TextNewController : MonoBehaviour
{
    public ShakeController shakeController;
    public ShakeCameraInfo shakeCameraInfo;

    public void SetUpShake()
    {
        if (shakeCameraInfo.canShake)
        {
            if (shakeController == null)
            {
                GamePlayManager.instance.shakeController.SetUpShakeWorldPoint(shakeCameraInfo.timeShake, shakeCameraInfo.shakeIntensity);
            }
            else
            {
                shakeController.SetUpShakeWorldPoint(shakeCameraInfo.timeShake, shakeCameraInfo.shakeIntensity);
            }

        }

        // The sound plays even when shaking is off.
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.soundNewBest);
    }
}
