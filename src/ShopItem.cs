using UnityEngine;

/// <summary>
/// A ball power-up in the ball shop: its price in cans and the ball that replaces the selected one.
/// </summary>
[System.Serializable]
public class ShopItem
{
	public int cost;
	public GameObject prefab;
}
