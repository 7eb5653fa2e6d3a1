/*
 * Gun base that adds inspector settings for item drops: drop chance, droppable item types and drop
 * count.
 */
using UnityEngine;
using System.Collections.Generic;

public class GunCreateItemController : GunController {

	[Header("Item Drop Info")]
	[Range(0f, 1f)]
	public float itemDropRate;
	public List<ItemTypeDrop> listItemCanDrop;
	public RandomValue numItemCanDrop;

}
