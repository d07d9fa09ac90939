using UnityEngine;
using System.Collections;

/// <summary>
/// A world plate of the world selector. buttons[0] is the world button (intValue = world number);
/// its Classic button opens the endless mode.
/// </summary>
public class MenuWorld : GuiComponent
{
	public MenuButton[] buttons;
	public GameObject padlock;
	public PadlockDestroyed padlockPrefab;
	public float unlockTime = 2.0f;

	public Color lightColor = Color.white;
	public float lightIntensity = 1.0f;
	public float lightRange = 10.0f;

	[HideInInspector]
	public PadlockDestroyed padlockDest;

	protected override void EvFadeIn()
	{
		UpdateLocks();
	}

	/// <summary>
	/// A world waiting for its unlock sequence keeps its padlock until Unlock.
	/// </summary>
	void UpdateLocks()
	{
		int world = buttons[0].intValue;
		bool worldLocked = world > GameSettings.instance.unlockedWorld || world == MenuManager.WorldUnlock;
		foreach (MenuButton button in buttons)
		{
			if (button.buttonType == ButtonType.Classic)
			{
				button.locked = worldLocked || !GameSettings.instance.IsEndlessUnlocked(world - 1);
			}
			else
			{
				button.locked = worldLocked;
			}
		}
		if (padlock)
		{
			padlock.SetActive(worldLocked);
		}
	}

	public void CreatePadlockDestroyed()
	{
		padlockDest = (PadlockDestroyed)Instantiate(padlockPrefab);
		padlockDest.transform.parent = transform;
		padlockDest.transform.position = padlock ? padlock.transform.position : transform.position;
	}

	public void Unlock()
	{
		StartCoroutine(UnlockC());
	}

	IEnumerator UnlockC()
	{
		if (padlock)
		{
			padlock.SetActive(false);
		}
		if (padlockDest && padlockDest.animation)
		{
			padlockDest.animation.Play();
		}
		yield return new WaitForSeconds(unlockTime);

		if (padlockDest)
		{
			Destroy(padlockDest.gameObject);
		}
		UpdateLocks();
		MenuManager.instance.UnlockSequenceFinish();
		MenuManager.instance.EnableInput(true);
	}
}
