using UnityEngine;

namespace Extensions
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// Sets the object and every child under it active or inactive.
		/// </summary>
		public static void ActivateRecursively(this GameObject go, bool active)
		{
			go.SetActive(active);
			foreach (Transform child in go.transform)
			{
				child.gameObject.ActivateRecursively(active);
			}
		}
	}
}
