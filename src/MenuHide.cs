/*
 * Deactivates its GameObject on Start, hiding it once the scene runs.
 */
using UnityEngine;

public class MenuHide: MonoBehaviour
{
	void Start()
	{
		gameObject.SetActive(false);
	}
}
