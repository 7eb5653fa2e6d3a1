/*
 * Base for special pack entries; subclasses override SetData and Refresh, which do nothing here.
 */
using System;
using MonsterTrainer;
using UnityEngine;

public class ISpecialPackController : MonoBehaviour
{
	public System.Action<WSSpecialPack> onClickBuy;
	public System.Action onExpired;
	public virtual void SetData(SpecialPackUI uiInfo, WSSpecialPack specialPack, string price)
	{

	}

	public virtual void Refresh()
	{

	}
}
