/*
 * Holds the figures of a score panel: Start reads the best classic score from GameSettings and
 * sets score to 1 with a placeholder rival, and UpdateText writes score to scoreText.
 */
using UnityEngine;

public class StatsPlate : MonoBehaviour 
{
	public CustomTextMesh scoreBestText;
	public CustomTextMesh scoreText;
	public CustomTextMesh levelText;
	public CustomTextMesh toBeatNameText;
	public CustomTextMesh toBeatScoreText;
	
	public int scoreBest = 0;
	public int score = 0;
	public int level = 0;
	
	public string toBeatName = "";
	public int toBeatScore = 0;

	void Start()
	{
		scoreBest = GameSettings.instance.GetScoreClassic();
		score = 1;
		toBeatName = "Unknown";
		toBeatScore = 0;
	}
	
	void UpdateText()
	{
		scoreText.SetText(score.ToString());
	}
}
