/*
 * Special pack entry whose click only invokes onClick, when one is set.
 */
using MonsterTrainer;
using UnityEngine;

public class OpenLuckyWheelPageController : ISpecialPackController
{
    public System.Action onClick;

    public void OnClick()
    {
        if (onClick != null)
        {
            onClick();
        }
    }
}
