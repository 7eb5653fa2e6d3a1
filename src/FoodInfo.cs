/*
 * Food item data: its sprite and the experience it grants.
 */
using UnityEngine;

[System.Serializable]
public class FoodInfo {
	public Sprite sprite;
	public int expBonus;
}
