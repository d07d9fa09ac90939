/*
 * Wraps the game-services layer for leaderboards, achievements and player avatars, and keeps local
 * copies of them in PlayerPrefs as XML. Awake subscribes to the services' events, loads cached
 * high scores, achievements and the last player id, and creates the avatar folder. After
 * authentication, playerAuthenticated reposts local totals and merges achievements. When the
 * account has changed, it also records the new player, then requests scores. Scores that arrive
 * are merged into the highScores cache, and players seen there become friends whose avatars are
 * downloaded and saved to disk. SaveAll writes everything back when the object is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using System.IO;
using System.Collections;
using System.Text;
using System.Xml;
using System.Xml.Serialization;


public class GameCenterWrapper : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently awoken wrapper; the object survives scene loads.
	/// </summary>
	public	static GameCenterWrapper instance;
	/// <summary>
	/// Raised with a player id when that player's avatar has been downloaded, is already cached, or
	/// has fallen back to the copy on disk.
	/// </summary>
	public	static event Action<string>	EventLoadUserAvatarSuccess;
	/// <summary>
	/// Raised with a leaderboard id after a non-empty score batch for it has been merged into
	/// highScores.
	/// </summary>
	public	static event Action<string>	EventUpdateScoreToBeat;
	
	private	string						loadedHiscoresName;

	// last seen top score player id
	private	string							playerID;	
	/// <summary>
	/// Maps a category name to its cached scores; after a server merge the array is sorted highest
	/// first and holds at most 50 entries.
	/// </summary>
	private	Dictionary<string, HighScore[]>	highScores;
    public float systemVersion;
	private	bool							bannersEnabled;
	/// <summary>
	/// One instance reused by GetHiscoreToBeat, so each call that returns it overwrites the values
	/// a caller got earlier.
	/// </summary>
	private	HighScore						playerHighscore;
	
	// other GC-s
	private	string							m_strAvatarsPath;
	/// <summary>
	/// Players keyed by id: the current player, leaderboard entries and avatar callbacks all add
	/// records here.
	/// </summary>
	private	Dictionary<string, GCFriend>	m_vFriends						= new Dictionary<string,GCFriend>();
	private	List<string>					achievementsCompleted			= new List<string>();
	/// <summary>
	/// Texture cache filled only by GetPlayerPhoto and emptied by ReleaseAvatars.
	/// </summary>
	private	Dictionary<string, Texture2D>	m_vPlayersAvatars		 		= new Dictionary<string,Texture2D>();
	
	// GPG
	private	bool							achievementsMerged				= false;
	private	List<string>					gpgAchievements;
	
	// per-day forced avatar reloads handler
	private	bool							forceReloadAvatars				= false;

	private void Awake()
	{
		// These handlers are removed again in OnDestroy, so the static events keep no reference to
		// a destroyed wrapper.
		BrateZoGameServices.ScoresLoadedEvent	+= this.loadScoresSucceededAndroid;
		GPGManager.authenticationSucceededEvent	+= this.authenticationSucceededAndroid;
		GPGManager.loadPlayerCompletedEvent		+= this.EvLoadPlayerCompleted;
		
		m_strAvatarsPath = Application.persistentDataPath + "/Avatars";
		try
		{
			if( !Directory.Exists(m_strAvatarsPath) )
			{
				Directory.CreateDirectory(m_strAvatarsPath);
			}
		}
		catch( Exception ex )
		{
			Debug.LogWarning( "Nie udalo sie utworzyc katalogu " + m_strAvatarsPath + "\n" + ex.Message );
		}
		
		bannersEnabled	= false;
		instance		= this;
		DontDestroyOnLoad( this );

		//----------------------------
		playerID		= PlayerPrefsWrapper.GetStringSecure( "GC_PlayerID", string.Empty );
		
			playerHighscore	= new HighScore();
		achievementsMerged					= false;
		
		// NEW: only force reload avatars if per each 24 hours
		DateTime dateNow = System.DateTime.Now;
		// Packs the time as year, three-digit day of year and two-digit hour, e.g. day 5 at hour 7
		// ends in 00507; adding 24 to the stored value gives ...00531, which every hour of a later
		// day exceeds.
		string	strNowPostFix = dateNow.Year.ToString("d4") + dateNow.DayOfYear.ToString("d3") + dateNow.Hour.ToString("d2");
		int	nNowPostFix = 0;
		
            if (int.TryParse(strNowPostFix, out nNowPostFix))
            {
                int nLastPostFix = PlayerPrefsWrapper.GetIntSecure("AvatarsUpdateTime", 0);
                if (nNowPostFix >= nLastPostFix + 24)
                {

                    forceReloadAvatars = true;
                    PlayerPrefsWrapper.SetIntSecure("AvatarsUpdateTime", nNowPostFix);
                }
            }
		
		// Loading first fills every category from PlayerPrefs, using an empty array when nothing
		// is stored; SetupHighscores then only adds categories that are still missing.
		LoadHiscores();
			SetupHighscores();
			
		LoadAchievements();

	}

	private void OnDestroy() 
	{
		BrateZoGameServices.ScoresLoadedEvent -= this.loadScoresSucceededAndroid;
		GPGManager.authenticationSucceededEvent -= this.authenticationSucceededAndroid;
		GPGManager.loadPlayerCompletedEvent -= this.EvLoadPlayerCompleted;

		// Persists scores and achievements whenever the wrapper is destroyed.
		SaveAll();
	}

	public bool isAvailableAndAuthenticated()
	{
		return BrateZoGameServices.isAuthenticated;
	}
	
	public bool isGCChallengeAvailable()
	{	
		return false;
	}

	#region Checks
	/// <summary>
	/// Returns true in every case; when not yet authenticated it also asks the services singleton
	/// to Reinit.
	/// </summary>
	public bool checkGCLogged()
	{
		bool	result = false;
		
		result = true;
		
		if ( BrateZoGameServices.isAuthenticated == true )
		{
			result = true;
		}
		else
		{
			BrateZoGameServices.singleton.Reinit();
		}
		
		return result;
	}
	#endregion

	#region Reporting
	
	/// <summary>
	/// Maps a board name to its index; any name not listed yields 0, the same as the global board.
	/// </summary>
	private int getBoardNumber( string boardName )
	{
		int result = 0;
			if( boardName.Equals( "CK3_ScoreGlobal" ) )
			{
				result = 0;
			}
			else
			if( boardName.Equals( "CK3_CansKnocked" ) )
			{
				result = 1;
			}
			else
			if( boardName.Equals( "CK3_ScoreClassic1" ) )
			{
				result = 2;
			}
			else
			if( boardName.Equals( "CK3_ScoreClassic2" ) )
			{
				result = 3;
			}
			else
			if( boardName.Equals( "CK3_ScoreClassic3" ) )
			{
				result = 4;
			}
			else
			if( boardName.Equals( "CK3_ScoreClassic4" ) )
			{
				result = 5;
			}
			else
			if( boardName.Equals( "CK3_ScoreClassic5" ) )
			{
				result = 6;
			}
			else
			if( boardName.Equals( "CK3_ScoreClassic6" ) )
			{
				result = 7;
			}
			else
			if( boardName.Equals( "CK3_ScoreClassic7" ) )
			{
				result = 8;
			}
			else
			if( boardName.Equals( "CK3_ScoreClassic8" ) )
			{
				result = 9;
			}
			else
			if( boardName.Equals( "CK3_ScoreClassic9" ) )
			{
				result = 10;
			}
			else
			if( boardName.Equals( "CK3_ScoreClassic10" ) )
			{
				result = 11;
			}
			
		return result;
	}
	
	public void reportScore( int score, string boardName )
	{
		// Zero and negative scores are never posted.
		if(score > 0)
		{
			if( BrateZoGameServices.singleton != null )
				BrateZoGameServices.singleton.postScore(score, boardName);
		}
	}

	private bool IsAchievementCompleted(string name)
	{
		return achievementsCompleted.Contains(name);
	}

	/// <summary>
	/// Each name is sent only once per recorded completion; the local list makes repeat calls
	/// return early.
	/// </summary>
	public void reportAchievement( string name )
	{
            if ( IsAchievementCompleted(name) )
                return;

            BrateZoGameServices.singleton.setAchievement(name, false); 
            achievementsCompleted.Add( name);
	}
	
    public void reportAchievement(string name, float percent)
    {
        if ( IsAchievementCompleted( name ) )
            return;

        // A value of 100 or more is sent as 101 and marks the achievement completed; lower values
        // are sent as progress on every call and are not recorded.
        if ( percent >= 100 )
        {
            BrateZoGameServices.singleton.setAchievement(name, 101 );
            achievementsCompleted.Add(name);
        }
        else
            BrateZoGameServices.singleton.setAchievement(name, percent);

    }

	#endregion
	
	#region Compose
	
	public void showLeaderboards( string leaderboard_id )
	{
	    BrateZoGameServices.singleton.displayLeaderboard( leaderboard_id );
	}
	
	public void showAchievements()
	{
	    BrateZoGameServices.singleton.displayAchievements();
	}

	#endregion

	#region Challenges
	
	/// <summary>
	/// Returns true (nothing left to challenge) when the score is 0, when the stored challenge
	/// value for the board is at least the score, or when no friend still falls below it.
	/// </summary>
	public bool isChallengeSent( int score, string boardName )
	{
		bool result = false;
		if(score != 0)
		{
			int challengedScore = UnityEngine.PlayerPrefs.GetInt( "Challenge_" + boardName , 0);
			if( challengedScore >= score)
			{
				result = true;
			}else{
			 	
				List<string>	friends = getFriendsToChallenge( score, boardName );
				if( friends == null || friends.Count == 0 )
				{
					result = true;
				}
			}
		}
		else
		result = true;
		
		return result;
	}

	/// <summary>
	/// A friend qualifies unless the cached board holds their entry with a score at least as high;
	/// e.g. for 500, a friend at 600 is skipped, while one at 400 or one missing from the board is
	/// included.
	/// </summary>
	private	List<string>	getFriendsToChallenge( int score, string boardName )
	{
		List<string> result = new List<string>();

		HighScore[] scores = highScores[ boardName ];
		
		foreach( string strFriendID in m_vFriends.Keys )
		{
			bool	isBeatedByFriend = false;
			
			if( scores != null )
			{
				foreach( HighScore hScore in scores )
				{
					if( strFriendID == hScore.playerId )
					{
						if( hScore.score >= score )
						{
							isBeatedByFriend = true;
						}
						break;
					}
				}
			}
			
			if( !isBeatedByFriend )
			{
				result.Add( strFriendID );
			}
		}
		
		return result;
	}	

	public void challengeFriends( int score, int context, string boardName, string message )
	{
	}
	
	#endregion
	
	/// <summary>
	/// Only runs when authenticated; incoming scores are handled by loadScoresSucceededAndroid
	/// through ScoresLoadedEvent.
	/// </summary>
	public void retrieveScores()
	{
		if( BrateZoGameServices.isAuthenticated == true )
		{		
		    BrateZoGameServices.singleton.retrieveScores();
		}
	}
	
	public void getAchievements()
	{
	}

	#region Callbacks
	private	void authenticationSucceededAndroid( string player_id ) 
	{
		// An empty id counts as a failed login; the follow-up work runs half a second later
		// through playerAuthenticated.
		BrateZoGameServices.isAuthenticated	= ( player_id != string.Empty );
		Invoke( "playerAuthenticated", 0.5f );
	}
	
	private void EvLoadPlayerCompleted( GPGPlayerInfo playerInfo, string strError)
	{
		// A null player info, such as from a failed load, is ignored.
		if( playerInfo != null )
		{
			// The name given when the friend was first added is kept. Only the avatar URL is
			// updated.
			if( m_vFriends.ContainsKey( playerInfo.playerId ) )
			{
				m_vFriends[playerInfo.playerId].avatarUrl = playerInfo.avatarUrl;
			}
			else
			{
				m_vFriends.Add( playerInfo.playerId, new GCFriend(	playerInfo.playerId,
																playerInfo.name,
																playerInfo.avatarUrl
																) );
			}
			
			LoadAvatar( playerInfo.playerId, playerInfo.avatarUrl );
		}
	}
	// -------------------------------------------------------------------------
	// loading avatars
	// -------------------------------------------------------------------------
	public	void LoadAvatar( string strPlayerID, string strAvatarPath )
	{
		// Start loading the Userimage to our container Userarray
		if( !string.IsNullOrEmpty( strAvatarPath ) && !string.IsNullOrEmpty( strPlayerID ) )
		{
			// A cached texture only triggers the notification; otherwise the avatar is downloaded,
			// which stores it on the friend record and on disk but not in this cache.
			if( !m_vPlayersAvatars.ContainsKey( strPlayerID ) )
			{
				StartCoroutine( DownloadAvatar( strPlayerID, strAvatarPath ) );
			}
			else
			{
				// send avatar change notification
				FireEventLoadUserAvatarSuccess( strPlayerID );
			}
		}

	}
	
	protected	IEnumerator DownloadAvatar( string strPlayerID, string strAvatarPath )
	{
		// Yielding the request suspends the coroutine until the download finishes or fails.
		WWW www = new WWW( strAvatarPath );
		yield return www;
		
		float ElapsedTime = 0.0f;
		// If the image is not finished 
		while( !www.isDone )
		{
			// increment on time
			ElapsedTime += Time.deltaTime;
			// after 4 seconds we finish to waiting
			if ( ElapsedTime >= 4.0f ) break;
			yield return null;
		}
		
		// Check if the image has been successfully loaded; each read of www.texture makes a new texture
		Texture2D texture = string.IsNullOrEmpty( www.error ) ? www.texture : null;
		// Success needs a texture, a player id and an existing friend record; the raw bytes are
		// then saved as <id>.jpg in the avatar folder.
		if( texture && !string.IsNullOrEmpty( strPlayerID ) && m_vFriends.ContainsKey( strPlayerID ) )
		{
			// Show an image to our empty comtainer
			m_vFriends[ strPlayerID ].avatar = texture;
				
			string strImagePath = m_strAvatarsPath + "/" + strPlayerID + ".jpg";
				try
				{
					 m_vFriends[ strPlayerID ].avatarPath = strImagePath;
						File.WriteAllBytes( strImagePath, www.bytes );
				}
				catch( Exception ex )
				{
					Debug.LogWarning( "Nie udalo sie zapisac zdjecie gracza " + strImagePath + "\n" + ex.Message );
				}
			
			// send avatar change notification
			FireEventLoadUserAvatarSuccess( strPlayerID );
		}
		else
		{
			// On failure the friend gets whatever GetPlayerPhoto finds in the cache or on disk,
			// which may be null, and listeners are still notified.
			if( !string.IsNullOrEmpty( strPlayerID ) && m_vFriends.ContainsKey( strPlayerID ) )
			{
				m_vFriends[ strPlayerID ].avatar = GetPlayerPhoto( strPlayerID );
				
				// send avatar change notification
				FireEventLoadUserAvatarSuccess( strPlayerID );
			}
		}
	}
	
	protected void FireEventLoadUserAvatarSuccess( string strUserID )
	{
		// Skips raising the event when there are no subscribers.
		if( EventLoadUserAvatarSuccess != null )
		{
			EventLoadUserAvatarSuccess( strUserID );
		}
	}
	// -------------------------------------------------------------------------

	private void playerAuthenticated()
	{
		if( BrateZoGameServices.isAuthenticated == false )
			return;
			
		// Stops any repeat of this invoke that is still pending once login has been handled.
		CancelInvoke( "playerAuthenticated" );
		
		// report unreported scores
		BrateZoGameServices.singleton.postScore(GameSettings.instance.totalScore, GameSettings.gameIDPrefix + "ScoreGlobal");
		// Reposts the stored totals on every login so scores gained while offline reach the
		// boards.
		BrateZoGameServices.singleton.postScore(GameSettings.instance.statsCansKnocked, GameSettings.gameIDPrefix + "CansKnocked");
		for( int i = 0; i < GameSettings.instance.maxWorlds; ++ i )
		{
			int classicScore = GameSettings.instance.GetWorldScoreClassic( i );
			if (classicScore > 0)
			{
				string boardName = GameStatusSingleplayer.GetBoardName( i + 1 );
				BrateZoGameServices.singleton.postScore( classicScore, boardName );
			}
		}
		// eof unreported
		
		// if current player id is diferent than actual connected to google cloud - update scores and leadeboard
		if(playerID != BrateZoGameServices.singleton.getPlayerId() )
		{
			// On a change of account the local achievement list is saved and the categories are
			// ensured before the new id replaces the old one.
			if( achievementsCompleted == null )
				achievementsCompleted = new List<string>();
				
				SetObject("AchievementsCompleted", achievementsCompleted);

			SetupHighscores();
			
			playerID = BrateZoGameServices.singleton.getPlayerId();
			// Adds the signed-in player as a friend so their own avatar is fetched and their name
			// is known.
			if( !m_vFriends.ContainsKey( playerID ) )
			{
				GCFriend vPlayer = new GCFriend();
				vPlayer.id		 = playerID;
				vPlayer.alias	 = BrateZoGameServices.singleton.getPlayerName();
				vPlayer.avatarUrl= BrateZoGameServices.singleton.getPlayerAvatarUrl();
				vPlayer.avatarPath = string.Empty;
				m_vFriends.Add( playerID, vPlayer );
				LoadAvatar( playerID, vPlayer.avatarUrl );
			}
			PlayerPrefsWrapper.SetStringSecure("GC_PlayerID", playerID);
		}
		 
		mergeAchievements();
		retrieveScores();
	}
	
	public void RefreshScores()
	{
		if(isAvailableAndAuthenticated() == true)
			retrieveScores();
	}
	// -------------------------------------------------------------------------
	// highscores support
	// -------------------------------------------------------------------------
	private	void SetupHighscores()
	{
		// Ensures the global, cans and ten classic categories exist with empty arrays, leaving any
		// existing entries untouched.
		if( highScores == null )
			highScores = new Dictionary<string, HighScore[]>();
		
		string	strCategoryName;
		strCategoryName	= GameSettings.gameIDPrefix + "ScoreGlobal";
		if( !highScores.ContainsKey( strCategoryName ) )
		{
			highScores.Add( strCategoryName, new HighScore[ 0 ] );
		}
		
		strCategoryName	= GameSettings.gameIDPrefix + "CansKnocked";
		if( !highScores.ContainsKey( strCategoryName ) )
		{
			highScores.Add( strCategoryName, new HighScore[ 0 ] );
		}
		
		for( int i = 0; i < 10; ++i )
		{
			strCategoryName	= GameSettings.gameIDPrefix + "ScoreClassic" + ( i + 1 ).ToString();
			if( !highScores.ContainsKey( strCategoryName ) )
			{
				highScores.Add( strCategoryName, new HighScore[ 0 ] );
			}
		}
	}
    
	// -------------------------------------------------------------------------
	// PhotoGet callbacks
	// -------------------------------------------------------------------------
	private void profilePhotoLoaded( string path )
	{
		if( string.IsNullOrEmpty( path ) )
			return;
			
		// Rebuilds a player id from the file name by inserting a colon after each 'g' and then
		// each 'G', e.g. "g123.jpg" becomes "g:123"; the stored path has all colons removed.
		string playerId = Path.GetFileNameWithoutExtension( path ).Replace( "g", "g:" );
		playerId = Path.GetFileNameWithoutExtension( playerId ).Replace( "G", "G:" );

		if(m_vFriends.ContainsKey( playerId ) )
		{
			m_vFriends[ playerId ].avatarPath = path.Replace(":", string.Empty);
		}
		else
		{
			GCFriend p	= new GCFriend();
			p.id = playerId;
			p.avatarPath = path.Replace(":", string.Empty);
			m_vFriends.Add( playerId, p );	
		}
	}

	private void profilePhotoFailed( string error )
	{
	}
	// -------------------------------------------------------------------------	
	private void loadPlayerDataFailed( string data )
	{
	}

	private void loadScoresFailedAndroid( string leaderboardId, string error )
	{
		Debug.Log("loadScoresFailedAndroid: " + leaderboardId + " - " + error );
	}
	// -------------------------------------------------------------------------	
	private static int CompareHighscore( HighScore hscoreA, HighScore hscoreB )
	{
		// Sorts in descending order: for 300 against 200 it returns -1, so 300 comes first.
		if( hscoreA.score == hscoreB.score )
		{
			return 0;
		}
		return ( hscoreA.score < hscoreB.score ) ? 1 : -1;
	}
	
	private void retrieveScoresFailed( string data )
	{
	}
	
	private void loadScoresSucceededAndroid( string leaderboard_id, List<GPGScore> scoresData )
	{
		string strLeaderboardID = leaderboard_id;
		
		if( scoresData != null && scoresData.Count > 0 )
		{
			if( highScores == null )
				highScores = new Dictionary<string, HighScore[]>();
			
				List<HighScore>		vHighScores	= null;
			// get all highscores
			if( highScores.ContainsKey( strLeaderboardID ) )
			{
				HighScore[] arScores = highScores[ strLeaderboardID ];
				if( arScores != null && arScores.Length > 0 )
				{
					vHighScores	= new List<HighScore>( arScores );
				}
			}
			
			if( vHighScores == null )
			{
				vHighScores	= new List<HighScore>();
			}
			
			for( int i = 0; i < scoresData.Count; ++i )
			{
				HighScore hScore	= null;
				string	strPlayerID = scoresData[ i ].playerId;
				// update data if we can found existent playerID with higher score
				int	nFoundID = -1;
				// Finds the player's existing entry by exact id; when found, that same object is
				// updated in place.
				for( int j = 0; j < vHighScores.Count; ++j )
				{
					if( string.Compare( vHighScores[ j ].playerId, strPlayerID ) == 0)
					{
						nFoundID	= j;
						hScore 		= vHighScores[ nFoundID ];
						break;
					}
				}
				
				if( hScore == null )
				{
					hScore = new HighScore();
				}
				
				
				hScore.playerId		= strPlayerID;
				hScore.alias		= scoresData[i].displayName;
				// Server values are rounded to the nearest int.
				hScore.score 		= Mathf.RoundToInt( (float)scoresData[ i ].value );
							
						// if there is new frind, we need him info
						if( !m_vFriends.ContainsKey( strPlayerID ) )
						{
							GCFriend v		= new GCFriend();
							v.alias = scoresData[i].displayName;
							v.id = strPlayerID;
							m_vFriends.Add( strPlayerID, v );
							PlayGameServices.loadPlayer( strPlayerID );
						}
				
				if( nFoundID >= 0 )
				{
					vHighScores[ nFoundID ]	= hScore;
				}
				else
				{
					vHighScores.Add( hScore );
				}
			}
			
			if( vHighScores.Count > 0 )
			{
				vHighScores.Sort( CompareHighscore );
				int	nHighscoresCurrentLimit = 50;

				// Keeps the 50 highest after sorting; e.g. 48 cached plus 5 new gives 53, and the
				// 3 lowest are dropped.
				if( vHighScores.Count > nHighscoresCurrentLimit )
				{
					int nHiScoresRemoveCount = vHighScores.Count - nHighscoresCurrentLimit;
					vHighScores.RemoveRange( nHighscoresCurrentLimit, nHiScoresRemoveCount );
				}

				HighScore[]	arHighscores = vHighScores.ToArray();
				
				// add\update scores in current cache
				if( highScores.ContainsKey( strLeaderboardID ) )
				{
					highScores[ strLeaderboardID ]	= arHighscores;
				}
				else
				{
					highScores.Add( strLeaderboardID, arHighscores );
				}
            }
			
			// fire event that data has been updated
			if( EventUpdateScoreToBeat != null )
			{
				EventUpdateScoreToBeat( strLeaderboardID );
			}
		}
	}
	#endregion

	// reports connected player achievements
	public	void 	mergeAchievements()
	{
		// Makes the local list the union of both sides: server names are added locally, then local
		// names the server lacks are sent to it. All of this is skipped when the server returns no
		// achievements.
		if( BrateZoGameServices.isAuthenticated == true )
		{
			gpgAchievements = BrateZoGameServices.singleton.getAchievements();
			
			if(gpgAchievements != null && gpgAchievements.Count > 0)
			{
				List<string>	vOld = new List<string>();
				foreach(string strAch in gpgAchievements)
				{
					if( !achievementsCompleted.Contains( strAch ) )
					{
						achievementsCompleted.Add( strAch );
					}
					achievementsMerged	= true;
					vOld.Add( strAch );
				}
					
					foreach ( string strAch in achievementsCompleted )
					{
						if( !vOld.Contains( strAch ) )
						{
							 BrateZoGameServices.singleton.setAchievement( strAch, true );
						}
					}
			}
			// Runs after any authenticated merge, even when the server list was empty.
			Achievements.instance.ForceSendAchievements();
		}
	}

    public  void    login()
    {
    }
    
    private void OnApplicationPause(bool bPause)
	{
	}
    
    #region Save data
	public void SaveAll()
	{
		SaveHiscores();
		if( achievementsCompleted != null )
			SetObject("AchievementsCompleted", achievementsCompleted);
		// Flushes PlayerPrefs to storage after both writes.
		PlayerPrefs.Save();
	}
	#endregion
	
	#region Load save methods
	private void SaveHiscoreCat( string category )
	{		
		if( highScores.ContainsKey( category ) )
			SetObject( category, highScores[ category ] );
	}
	
	private void SaveHiscores()
	{
		if( highScores == null )
			return;
		
			SaveHiscoreCat( GameSettings.gameIDPrefix + "ScoreGlobal"	);
			SaveHiscoreCat( GameSettings.gameIDPrefix + "CansKnocked"	);
		for( int i = 0; i < 10; ++i )
			SaveHiscoreCat( GameSettings.gameIDPrefix + "ScoreClassic" + ( i + 1 ).ToString() );
	}
	
	private void LoadHiscoreCat( string category )
	{
		// A missing or unreadable entry becomes an empty array, so each category always ends up
		// present.
		HighScore[] scores = (HighScore[])GetObject( category, typeof( HighScore[] ) );
						
		if( scores == null )
			scores = new HighScore[ 0 ];
						
		if( highScores.ContainsKey( category ) )
			highScores[ category ] = scores;
		else
			highScores.Add( category, scores );
	}
	
	private void LoadHiscores()
	{
		if( highScores == null )
			highScores = new Dictionary<string, HighScore[]>();
		
			LoadHiscoreCat( GameSettings.gameIDPrefix + "ScoreGlobal" );
			LoadHiscoreCat( GameSettings.gameIDPrefix + "CansKnocked" );

		for( int i = 0; i < 10; ++i )
			LoadHiscoreCat( GameSettings.gameIDPrefix + "ScoreClassic" + ( i + 1 ).ToString() );
	}
	
			/// <summary>
			/// Walks from the lowest entry upward and stops at the first higher score held by
			/// another player; e.g. for [900 A, 700 B, 400 me] and 500 it returns B. If none is
			/// higher, as for 1000, the walk ends at the top, A at 900, and since 900 is below 1000
			/// the player's own entry with 1000 is returned. Returns null when not authenticated or
			/// on any exception.
			/// </summary>
			public	HighScore	GetHiscoreToBeat( string category, int score )
			{
				if( !BrateZoGameServices.isAuthenticated ) 
					return null;
				
				HighScore result		= null;
				string currentPlayerId	= BrateZoGameServices.singleton.getPlayerId();
				try
				{
					HighScore[]	scores	= null;
					
				if( highScores != null && highScores.ContainsKey( category ) )
					scores = highScores[ category ];


					if( scores != null && scores.Length > 0)
					{
						for( int i = scores.Length - 1; i >= 0; -- i )
						{
							result = scores[ i ];
							if( (	scores[ i ].score > score )
								&&
								(	scores[ i ].playerId != currentPlayerId	)
							)
							{
								break;
							}
						}
					}
					
					if( result == null && score > 0 || result != null && result.score < score )
					{
						if( playerHighscore == null )
						{
							playerHighscore	= new HighScore();
						}
							playerHighscore.alias	= BrateZoGameServices.singleton.getPlayerName();
							playerHighscore.score	= score;
							result	= playerHighscore;
					}
				}
				catch
				{
					result = null;
				}
				
				return result;
			}

	public	Texture2D	GetPlayerPhoto( string strPlayedID )
	{
		Texture2D		pResult = null;
		
		// Returns null for an empty id; for an id that is not a friend it requests a player load
		// and returns null.
		if(String.IsNullOrEmpty( strPlayedID ) )
			return null;
		
		if( m_vFriends.ContainsKey( strPlayedID ) )
		{
			if( m_vPlayersAvatars.ContainsKey( strPlayedID ) )
			{
					pResult = m_vPlayersAvatars[ strPlayedID ];
			}
			else
				if( File.Exists( m_vFriends[strPlayedID].avatarPath ) )
					{
						try
						{
							byte[]	vFileContent = File.ReadAllBytes( m_vFriends[strPlayedID].avatarPath );
							if( vFileContent != null )
							{
								// LoadImage replaces the 128x128 size with the image's own size,
								// and images narrower than 64 pixels are destroyed and not cached.
								pResult = new Texture2D( 128, 128, TextureFormat.ARGB32, false );
								pResult.LoadImage( vFileContent );
							}
							
							if( pResult != null && pResult.width < 64 )
							{
								Destroy( pResult );
								pResult	= null;
						 	}

							if( pResult != null )
							{
								m_vPlayersAvatars.Add( strPlayedID, pResult );
							}
						}
						catch( Exception ex )
						{
							Debug.LogWarning( "Nie udalo sie zaladowac zdjecie gracza " + strPlayedID + "\n" + ex.Message );
							return null;
						}
					}
		}
		else
		{
			PlayGameServices.loadPlayer( strPlayedID );
		}
		return pResult;
	}
	
	public	void	ReleasePhoto( string strPlayerID )
	{
	}
	
	public	void	ReleaseAvatars()
	{
		// Stops every coroutine on this object, including avatar downloads still in progress,
		// before clearing the cache.
		StopAllCoroutines();
		m_vPlayersAvatars.Clear();
	}

    private void LoadAchievements()
    {
        // A missing or unreadable entry gives an empty list, so the list is never null after
        // Awake.
        achievementsCompleted = (List<string>)GetObject("AchievementsCompleted", typeof(List<string>));
        if (achievementsCompleted == null)
        {
            achievementsCompleted = new List<string>();
        }
    }

    public void ResetAchievements()
    {
        // Clears the server, the in-memory list and the saved key together so they stay in step.
        BrateZoGameServices.singleton.resetAchievements();
        achievementsCompleted.Clear();
        PlayerPrefs.DeleteKey("AchievementsCompleted");
    }

	#endregion

	#region Static Serialization methods
	// Saving any object
	public static object GetObject( string name, Type type )
	{
		// An empty string marks no stored value, matching what SetObject writes for null.
		string data = PlayerPrefs.GetString(name, string.Empty);
		// No saved value
		if (data == string.Empty) return null;
		
		object result = null;
		try
		{
			XmlSerializer serializer = new XmlSerializer(type);
			XmlReaderSettings settings = new XmlReaderSettings();
			// Disables resolving external resources while reading the stored XML.
			settings.XmlResolver = null;
			using (StringReader reader = new StringReader(data))
			using (XmlReader xmlReader = XmlReader.Create(reader, settings))
				result = serializer.Deserialize(xmlReader);
		}
		catch
		{
			// Don't every do something about the exception
			result = null;
		}
		
		return result;
	}
	
	public static void SetObject(string name, object value)
	{
		// A null value is stored as an empty string; if serialization fails, the key is deleted
		// instead.
		string data = string.Empty;
		try
		{
			// Checking if there is a value for this object
			if (value != null)
			{
				XmlSerializer serializer = new XmlSerializer(value.GetType());
				using (MemoryStream stream = new MemoryStream())
				{
					serializer.Serialize(stream, value);
					
					// The serialized bytes are decoded as UTF-8 and cut at the first '<', which
					// drops anything before the XML, such as a byte-order mark.
					data = System.Text.Encoding.UTF8.GetString(stream.ToArray());
					int index = data.IndexOfAny(new char[] { '<' });
					if (index > 0)
						data = data.Remove(0, index);
				}
			}
			
			// Add new data
			PlayerPrefs.SetString(name, data);
		}
		catch// Whatever
		{
			if (PlayerPrefs.HasKey(name)) PlayerPrefs.DeleteKey(name);
		};
	}
	#endregion
	
	#region Log
	/// <summary>
	/// Calls to this method are removed at compile time unless ENABLE_LOGS is defined.
	/// </summary>
	[System.Diagnostics.Conditional("ENABLE_LOGS")]
	private static void Log( string message )
	{
	}
	#endregion
	
	#region Nested types
	public	class	GCAvatar
	{
		public	bool			refreshed;
		public	Texture2D	texture;
	}
	#endregion
}
