/*
 * Shows and toggles one on/off setting: Start draws the stored state, a press flips it, and
 * ToggleOption saves it to PlayerPrefs, passes it to GameSettings and swaps the icons.
 */
using UnityEngine;

public enum OptionType { Sound, Music, iCloud }

/// <summary>
/// An on/off option on a button of the options menu; kept in PlayerPrefs.
/// </summary>
public class MenuOption : MonoBehaviour
{
	public OptionType type;
	public GameObject onIcon;
	public GameObject offIcon;

	void Start()
	{
		ShowState(IsOn());
	}

	void OnPressed()
	{
		ToggleOption(!IsOn());
	}

	public void ToggleOption(bool on)
	{
		PlayerPrefs.SetInt(Key(), on ? 1 : 0);
		switch (type)
		{
			case OptionType.Sound:	GameSettings.instance.EnableSound(on); break;
			case OptionType.Music:	GameSettings.instance.EnableMusic(on); break;
			case OptionType.iCloud:	GameSettings.instance.EnableICloud(on); break;
		}
		ShowState(on);
	}

	bool IsOn()
	{
		// When nothing is stored, sound and music count as on and iCloud as off.
		return PlayerPrefs.GetInt(Key(), type == OptionType.iCloud ? 0 : 1) != 0;
	}

	string Key()
	{
		switch (type)
		{
			case OptionType.Sound:	return "EnableSound";
			case OptionType.Music:	return "EnableMusic";
		}
		// Any type other than Sound and Music, that is iCloud, uses this key.
		return "EnableiCloud";
	}

	void ShowState(bool on)
	{
		if (onIcon) onIcon.SetActive(on);
		if (offIcon) offIcon.SetActive(!on);
	}
}
