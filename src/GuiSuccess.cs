using UnityEngine;

/// <summary>
/// The level success menu: when the level unlocked something, leaving it goes on to the
/// congratulations plate.
/// </summary>
public class GuiSuccess : GuiComponent
{
	public static bool unlocked = false;

	protected override void EvFadeIn()
	{
		GameStatusSingleplayer status = GameStatusSingleplayer.instance;
		unlocked = status.unlockedWorld >= 0 || status.unlockedBuyFull || status.unlockedOutOfCredits || status.unlockedComingSoon;
	}

	void EndSequence()
	{
		if (unlocked)
		{
			MenuManager.instance.SwitchToMenu(MenuManager.instance.congratulationsMenu);
		}
	}
}
