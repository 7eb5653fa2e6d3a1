/*
 * Relays OnSummon and OnShoot calls to whatever delegates are assigned; Boss02Controller.Start
 * assigns them, and unassigned callbacks are ignored.
 */
using UnityEngine;

public class Boss02ControllerAnimatorEvents : MonoBehaviour
{
    public System.Action callbackOnSummon;
    public System.Action callbackOnShoot;

    public void OnSummon()
    {
        if (callbackOnSummon != null)
        {
            callbackOnSummon();
        }
    }

    public void OnShoot()
    {
        if (callbackOnShoot != null)
        {
            callbackOnShoot();
        }
    }
}
