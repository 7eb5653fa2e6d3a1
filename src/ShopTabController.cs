/*
 * Base for shop tabs: each virtual method is empty or reports zero notices, so subclasses override
 * what they need, and the two actions let a tab signal a refresh timeout or a free-egg change.
 */
using UnityEngine;
using System;

public class ShopTabController : MonoBehaviour
{
    public Action onRefreshTimeOut;
    public Action onFreeEggStatusChanged;
    public virtual void RefreshList()
    {
    }
	
    public virtual void InitBasicData()
    {
    }
	
    public virtual void InitCountdownData()
    {
    }

    public virtual int NumberOfRedNotice()
    {
        return 0;
    }

    public virtual int NumberOfGreenNotice()
    {
        int value = 0;

        return value;
    }

}
