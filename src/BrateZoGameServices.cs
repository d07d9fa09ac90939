/*
 * Wraps the Prime31 PlayGameServices plugin in one persistent MonoBehaviour: game-side keys such
 * as "CK3_G1" are mapped to service IDs, and achievement, leaderboard and player calls are
 * forwarded only while isAuthenticated is true. Start builds forward and inverse lookup tables,
 * subscribes to GPGManager callbacks, then calls Init, which initializes the plugin and tries
 * silent sign-in if an earlier Authenticate set a PlayerPrefs flag. The authentication callbacks
 * set isAuthenticated and raise ShowGooglePlusIconsEvent with its negation. Scores are loaded one
 * leaderboard at a time: each load callback calls requestScores for the next index, and
 * ScoresLoadedEvent reports each non-empty result. getAchievements fills gpgAchievementsDict, the
 * cache that setAchievement(string, float) needs to compute step increments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

// Call singleton functions from outside this class for PlayGameServices
public class BrateZoGameServices:MonoBehaviourGUI
{
	/// <summary>
	/// Raised by EvLoadScoresSucceeded with the game-side key of the leaderboard being loaded, for
	/// example "CK3_ScoreGlobal", and only for a non-empty score list.
	/// </summary>
	public static event Action<string, List<GPGScore>> ScoresLoadedEvent;

	/// <summary>
	/// The argument is true when the player ends up signed out (failed sign-in, sign-out, or
	/// success with an empty player id) and false when signed in.
	/// </summary>
	public static event Action<bool> ShowGooglePlusIconsEvent;

	public static BrateZoGameServices singleton = null;

	/// <summary>
	/// The property only forwards to the public field below, so writing either one has the same
	/// effect; every service call in this class checks it first.
	/// </summary>
	public static bool isAuthenticated
	{
		get { return isAuthenticated_local; }
		set { isAuthenticated_local = value; }
	}

	public static bool isAuthenticated_local = false;

	/// <summary>
	/// Forward tables map a game key to a service ID; the Inv tables below map back. They are built
	/// with Add, so two keys sharing one service ID would throw in Start.
	/// </summary>
	Dictionary<string,string> achievementDict;
	Dictionary<string,string> incrementAchievementDict;
	Dictionary<string,string> leaderboardDict;

	Dictionary<string,string> achievementInvDict;
	Dictionary<string,string> incrementAchievementInvDict;
	Dictionary<string,string> leaderboardInvDict;

	/// <summary>
	/// Achievement metadata keyed by service ID; only getAchievements fills it, and
	/// setAchievement(string, float) reads and overwrites completedSteps here, so no increment is
	/// sent before getAchievements has run.
	/// </summary>
	Dictionary<string,GPGAchievementMetadata> gpgAchievementsDict;
	List<GPGAchievementMetadata> 			 gpgAchievements;
	/// <summary>
	/// Service IDs of leaderboardDict in its enumeration order; requestScores walks this list by
	/// requestedLeaderboardIdx.
	/// </summary>
	List<string>							leaderboards;
	/// <summary>
	/// 0 means no score-load chain is running; otherwise it is the index of the next leaderboard to
	/// request, so it stays above 0 while a load is pending.
	/// </summary>
	int										requestedLeaderboardIdx;
	/// <summary>
	/// Game key of the leaderboard whose load is pending; passed to ScoresLoadedEvent when its
	/// scores arrive.
	/// </summary>
	string 									requestedLeaderboardName;
	public MenuButton						requestedButton;

	/// <summary>
	/// Set by Init after its first run, even if plugin init threw; Authenticate does nothing until
	/// it is true.
	/// </summary>
	bool initialized;

	void Start()
	{
		if( singleton == null )
		{
			singleton = this;
			isAuthenticated = false;
			// The object survives scene loads; a copy created by a later scene reaches the else
			// branch and destroys itself before subscribing to any event.
			DontDestroyOnLoad(gameObject);			
			requestedButton = null;
			requestedLeaderboardIdx = 0;
			initialized = false;
		}
		else
		{
			Destroy(gameObject);
			return;
		}

		gpgAchievementsDict = new Dictionary<string,GPGAchievementMetadata>();

		// Stepped achievements, driven by setAchievement(string, float).
		incrementAchievementDict = new Dictionary<string, string>
			{
				{"CK3_S1", "CgkIrcL8kLgWEAIQAQ"},
				{"CK3_S2", "CgkIrcL8kLgWEAIQAg"},
				{"CK3_S3", "CgkIrcL8kLgWEAIQAw"},
				{"CK3_D1", "CgkIrcL8kLgWEAIQBA"},
				{"CK3_D2", "CgkIrcL8kLgWEAIQBQ"},
				{"CK3_D3", "CgkIrcL8kLgWEAIQBg"},
				{"CK3_E1", "CgkIrcL8kLgWEAIQDg"},
				{"CK3_E2", "CgkIrcL8kLgWEAIQDw"},
				{"CK3_E3", "CgkIrcL8kLgWEAIQEA"},
				{"CK3_B1", "CgkIrcL8kLgWEAIQEQ"},
				{"CK3_B2", "CgkIrcL8kLgWEAIQEg"},
				{"CK3_B3", "CgkIrcL8kLgWEAIQEw"},
				{"CK3_B4", "CgkIrcL8kLgWEAIQFA"},
				{"CK3_B5", "CgkIrcL8kLgWEAIQPw"},
				{"CK3_B6", "CgkIrcL8kLgWEAIQFg"},
				{"CK3_PS1", "CgkIrcL8kLgWEAIQFw"},
				{"CK3_PS2", "CgkIrcL8kLgWEAIQGA"},
				{"CK3_PS3", "CgkIrcL8kLgWEAIQGQ"},
				{"CK3_PS4", "CgkIrcL8kLgWEAIQGg"},
				{"CK3_PS5", "CgkIrcL8kLgWEAIQGw"},
				{"CK3_TX1", "CgkIrcL8kLgWEAIQHA"},
				{"CK3_TX2", "CgkIrcL8kLgWEAIQHQ"},
				{"CK3_M1", "CgkIrcL8kLgWEAIQHg"},
				{"CK3_SG1", "CgkIrcL8kLgWEAIQNA"},
				{"CK3_SG2", "CgkIrcL8kLgWEAIQQA"},
				
			};

        incrementAchievementInvDict = new Dictionary<string,string>();
        foreach (KeyValuePair<string,string> pair in incrementAchievementDict)
		{
            incrementAchievementInvDict.Add(pair.Value,pair.Key);
        }

		// One-shot achievements, unlocked by setAchievement(string, bool).
		achievementDict = new Dictionary<string, string>
			{
				{"CK3_FP1", "CgkIrcL8kLgWEAIQHw"},
				{"CK3_FP2", "CgkIrcL8kLgWEAIQIA"},
				{"CK3_FP3", "CgkIrcL8kLgWEAIQIQ"},
				{"CK3_FP4", "CgkIrcL8kLgWEAIQIg"},
				{"CK3_FP5", "CgkIrcL8kLgWEAIQPg"},
				{"CK3_FP6", "CgkIrcL8kLgWEAIQQw"},
				{"CK3_FP7", "CgkIrcL8kLgWEAIQRA"},
				{"CK3_FP8", "CgkIrcL8kLgWEAIQRQ"},
				{"CK3_FP9", "CgkIrcL8kLgWEAIQUw"},
                {"CK3_G1", "CgkIrcL8kLgWEAIQJg"},
                {"CK3_G2", "CgkIrcL8kLgWEAIQJw"},
                {"CK3_G3", "CgkIrcL8kLgWEAIQKA"},
                {"CK3_G4", "CgkIrcL8kLgWEAIQKQ"},
                {"CK3_G5", "CgkIrcL8kLgWEAIQKg"},
                {"CK3_G6", "CgkIrcL8kLgWEAIQKw"},
                {"CK3_G7", "CgkIrcL8kLgWEAIQLA"},
                {"CK3_G8", "CgkIrcL8kLgWEAIQLQ"},
                {"CK3_G9", "CgkIrcL8kLgWEAIQLg"},
				{"CK3_TW1", "CgkIrcL8kLgWEAIQLw"},
				{"CK3_FB1", "CgkIrcL8kLgWEAIQMA"},
				{"CK3_TB1", "CgkIrcL8kLgWEAIQMg"},
                {"CK3_PS6", "CgkIrcL8kLgWEAIQMw"},
				{"CK3_ER1", "CgkIrcL8kLgWEAIQNg"},
				{"CK3_EL1", "CgkIrcL8kLgWEAIQNw"},
                {"CK3_EL2", "CgkIrcL8kLgWEAIQPA"},
                {"CK3_EL3", "CgkIrcL8kLgWEAIQPQ"},
				{"CK3_EM1", "CgkIrcL8kLgWEAIQOA"},
				{"CK3_EM2", "CgkIrcL8kLgWEAIQOQ"},
				{"CK3_EM3", "CgkIrcL8kLgWEAIQOw"}
				
			};

        achievementInvDict = new Dictionary<string,string>();
        foreach (KeyValuePair<string,string> pair in achievementDict)
		{
            achievementInvDict.Add(pair.Value,pair.Key);
        }

		// Keys accepted by postScore and displayLeaderboard.
		leaderboardDict = new Dictionary<string, string>
			{
				{"CK3_ScoreGlobal", "CgkIrcL8kLgWEAIQSA"},
				{"CK3_CansKnocked", "CgkIrcL8kLgWEAIQSQ"},
				{"CK3_ScoreClassic1", "CgkIrcL8kLgWEAIQSg"},
				{"CK3_ScoreClassic2", "CgkIrcL8kLgWEAIQSw"},
				{"CK3_ScoreClassic3", "CgkIrcL8kLgWEAIQTA"},
				{"CK3_ScoreClassic4", "CgkIrcL8kLgWEAIQTQ"},
				{"CK3_ScoreClassic5", "CgkIrcL8kLgWEAIQTg"},
				{"CK3_ScoreClassic6", "CgkIrcL8kLgWEAIQTw"},
				{"CK3_ScoreClassic7", "CgkIrcL8kLgWEAIQUA"},
				{"CK3_ScoreClassic8", "CgkIrcL8kLgWEAIQUQ"},
				{"CK3_ScoreClassic9", "CgkIrcL8kLgWEAIQUg"}
			};

		leaderboardInvDict = new Dictionary<string,string>();
		leaderboards = new List<string>();

		// One pass fills both the inverse table and the ordered list that requestScores walks.
		foreach (KeyValuePair<string,string> pair in leaderboardDict)
		{
			leaderboardInvDict.Add(pair.Value,pair.Key);
			leaderboards.Add(pair.Value);
		}

		// Listen for all events
		GPGManager.authenticationSucceededEvent += EvauthenticationSucceeded;
		GPGManager.authenticationFailedEvent += EvAuthenticationFailed;
		GPGManager.unlockAchievementFailedEvent += EvUnlockAchievementFailed;
		GPGManager.incrementAchievementFailedEvent += EvIncrementAchievementFailed;
        GPGManager.submitScoreSucceededEvent += EvSubmitScoreSucceeded;
        GPGManager.submitScoreFailedEvent += EvSubmitScoreFailed;
        GPGManager.loadScoresSucceededEvent += EvLoadScoresSucceeded;
        GPGManager.loadScoresFailedEvent += EvLoadScoresFailed;

		Init();
	}

	/// <summary>
	/// Plugin init runs only once; silent sign-in is attempted only if GPGAuthenticated is nonzero,
	/// which Authenticate sets, so a player who never asked to sign in gets no automatic attempt.
	/// </summary>
	public void Init() {
		if (!initialized ) {
			try {
				PlayGameServices.init("YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com", true, true, false);
				PlayGameServices.enableDebugLog(false);

				if(PlayerPrefs.GetInt("GPGAuthenticated", 0) != 0) {
					PlayGameServices.attemptSilentAuthentication();
				}
			}
			catch(System.SystemException e){
				
			}
		}

		initialized = true;
	}

	// External functions...

	public void Authenticate()
	{
		// The outcome arrives later through EvauthenticationSucceeded or EvAuthenticationFailed,
		// not from this call.
		if (initialized && !isAuthenticated) {
			try {
				PlayGameServices.authenticate();
			}
			catch(System.SystemException e){
				
			}
		}
		
		// The flag is set on the first request whatever its outcome, so the next Init tries silent
		// sign-in; the event through FlurryWrapper is logged only that first time.
		if(PlayerPrefs.GetInt("GPGAuthenticated", 0) == 0) {
			PlayerPrefs.SetInt ("GPGAuthenticated", 1);
			FlurryWrapper.logEvent ("GPG Authenticated");
		}
	}
	
	/// <summary>
	/// With no network a localized toast (ID_SYS_002) is shown instead of starting sign-in.
	/// </summary>
	public void Reinit() {
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			Authenticate ();
		} else {
			EtceteraAndroid.showToast (LocalizationManager.singleton.GetText ("ID_SYS_002"), true);
		}
	}
		
	public void signOut()
	{
		if( isAuthenticated )
		{
			// Local state and the icon event change before the plugin call, so listeners update
			// even if signOut throws.
			isAuthenticated = false;
			if(ShowGooglePlusIconsEvent != null) {
				ShowGooglePlusIconsEvent(true);
			}

			try {
				PlayGameServices.signOut();
			}
			catch(System.SystemException e){

			}
			
			if(PlayerPrefs.GetInt("GPGSignedOut", 0) == 0) {
				PlayerPrefs.SetInt ("GPGSignedOut", 1);
				FlurryWrapper.logEvent ("GPG Signed Out");
			}
		}
	}
	
	void OnDestroy()
	{
		GPGManager.authenticationSucceededEvent -= EvauthenticationSucceeded;
		GPGManager.authenticationFailedEvent -= EvAuthenticationFailed;
		GPGManager.unlockAchievementFailedEvent  -= EvUnlockAchievementFailed;
		GPGManager.incrementAchievementFailedEvent -= EvIncrementAchievementFailed;
		GPGManager.submitScoreSucceededEvent -= EvSubmitScoreSucceeded;
		GPGManager.submitScoreFailedEvent -= EvSubmitScoreFailed;
		GPGManager.loadScoresSucceededEvent -= EvLoadScoresSucceeded;
		GPGManager.loadScoresFailedEvent -= EvLoadScoresFailed;
	}
	
	public void displayAchievements()
	{
		if( isAuthenticated )
		{
			try {
				PlayGameServices.showAchievements();
			}
			catch(System.SystemException e ){
				
			}
		}
	}
	
	/// <summary>
	/// Unlocks a one-shot achievement. A key absent from achievementDict, when one_time is false,
	/// goes to the float overload with 101, which unlocks it (101 &gt;= 100) and, if cached, sends
	/// 101 minus its completed steps; keys in neither table do nothing.
	/// </summary>
	public void setAchievement( string achievement, bool one_time)
	{
		if( isAuthenticated )
		{
			string achievementId = string.Empty;
			if( achievementDict.TryGetValue(achievement, out achievementId) ) {
				try {
					PlayGameServices.unlockAchievement(achievementId, true);
				}
				catch(System.SystemException e){
	
				}
			}
			else if (!one_time){ // not in achievementDict
				setAchievement(achievement, 101);
			}
		}
	}
	
	/// <summary>
	/// Sends each achievement with completed steps a negative increment of the same size, for
	/// example 40 steps becomes an increment of -40.
	/// </summary>
	public void resetAchievements()
	{
		if( isAuthenticated )
		{
			try {
				List<GPGAchievementMetadata> achievements = PlayGameServices.getAllAchievementMetadata();
			
				if( achievements != null ) {
					foreach (GPGAchievementMetadata achievement in achievements) {
						if( achievement.completedSteps > 0 ) {
							PlayGameServices.incrementAchievement(achievement.achievementId, -achievement.completedSteps);
						}
					}
				}
			}
			catch(System.SystemException e){

			}
		}
	}

	/// <summary>
	/// percent is floored and used as a step count. Example: cached completedSteps 30 and percent
	/// 45.7 give newSteps 45, so 15 is sent and the cache becomes 45; a lower percent sends nothing
	/// but still lowers the cached value.
	/// </summary>
	public void setAchievement( string achievement, float percent )
	{
		if( isAuthenticated )
		{
			string incrementId = string.Empty;
			if( incrementAchievementDict.TryGetValue(achievement, out incrementId) ) {

				if (gpgAchievementsDict.ContainsKey(incrementId)) {
					int increment = 0;
					GPGAchievementMetadata a = gpgAchievementsDict[incrementId];
					if (a != null) {
						int newSteps = Mathf.FloorToInt(percent);
						increment = newSteps - Mathf.RoundToInt(a.completedSteps);
						a.completedSteps = newSteps;
					}
					if (increment > 0) {
						try {
							PlayGameServices.incrementAchievement(incrementId, increment);
						}
						catch(System.SystemException e){
			
						}
					}
				}
				// The unlock happens at 100 or more even when the achievement is not in the cache.
				if (percent >= 100) {
					try {
						PlayGameServices.unlockAchievement(incrementId, true);
					}
					catch(System.SystemException e){
						
					}
				}
			}
		}
	}
	
	public void displayLeaderboards()
	{
		if( isAuthenticated )
		{
			try {
				PlayGameServices.showLeaderboards();
			}
			catch(System.SystemException e){

			}
		}
	}
	
	/// <summary>
	/// An unknown key falls back to the list of all leaderboards.
	/// </summary>
	public void displayLeaderboard( string leaderboard_id )
	{
		if( isAuthenticated ) {
			string leaderboardId = string.Empty;
			if( leaderboardDict.TryGetValue(leaderboard_id, out leaderboardId) ) {

				try {
					PlayGameServices.showLeaderboard(leaderboardId);
				}
				catch(System.SystemException e){
	
				}
			}
			else {
				displayLeaderboards ();
			
	
			}
		}
	}
	
	/// <summary>
	/// Unknown leaderboard keys are ignored and no request is made.
	/// </summary>
	public void postScore( int score, string leaderboard)
	{
		if( isAuthenticated ) {
			string leaderboardId = string.Empty;
			if( leaderboardDict.TryGetValue(leaderboard, out leaderboardId) ) {
				try {
					PlayGameServices.submitScore(leaderboardId, score, string.Empty);
				}
				catch(System.SystemException e){
					
				}
			}
		}
	}
	
	/// <summary>
	/// A new chain starts only when requestedLeaderboardIdx is 0, so calls while a load is pending
	/// are ignored.
	/// </summary>
	public void retrieveScores () {

		if (requestedLeaderboardIdx == 0) {
			requestScores();
		}

	}
	
	/// <summary>
	/// Trace: idx 0 requests leaderboards[0] and becomes 1; the callback calls here again and
	/// requests [1]; once idx reaches leaderboards.Count (11) it resets to 0 and the chain stops.
	/// </summary>
	void requestScores () {

		if (!isAuthenticated){
			requestedLeaderboardIdx = 0;
			return;
		}

		if(requestedLeaderboardIdx >= leaderboards.Count) {
			requestedLeaderboardIdx = 0;
		} else {

			string leaderboardId = leaderboards[requestedLeaderboardIdx];
			
			leaderboardInvDict.TryGetValue(leaderboardId, out requestedLeaderboardName);

			if (requestedLeaderboardName != null && requestedLeaderboardName != string.Empty) {

				try {

					PlayGameServices.loadScoresForLeaderboard (leaderboardId, GPGLeaderboardTimeScope.AllTime, true, false);

				}
				catch(System.SystemException e){
					// No callback comes for a request that threw: the chain ends here.
					requestedLeaderboardIdx = 0;
					return;
				}

			}

			// Advanced after issuing the request, so the callback's call to requestScores moves on
			// to the next leaderboard.
			requestedLeaderboardIdx++;

		}

	}

	/// <summary>
	/// Rebuilds the cache from the plugin and returns game keys of achievements with progress &gt;=
	/// 1.0 or completedSteps &gt;= 100, checking the stepped table first. Returns null when signed
	/// out; if the plugin call throws, the previous gpgAchievements list is reused, and a duplicate
	/// achievementId makes Add throw out of this method.
	/// </summary>
	public List<string> getAchievements()
	{
		if( isAuthenticated )
		{
			List<string> thelist = new List<string>();
		
			if (gpgAchievementsDict == null) {
				gpgAchievementsDict = new Dictionary<string, GPGAchievementMetadata>();
			} else {
				gpgAchievementsDict.Clear();	
			}
		
			try {
				gpgAchievements = PlayGameServices.getAllAchievementMetadata();
			}
			catch(System.SystemException e){
				
			}

			if(gpgAchievements != null) {
				for (int i = 0; i < gpgAchievements.Count; ++i) {
					GPGAchievementMetadata achievement = gpgAchievements[i];
					if (achievement == null) {
						continue;
					}
				
					gpgAchievementsDict.Add(achievement.achievementId, achievement);	

					string tableID = string.Empty;
					if (achievement.progress >= 1.0 || achievement.completedSteps >= 100) {
						if (incrementAchievementInvDict.TryGetValue(achievement.achievementId, out tableID)) {
							thelist.Add(tableID);
						} else if (achievementInvDict.TryGetValue(achievement.achievementId, out tableID)) {
							thelist.Add(tableID);
						}
					
					}
				}
			}
		
			return thelist;
		}
		
		return null;
	}

	/// <summary>
	/// Each player getter returns an empty string when signed out, when the plugin throws or when
	/// it returns no player info.
	/// </summary>
	public string getPlayerId()
	{
		if( isAuthenticated ) {
			GPGPlayerInfo result = null;
			try {
				result = PlayGameServices.getLocalPlayerInfo();
			}
			catch(System.SystemException e){
				
			}
			
			if( result != null ) {
				return result.playerId;
			}
		}
		return string.Empty;
	}
	
	public string getPlayerAvatarUrl()
	{
		if( isAuthenticated ) {
			GPGPlayerInfo result = null;
			try {
				result = PlayGameServices.getLocalPlayerInfo();
			}
			catch(System.SystemException e){
				
			}
			
			if( result != null ) {
				return result.avatarUrl;
			}
		}
		return string.Empty;
	}
	
	public string getPlayerName()
	{
		if( isAuthenticated ) {
			GPGPlayerInfo result = null;
			try {
				result = PlayGameServices.getLocalPlayerInfo();
			}
			catch(System.SystemException e){
				
			}

			if( result != null ) {
				return result.name;
			}
		}
		return string.Empty;
	}
	
	void EvauthenticationSucceeded ( string player_id )
	{
		// An empty or null player id counts as not signed in.
		isAuthenticated = !String.IsNullOrEmpty(player_id);
		if(ShowGooglePlusIconsEvent != null)
		{
			ShowGooglePlusIconsEvent(!isAuthenticated);
		}
	}
	
	void EvAuthenticationFailed( string error )
	{
		isAuthenticated = false;
		if(ShowGooglePlusIconsEvent != null) {
			ShowGooglePlusIconsEvent(true);
		}
	}

	/// <summary>
	/// Empty results are not reported, but the chain advances either way.
	/// </summary>
	void EvLoadScoresSucceeded( List<GPGScore> scores )
	{
		if(scores != null 
		   && scores.Count > 0
		   && ScoresLoadedEvent != null ) {
			ScoresLoadedEvent(requestedLeaderboardName, scores );
		}
		requestScores();
	}
	
	void EvLoadScoresFailed( string leaderboard_id, string error )
	{
		// A failed load also advances the chain, so one failing leaderboard does not stop the
		// rest.
		requestScores();
	}
	
	void EvIncrementAchievementFailed( string achievement_id, string error)
	{
	}
	
	void EvUnlockAchievementFailed( string achievement_id, string error)
	{
	}
	
	void EvSubmitScoreSucceeded(string leaderboard_id, Dictionary<string, object> scores)
	{
	}
	
	void EvSubmitScoreFailed(string leaderboard_id, string error)
	{
	}

	
	/// <summary>
	/// Calls to Log are removed at compile time unless ENABLE_LOGS is defined.
	/// </summary>
	[System.Diagnostics.Conditional("ENABLE_LOGS")]
	void Log(string log)
	{
		Debug.Log("BrateZoGameServices:" + log);
	}
}
