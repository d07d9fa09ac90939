using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Counters the achievements are judged by, and the achievements reached, sent through
/// GameCenterWrapper under their full name (GameSettings.gameIDPrefix + id).
/// </summary>
public class Achievements
{
	public static readonly Achievements instance = new Achievements();

	public int SpeedyNo;
	private List<string> m_vReported = new List<string>();

	// Kept in the saved stat, so a reset of the save starts it again from 0.
	public int CansKnocked
	{
		get { return GameSettings.instance.statsCansKnocked; }
		set { GameSettings.instance.statsCansKnocked = value; }
	}

	public void reportAchievement(string id)
	{
		string name = GameSettings.gameIDPrefix + id;
		if(!m_vReported.Contains(name))
			m_vReported.Add(name);
		if(GameCenterWrapper.instance)
			GameCenterWrapper.instance.reportAchievement(name);
	}

	public void Save()
	{
		PlayerPrefs.Save();
	}

	// Sends again what was reached this run (signed-in callers only): an unlock made while signed out
	// never reached the service.
	public void ForceSendAchievements()
	{
		foreach(string name in m_vReported)
			BrateZoGameServices.singleton.setAchievement(name, false);
	}
}
