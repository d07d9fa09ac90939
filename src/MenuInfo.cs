/*
 * Fills the stats panel on each fade-in: stars out of 546, total score, speedy count out of 182,
 * the challenge button and the rival score to beat on the global leaderboard with its avatar. A
 * subscription made in Awake refreshes the rival while the panel is active.
 */
using UnityEngine;

public class MenuInfo: GuiComponent
{
	public CustomTextMesh collectedStars;
	public CustomTextMesh totalScore;
	public MenuButton challengeButton;
	public CustomTextMesh scoreToBeatNick;
    public CustomTextMesh scoreToBeatValue;
    public Texture2D scoreToBeatDefaultTexture;
    public Renderer scoreToBeatAvatar;
    public CustomTextMesh speedyValue;
    public IDNews iDNews;
    private LocalizationTextMesh scoreToBeatNickLocText = null;

    protected override void Awake()
	{
		base.Awake();
		scoreToBeatValue.text = string.Empty;
		scoreToBeatNick.text = string.Empty;
		// The subscription is made only when the nick field exists; OnDestroy removes it either
		// way.
		if (scoreToBeatNick != null) {
			scoreToBeatNickLocText = scoreToBeatNick.gameObject.GetComponent<LocalizationTextMesh>();
			GameCenterWrapper.EventUpdateScoreToBeat += EvUpdateScoreToBeat;
        }
    }
    
	protected override void OnDestroy()
	{
		GameCenterWrapper.EventUpdateScoreToBeat -= EvUpdateScoreToBeat;
		base.OnDestroy();
    }

    protected override void EvFadeIn()
	{
		if (iDNews)
		{
			iDNews.DisableIconAnim();
		}
		if(collectedStars)
		{
			// Stats are recalculated before totalStars is read.
			GameSettings.instance.RecalcStats();
			collectedStars.text = GameSettings.instance.totalStars + "/546";
		}
		int newScoreValue = GameSettings.instance.totalScore;
		if(totalScore)
		{
			totalScore.text = newScoreValue.ToString();
		}
		// Same category string that EvUpdateScoreToBeat filters on.
		string gcID = GameSettings.gameIDPrefix + "ScoreGlobal";
		// Hidden when challenges are unavailable, the button is locked, the score is 0 or less, or
		// a challenge was already sent for this score.
		if(!GameCenterWrapper.instance.isGCChallengeAvailable() 
		   || challengeButton.locked 
		   || newScoreValue <= 0
		   || GameCenterWrapper.instance.isChallengeSent(newScoreValue,gcID))
		{
			challengeButton.gameObject.SetActive(false);
		}
		else
		{
			challengeButton.gameObject.SetActive(true);
		}

		speedyValue.text = GameSettings.instance.GetSpeedyCount() + "/182";

		HighScore toBeat = GameCenterWrapper.instance.GetHiscoreToBeat(gcID,newScoreValue);
		if(toBeat!=null)
		{
			UpdateToBeatPhoto(toBeat.playerId);
			scoreToBeatNick.text = toBeat.alias;
			scoreToBeatValue.text = toBeat.score.ToString();
			if (scoreToBeatNickLocText != null) {
				scoreToBeatNickLocText.SetForced(true);
				scoreToBeatNickLocText.UpdateCharacterSize();
			}
		}
		else
		{
			// With no rival, the label goes back to its localized text, the value is cleared and
			// the default avatar is shown.
			if (scoreToBeatNickLocText != null) {
				scoreToBeatNickLocText.SetForced(false);
				scoreToBeatNickLocText.ResetText();
            }
			scoreToBeatValue.text = string.Empty;
            scoreToBeatAvatar.material.mainTexture = scoreToBeatDefaultTexture;
        }
    }

	/// <summary>
	/// Uses the default texture while no photo for the player is available.
	/// </summary>
	public void UpdateToBeatPhoto(string id)
	{
		Texture2D texture = GameCenterWrapper.instance.GetPlayerPhoto(id);
		if (texture)
		{
			scoreToBeatAvatar.material.mainTexture = texture;
		}
		else
		{
            scoreToBeatAvatar.material.mainTexture = scoreToBeatDefaultTexture;
        }
    }

	private void EvUpdateScoreToBeat(string category)
	{
		// Reacts only while active and only for the global category; unlike EvFadeIn, it leaves
		// the display unchanged when no rival is found.
		if(gameObject.activeSelf && category == GameSettings.gameIDPrefix + "ScoreGlobal")
		{
			HighScore toBeat = GameCenterWrapper.instance.GetHiscoreToBeat(GameSettings.gameIDPrefix + "ScoreGlobal",GameSettings.instance.totalScore);
			if(toBeat!=null)
			{
				UpdateToBeatPhoto(toBeat.playerId);
				scoreToBeatNick.text = toBeat.alias;
				scoreToBeatValue.text = toBeat.score.ToString();
				if (scoreToBeatNickLocText != null) {
					scoreToBeatNickLocText.SetForced(true);
					scoreToBeatNickLocText.UpdateCharacterSize();
				}
			}
		}
	}
}
