/*
 * Forwards a Shot call to the linked Monster05Controller's ShotAround.
 */
using UnityEngine;

public class Monster05AnimatorEventTrigger : MonoBehaviour
{
    public Monster05Controller monster05;

    public void Shot()
    {
        monster05.ShotAround();
    }
}
