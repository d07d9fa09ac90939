using UnityEngine;

/// <summary>
/// The home icon of the menus; while it shows, the main menu's Quit leaves the game.
/// </summary>
public class MenuBack : MonoBehaviour
{
	public bool active;

	public void Show(bool show)
	{
		active = show;
		gameObject.SetActive(show);
	}
}
