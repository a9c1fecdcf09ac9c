/*
 * Bootstraps platform services when the game first launches and reconciles the player's progress
 * with the server. Start runs its one-time work only when ProcessSaveManager reports that the game
 * just started. That work is logging, then either Google Play Games or Amazon GameCircle, then
 * Facebook, the font and language choice, and a server version check. Facebook results reach this
 * class through NotificationCenter observers registered in Awake. The "my info" message leads to a
 * server access call, which merges local and server stage scores and then requests friends. The
 * friends message compares friends with a local cache before fetching friend scores, which become
 * buddies and trigger a BuddyListUpdated notification.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class GameStartManager : MonoBehaviour {

	/// <summary>
	/// Assigned in the inspector; Start picks fontJapanese or fontKorean from the device language
	/// and sets a null localized font for every other language.
	/// </summary>
	public UIFont fontJapanese;
	public UIFont fontKorean;
	
	/// <summary>
	/// Observers are registered here, before Start calls initFacebook, so Facebook results raised
	/// after init reach the handlers; OnDestroy removes them.
	/// </summary>
	void Awake() {
		// FB friend list load complete Message Observer
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookMyInfoLoaded, Message.FacebookMyInfoLoaded);
		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookFriendsLoaded, Message.FacebookFriendsLoaded);
	}
	
	void Start() {
		// Only the first pass through this scene in a process does platform, Facebook, font, push
		// and version work; data translation, Flurry, the shader cache and the sleep timeout below
		// run on every Start.
		if (ProcessSaveManager.sharedManager.isGameJustStarted) {
			UserDataManager.Instance.CancelScheduleHeartPushNotification();
			// 이벤트 로그 시작
			EventLogManager.sharedManager.startLog();
			
			// Exactly one Android store service is started: any build where ANDROID_GOOGLE_PLAY is
			// false takes the Amazon path.
			if (Utility.ANDROID_GOOGLE_PLAY) {
				initGooglePlayGameService();
			} else {
				initAmazon();
			}
			
			// facebook Init
			initFacebook();
			
			// 폰트 셋팅.
			SystemLanguage targetLanguage = Application.systemLanguage;
			// For example, a Korean device gets fontKorean and "Korean", while a French device
			// gets a null font and "English".
			if (targetLanguage == SystemLanguage.Japanese) {
				LocalizeFontContainer.Instance.fontLocalized = fontJapanese;
				Localization.language = "Japanese";
			} else if (targetLanguage == SystemLanguage.Korean) {
				LocalizeFontContainer.Instance.fontLocalized = fontKorean;
				Localization.language = "Korean";
			} else {
				LocalizeFontContainer.Instance.fontLocalized = null;
				Localization.language = "English";
			}
			
			UserDataManager.Instance.scheduleRetentionPushNotification();
			
			// The reply goes to networkHandlerOnVersion, which may show an update dialog.
			SceneSingleton<NetworkHandler>.Instance.version(GameDataManager.GAME_VERSION, networkHandlerOnVersion);
		}
		
		// Data translation is needed only when game data was loaded from bundled resources.
		if (GameDataManager.Instance.gameDataLoadingType == EGameDataLoadingType.InResource) {
			GameDataManager.Instance.translateAllData();
		}
		
		// flurry Start
		FlurryLogManager.sharedManager.startFlurry();
		
		Handheld.ClearShaderCache();
		// NeverSleep keeps the screen on while the game runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	// 아마존 게임서클 초기화
	void initAmazon() {
		// Handlers are attached before Init so the ready or not-ready event raised by Init is
		// caught; OnDestroy detaches them only on ANDROID_AMAZON builds.
		AGSClient.ServiceReadyEvent += serviceReadyHandler;	
		AGSClient.ServiceNotReadyEvent += serviceNotReadyHandler;
		
		AGSClient.Init(true, true, true);
	}
	
	// 구글 플레이 초기화
	void initGooglePlayGameService() {
		// Activate makes Play Games the Social platform, so Social.localUser, Social.LoadScores
		// and Social.LoadUsers below go through it.
		GooglePlayGames.PlayGamesPlatform.Activate();
		
		Social.localUser.Authenticate(
			(bool success) => {
			// On success the local player is added as the "me" buddy with the total star count as
			// score, and the score list is loaded 0.5 s later through Invoke by method name, so
			// renaming loadGooglePlayGameScoreList breaks that call silently.
			if(success) {
				// 성공 처리 후 Score 요청
				SceneSingleton<BuddyManager>.Instance.addBuddyForGameCenter(Buddy.BuddyType.TYPE_GAMECENTER,
                                                                        Social.localUser.id,
                                                                        Social.localUser.userName,
                                                                        Social.localUser.image,
                                                                        UserDataManager.Instance.totalStarCount,
					-1, true);
				Invoke("loadGooglePlayGameScoreList", 0.5f);
			} else {
			}
		}
		);
	}
	
	/// <summary>
	/// Handlers are attached before init; a successful login schedules loadGameCenterScoreList, and
	/// player info arrives in gameCenterOnUserInfoLoaded.
	/// </summary>
	void initGameCenter() {
		GameCenterManager.OnAuthFinished += gameCenterOnAuthFinished;
		GameCenterManager.OnUserInfoLoaded += gameCenterOnUserInfoLoaded;
		GameCenterManager.init();
	}
	
	void initFacebook() {
		FBManager.sharedManager.Init();
	}
	
	// 아마존 게임서클 로딩 완료.
	void serviceReadyHandler() {
		CGLog.Normal("AGSClient Load Complete: GameCircle READY! / " + ProcessSaveManager.sharedManager.isGameJustStarted);
		// The sub-clients and the store item request run only on the first start of the process,
		// even if GameCircle becomes ready again later.
		if (ProcessSaveManager.sharedManager.isGameJustStarted) {
			AGSPlayerClient.Initialize();
			AGSLeaderboardsClient.Initialize();
			AGSAchievementsClient.Initialize();
			AGSWhispersyncClient.Initialize();
			AmazonIAP.initiateItemDataRequest(allIAPItemAndroid);
		}
	}
	
	/// <summary>
	/// Builds a new array on every read, holding the store item identifiers requested in
	/// serviceReadyHandler.
	/// </summary>
	string[] allIAPItemAndroid {
		get {
			string[] androidIAP = new string[] {
				"item.currency.currency4",
				"item.currency.currency3",
				"item.currency.currency5",
				"item.ingame.pickaxe",
				"item.ingame.infiniterange",
				"item.aftergame.movecount3",
				"item.aftergame.time3",
				"item.aftergame.time2",
				"item.refill.stamina",
				"item.aftergame.movecount2",
				"item.beforegame.removecolor",
				"item.aftergame.time",
				"item.aftergame.movecount",
				"item.beforegame.9combo",
				"item.currency.currency1",
				"item.currency.currency2",
				"item.currency.currency0",
			};
			return androidIAP;
		}
	}
	
	// 아마존 게임 서클 로딩 실패
	void serviceNotReadyHandler(string _error) {
		CGLog.Normal("GameCircle FAILED! / " + _error);
	}
	
	void loadGameCenterScoreList() {
		GameCenterManager.OnScoresListLoaded += gameCenterOnScoresListLoaded;
		// Requests ranks 1 to 100 of the all-time friends leaderboard; the result is read in
		// gameCenterOnScoresListLoaded.
		GameCenterManager.loadScore(LeaderboardManager.leaderboard_id,1,100,GCBoardTimeSpan.ALL_TIME,GCCollectionType.FRIENDS);
	}
	
	// gamecenter auth finished.
	void gameCenterOnAuthFinished(ISN_Result res) {
		if (res.IsSucceeded) {
			// The score request is delayed 0.1 s after login and called by method name.
			Invoke("loadGameCenterScoreList", 0.1f);
		}
	}
	
	// gamecenter score list loaded.
	void gameCenterOnScoresListLoaded(ISN_Result result) {
		if (result.IsSucceeded) {
			Debug.Log("GameCenter request score list Succeed! / " + result.ToString());
			GCLeaderBoard lb = GameCenterManager.GetLeaderBoard(LeaderboardManager.leaderboard_id);
			if (lb != null) {
				// Walks the same rank range 1 to 100 that was requested; empty ranks return null
				// and are skipped, and the local player is skipped so only other players become
				// buddies, with no name or image yet.
				for (int i = 1; i <= 100; ++i) {
					GCScore score = lb.GetScore(i, GCBoardTimeSpan.ALL_TIME, GCCollectionType.FRIENDS);
					if (score != null) {
						if (score.playerId.Equals(GameCenterManager.player.playerId)) {
							continue;
						}
						SceneSingleton<BuddyManager>.Instance.addBuddyForGameCenter(Buddy.BuddyType.TYPE_GAMECENTER, score.playerId, string.Empty, null, (int)score.GetLongScore(), -1, false);
					}
				}
			}
		}
	}
	
	// gamecenter load player info.
	void gameCenterOnUserInfoLoaded(ISN_UserInfoLoadResult result) {
		// A known player only gets name and avatar updated; a new one is added with score 0, or
		// with the total star count and the "me" flag when the id matches the local Game Center
		// player.
		if (result.IsSucceeded) {
			GameCenterPlayerTemplate template = result.playerTemplate;
			Debug.Log("gameCenterOnUserInfoLoaded succeeded/ " + template.playerId);
			if (SceneSingleton<BuddyManager>.Instance.findBuddy(template.playerId) != null) {
				SceneSingleton<BuddyManager>.Instance.updateBuddy(template.playerId,
				                                                  template.displayName,
				                                                  template.avatar,
				                                                  string.Empty,
				                                                  -1);
			} else {
				int score = 0;
				Buddy.BuddyType type = Buddy.BuddyType.TYPE_GAMECENTER;
				bool me = false;
				if (template.playerId.Equals(GameCenterManager.player.playerId)) {
					me = true;
					score = UserDataManager.Instance.totalStarCount;
				}
				SceneSingleton<BuddyManager>.Instance.addBuddyForGameCenter(type, template.playerId,
				                                                            template.displayName,
				                                                            template.avatar,
				                                                            score,
				                                                            -1,
				                                                            me);
				Debug.Log("BuddyManager.sharedManager.addBuddy / " + template.playerId);
			}
		}
	}
	
	void loadGooglePlayGameScoreList() {
		// The Social.LoadScores result goes to RetrieveScoreCallback; no handler for the
		// GooglePlayManager request is attached in this class.
		Social.LoadScores("YOUR_GOOGLE_PLAY_LEADERBOARD_ID", RetrieveScoreCallback);
		SA_Singleton<GooglePlayManager>.instance.LoadPlayerCenteredScores("YOUR_GOOGLE_PLAY_LEADERBOARD_ID", GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS, 100);
	}
	/// <summary>
	/// Adds every other player's score as a nameless buddy, then asks for the profiles of those ids
	/// so RetrieveUserCallback can fill in names and images.
	/// </summary>
	void RetrieveScoreCallback(IScore[] scores) {
		
        if(scores != null) {
			List<string> unknownScores = new List<string>();
            foreach(IScore score in scores)
            {
                // Null entries and the local player's own score are skipped, so the local player
                // is never added here as a non-"me" buddy.
                if (score == null) continue;
				if (score.userID.Equals(Social.localUser.id)) continue;
				int intScore = 0;
				intScore = (int)score.value;
                SceneSingleton<BuddyManager>.Instance.addBuddyForGameCenter(Buddy.BuddyType.TYPE_GAMECENTER,
				                                                            score.userID,
                                                                            string.Empty,
                                                                            null,
				                                                            intScore,
                                                                            -1, 
				                                                            false);
				unknownScores.Add(score.userID);
            }
			// Profiles are requested only when at least one id was collected; a null score array
			// does nothing.
			if (unknownScores.Count > 0) {
				Social.LoadUsers(unknownScores.ToArray(), RetrieveUserCallback);
			}
        }
    }
	
	/// <summary>
	/// Uses the same update-or-add rule as gameCenterOnUserInfoLoaded; ids coming from
	/// RetrieveScoreCallback are already buddies, so they normally take the update path.
	/// </summary>
	void RetrieveUserCallback(IUserProfile[] users) {
		if (users != null) {
			foreach(IUserProfile user in users) {
				if (user == null) continue;
				if (SceneSingleton<BuddyManager>.Instance.findBuddy(user.id) != null) {
					SceneSingleton<BuddyManager>.Instance.updateBuddy(user.id,
					                                                  user.userName,
					                                                  user.image,
					                                                  string.Empty,
					                                                  -1);
				} else {
					int score = 0;
					Buddy.BuddyType type = Buddy.BuddyType.TYPE_GAMECENTER;
					bool me = false;
					if (user.id.Equals(Social.localUser.id)) {
						me = true;
						score = UserDataManager.Instance.totalStarCount;
					}
					SceneSingleton<BuddyManager>.Instance.addBuddyForGameCenter(type, user.id,
					                                                            user.userName,
					                                                            user.image,
					                                                            score,
					                                                            -1, me);
					Debug.Log("BuddyManager.sharedManager.addBuddy / " + user.id);
				}
			}
		}
    }
	
	void OnDestroy() {
		// Only Amazon builds detach the GameCircle handlers; the observer removal is skipped when
		// no NotificationCenter instance is returned.
		if (Utility.ANDROID_AMAZON) {
			AGSClient.ServiceReadyEvent -= serviceReadyHandler;	
			AGSClient.ServiceNotReadyEvent -= serviceNotReadyHandler;
		} else if (Utility.ANDROID_GOOGLE_PLAY) {
		}
		if (SceneSingleton<NotificationCenter>.Instance != null) {
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookMyInfoLoaded);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookFriendsLoaded);
		}
	}
	
	protected void OnFacebookMyInfoLoaded(Notification notification) {
		// The access call is made only when the Facebook load succeeded and BuddyManager already
		// has a "me" buddy; it sends the device id, Facebook identity, push token and version, and
		// the reply goes to networkHandlerOnAccess.
		bool result = (bool)notification.userInfo["result"];
		if (result) {
			Buddy newMe = SceneSingleton<BuddyManager>.Instance.Me();
			if (newMe != null) {
				SceneSingleton<NetworkHandler>.Instance.access(SystemInfo.deviceUniqueIdentifier, 
				                                               FBManager.sharedManager.fb_id,
				                                               FBManager.sharedManager.fb_name,
				                                               FBManager.sharedManager.fb_photo_url,
				                                               SceneSingleton<PushNotificationManager>.Instance.push_token,
					GameDataManager.GAME_VERSION,
					networkHandlerOnAccess);
			}
		}
	}
	
	// 친구는 주기적으로 업데이트.
	// 1. 저장된 캐시와 동기화.
	protected void OnFacebookFriendsLoaded(Notification notification) {
		// A failed load still fetches friend scores; a successful one without a "list" entry
		// requests nothing.
		bool result = (bool)notification.userInfo["result"];
		if (result) {
			if (notification.userInfo.Contains("list")) {
				List<Buddy> newFriends = notification.userInfo["list"] as List<Buddy>;
				List<Buddy> changedFriends = new List<Buddy>();
				Dictionary<string, string> friendCaches = UserDataManager.Instance.loadFbFriendCache();
				
				// A friend counts as changed when it is missing from the cache or its cached name
				// plus photo URL differs. For example, a cached "Annp1" against a new name "Ann"
				// with photo "p2" gives "Annp2", so that friend is sent again. Friends that are
				// cached but absent from the new list are not looked at.
				foreach (Buddy buddy in newFriends) {
					if (!friendCaches.ContainsKey(buddy.id)) {
						changedFriends.Add(buddy);
					} else {
						string cacheValue = friendCaches[buddy.id];
						string newValue = buddy.name + buddy.photo_url;
						if (!cacheValue.Equals(newValue)) {
							changedFriends.Add(buddy);
						}
					}
				}
				
				// When anything changed, the relations are inserted and the cache is rewritten
				// with the whole new list; friend scores are then fetched from
				// networkHandlerOnInsertRelation instead of here.
				if (changedFriends.Count > 0) {
					SceneSingleton<NetworkHandler>.Instance.insertRelation(changedFriends, networkHandlerOnInsertRelation);
					UserDataManager.Instance.saveFbFriendCache(newFriends);
				} else {
					SceneSingleton<NetworkHandler>.Instance.selectFriendScore(networkHandlerOnSelectFriendScore);
				}
			}
		} else {
			SceneSingleton<NetworkHandler>.Instance.selectFriendScore(networkHandlerOnSelectFriendScore);
		}
	}
	
	// 서버 Network Callback
	protected void networkHandlerOnAccess(NetworkResult result) {
		Debug.Log("networkHandlerOnAccess : " + result.response);
		if (result.success) {
			Dictionary<string, object> data = result.data;
			if (data == null)
				return;
			
			// sameUser is true only when a stored uid exists and equals the returned fbid. An
			// empty stored uid counts as a new user. A different uid also clears the friend cache,
			// so the next friends load treats every friend as changed.
			bool sameUser = false;
			string fbid = string.Empty;
			
			int serverMaxClearedStage = 0;
			int serverMaxGameableStage = -1;
			List<Score> serverScores = new List<Score>();
			
			if (data.ContainsKey("fbid")) {
				fbid = data["fbid"] as string;
				string prevUID = UserDataManager.Instance.uid;
				if (string.IsNullOrEmpty(prevUID)) {
					sameUser = false;
				} else {
					if (!prevUID.Equals(fbid)) {
						UserDataManager.Instance.clearFbFriendCache();
						sameUser = false;
					} else {
						sameUser = true;
					}
				}
				UserDataManager.Instance.uid = fbid;
			} else {
				// Without fbid the method returns before any score merge and before the friend
				// request at the end.
				Debug.Log("UID is not exist!!");
				return;
			}
			
			// 서버에 존재하는 각각의 점수 가져오기.
			if (data.ContainsKey("stage")) {
				// "current" is the server's highest cleared stage and "ticket" the highest
				// unlockable ticket index; each clear_info entry becomes a Score with star 0.
				Dictionary<string, object> stages = data["stage"] as Dictionary<string, object>;
				serverMaxClearedStage = System.Convert.ToInt32(stages["current"]);
				serverMaxGameableStage = System.Convert.ToInt32(stages["ticket"]);
				List<object> scoreInfos = stages["clear_info"] as List<object>;
				foreach (object scoreInfo in scoreInfos) {
					Dictionary<string, object> score = scoreInfo as Dictionary<string, object>;
					int stage = System.Convert.ToInt32(score["stage"]);
					int star = 0;
					int highscore = System.Convert.ToInt32(score["score"]);
					serverScores.Add(new Score(stage, star, highscore));
				}
			}
			
			// case 1
			if (!sameUser && serverScores.Count == 0) {
				Debug.Log("[CASE 1] : if user is first acccess user then upload local score data to server.");
				Dictionary<int, int> localScoreDic = UserDataManager.Instance.getMaxScoreDic();
				serverMaxClearedStage = 0;
				
				List<Score> scoreList = new List<Score>();
				foreach (int stageIndex in localScoreDic.Keys) {
					scoreList.Add(new Score(stageIndex, -1, localScoreDic[stageIndex]));
					if (stageIndex > serverMaxClearedStage) serverMaxClearedStage = stageIndex;
				}
				SceneSingleton<NetworkHandler>.Instance.updateStageScore(scoreList, networkHandlerOnUpdateStageScore);
				SceneSingleton<NetworkHandler>.Instance.updateUserScore(serverMaxClearedStage,
				                                                        UserDataManager.Instance.totalStarCount,
				                                                        ProcessSaveManager.sharedManager.getLastUnlockedTicketIndex(),
					networkHandlerOnUpdateUserScore);
			}
			// case 2
			else if (!sameUser && serverScores.Count > 0) {
				Debug.Log("[CASE 2] : if other user is access on same device and server data is exist, then download server score to local.");
				// The local map, scores and tickets are wiped before server scores are written, so
				// nothing from the previous user on this device survives.
				GameDataManager.Instance.resetSavedMap();
				UserDataManager.Instance.resetScore();
				ProcessSaveManager.sharedManager.resetTicketUnlocked();
				
				foreach (Score score in serverScores) {
					UserDataManager.Instance.saveScore(score.stage, score.score);
				}
				// Saves index current+1 as the next stage; for example, a server current of 11
				// saves 12.
				GameDataManager.Instance.saveIndex(serverMaxClearedStage+1, true);
				ProcessSaveManager.sharedManager.resetTicketUnlocked();
				
				foreach(TicketData ticket in GameDataManager.Instance.getAllTicketDatas()) {
					// The condition unlocks every ticket whose index is at most
					// serverMaxGameableStage; for example, ticket value 5 unlocks indexes 0
					// through 5 among the tickets that exist.
					if(ticket.index < serverMaxGameableStage || ticket.index == serverMaxGameableStage) {
						ProcessSaveManager.sharedManager.setTicketUnlocked(ticket.index);
					}
				}
				
				// If a map plate is in the scene, its buttons, fog and position are rebuilt to
				// match the downloaded progress.
				MapPlateDraggable currentMapPlate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
				if (currentMapPlate != null) {
					currentMapPlate.resetButtons();
					currentMapPlate.resetTicketButtons();
					currentMapPlate.resetFogPosition();
					currentMapPlate.setPosition(serverMaxClearedStage+1);
					currentMapPlate.replaceCurrentPosObjectIndex(serverMaxClearedStage+1);
				}
				serverScores.Clear();
			}
			// case 3
			else if (sameUser && serverScores.Count == 0) {
				Debug.Log("[CASE 3] : if same user is access on same device, but server date is not exist, then upload local score data to server.");
				
				Dictionary<int, int> localScoreDic = UserDataManager.Instance.getMaxScoreDic();
				serverMaxClearedStage = 0;
				
				List<Score> scoreList = new List<Score>();
				foreach (int stageIndex in localScoreDic.Keys) {
					scoreList.Add(new Score(stageIndex, -1, localScoreDic[stageIndex]));
					if (stageIndex > serverMaxClearedStage) serverMaxClearedStage = stageIndex;					
				}
				SceneSingleton<NetworkHandler>.Instance.updateStageScore(scoreList, networkHandlerOnUpdateStageScore);
				SceneSingleton<NetworkHandler>.Instance.updateUserScore(serverMaxClearedStage,
				                                                        UserDataManager.Instance.totalStarCount,
				                                                        ProcessSaveManager.sharedManager.getLastUnlockedTicketIndex(),
					networkHandlerOnUpdateUserScore);
			}
			// case 4
			else if(sameUser && serverScores.Count > 0) {
				Debug.Log("[CASE 4] : if same user is access on same device, but server date is exist, then merge local score and server score.");
				
				// Stars are read before the merge so that a later rise in totalStarCount shows
				// that saving server scores added stars.
				int prevStarCount = UserDataManager.Instance.totalStarCount;
				
				// A copy is enumerated so that saveScore calls inside the loops cannot change the
				// collection being walked.
				Dictionary<int, int> localScoreDic = new Dictionary<int, int>(UserDataManager.Instance.getMaxScoreDic());
				
				Dictionary<int, int> serverScoreDic = new Dictionary<int, int>();
				foreach (Score score in serverScores) {
					// A stage that appears twice in clear_info makes Add throw.
					serverScoreDic.Add(score.stage, score.score);
				}
				
				List<Score> scoreList = new List<Score>();
				int localMaxClearedStage = 0;
				// For each stage the higher score wins. A local win is queued for upload, and a
				// server win or a tie is saved locally. For example, local {1:100, 2:300} against
				// server {2:250, 3:400} uploads stages 1 and 2 and saves stage 3 locally.
				foreach (int stageIndex in localScoreDic.Keys) {
					if (serverScoreDic.ContainsKey(stageIndex)) {
						if (localScoreDic[stageIndex] > serverScoreDic[stageIndex]) {
							scoreList.Add(new Score(stageIndex, -1, localScoreDic[stageIndex]));
						} else {
							UserDataManager.Instance.saveScore(stageIndex, serverScoreDic[stageIndex]);
						}
					} else {
						scoreList.Add(new Score(stageIndex, -1, localScoreDic[stageIndex]));
					}
					
					if (stageIndex > localMaxClearedStage) localMaxClearedStage = stageIndex;
				}
				foreach (int stageIndex in serverScoreDic.Keys) {
					if (!localScoreDic.ContainsKey(stageIndex)) {
						UserDataManager.Instance.saveScore(stageIndex, serverScoreDic[stageIndex]);
					} else {
						if (serverScoreDic[stageIndex] > localScoreDic[stageIndex]) {
							UserDataManager.Instance.saveScore(stageIndex, serverScoreDic[stageIndex]);
						} else if (serverScoreDic[stageIndex] < localScoreDic[stageIndex] && !scoreList.Exists(s => s.stage == stageIndex)) {
							scoreList.Add(new Score(stageIndex, -1, localScoreDic[stageIndex]));
						}
					}
				}
				
				// change local score > Server score
				if (scoreList.Count > 0) {
					SceneSingleton<NetworkHandler>.Instance.updateStageScore(scoreList, networkHandlerOnUpdateStageScore);
				}

				Debug.Log("[CASE 4.1] : maxClearedStage : " + localMaxClearedStage);
				// When the local progress is ahead, the local highest stage is sent with the
				// larger of the star counts from before and after the merge. Otherwise the saved
				// index moves to the server stage plus one, and the user score is sent only if the
				// merge raised the star count.
				if (localMaxClearedStage > serverMaxClearedStage) {
					if (UserDataManager.Instance.totalStarCount > prevStarCount) {
						SceneSingleton<NetworkHandler>.Instance.updateUserScore(localMaxClearedStage,
						                                                        UserDataManager.Instance.totalStarCount,
						                                                        ProcessSaveManager.sharedManager.getLastUnlockedTicketIndex(),
						                                                        networkHandlerOnUpdateUserScore);
					} else {
						SceneSingleton<NetworkHandler>.Instance.updateUserScore(localMaxClearedStage,
					                                                        prevStarCount,
					                                                        ProcessSaveManager.sharedManager.getLastUnlockedTicketIndex(),
					                                                        networkHandlerOnUpdateUserScore);
					}
				} else {
					GameDataManager.Instance.saveIndex(serverMaxClearedStage+1, true);
					if (UserDataManager.Instance.totalStarCount > prevStarCount) {
						SceneSingleton<NetworkHandler>.Instance.updateUserScore(serverMaxClearedStage,
						                                                        UserDataManager.Instance.totalStarCount,
						                                                        ProcessSaveManager.sharedManager.getLastUnlockedTicketIndex(),
						                                                        networkHandlerOnUpdateUserScore);
					}
				}
				
				foreach(TicketData ticket in GameDataManager.Instance.getAllTicketDatas()) {
					if(ticket.index < serverMaxGameableStage || ticket.index == serverMaxGameableStage) {
						ProcessSaveManager.sharedManager.setTicketUnlocked(ticket.index);
					}
				}
				
				MapPlateDraggable currentMapPlate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
				if (currentMapPlate != null) {
					currentMapPlate.resetButtons();
					currentMapPlate.resetTicketButtons();
					currentMapPlate.resetFogPosition();
				}
			}

			// query buddy
			FBManager.sharedManager.RequestFBFriends();
		}
	}
	
	protected void networkHandlerOnInsertRelation(NetworkResult result) {
		Debug.Log("networkHandlerOnInsertRelation : " + result.response);
		if (result.success) {
			SceneSingleton<NetworkHandler>.Instance.selectFriendScore(networkHandlerOnSelectFriendScore);
		} else {
			// Clearing the cache on failure makes the next friends load treat every friend as
			// changed, so the insert is attempted again.
			UserDataManager.Instance.clearFbFriendCache();
		}
	}
	
	protected void networkHandlerOnSelectFriendScore(NetworkResult result) {
		Debug.Log("networkHandlerOnSelectFriendScore : " + result.response);
		if (result.success) {
			Dictionary<string, object> data = result.data;
			if (data == null)
				return;
			
			if (data.ContainsKey("friend_list")) {
				List<object> list = data["friend_list"] as List<object>;
				Buddy me = SceneSingleton<BuddyManager>.Instance.Me();
				foreach (object each in list) {
					Dictionary<string, object> friend = each as Dictionary<string, object>;
					string fb_id = friend["fbid"] as string;
					string fb_name = friend["fbname"] as string;
					string fb_photo_url = friend["fbphoto"] as string;
					int lastClearedStage = System.Convert.ToInt32(friend["stage"]);
					int stageScore =  System.Convert.ToInt32(friend["score"]);
					// The local player and any friend already known to BuddyManager are skipped,
					// so repeated fetches do not add duplicates or overwrite existing buddies.
					if (me != null && me.id.Equals(fb_id))
						continue;
					if (SceneSingleton<BuddyManager>.Instance.findBuddy(fb_id) != null)
						continue;
					SceneSingleton<BuddyManager>.Instance.addBuddy(Buddy.BuddyType.TYPE_FACEBOOK, fb_id, fb_name, fb_photo_url, stageScore, lastClearedStage, false);
				}
			}
			
			// BuddyListUpdated is posted 0.1 s later on every successful reply, even when there is
			// no friend_list entry.
			Notification notification = new Notification();
			notification.message = Message.BuddyListUpdated;
			notification.sender = gameObject;
			SceneSingleton<NotificationCenter>.Instance.PostNotification(notification, 0.1f);
		}
	}
	
	protected void networkHandlerOnUpdateStageScore(NetworkResult result) {
		Debug.Log("networkHandlerOnUpdateStageScore : " + result.response);
		if (result.success) {
		}
	}

	protected void networkHandlerOnUpdateUserScore(NetworkResult result) {
		Debug.Log("networkHandlerOnUpdateUserScore : " + result.response);
		if (result.success) {

		}
	}
	
	protected void networkHandlerOnVersion(NetworkResult result) {
		Debug.Log("networkHandlerOnVersion : " + result.response);
		if (result.success) {
			Dictionary<string, object> data = result.data;
			if (data == null)
				return;
			
			// 버전체크
			string serverVersion = string.Empty;
			string message = string.Empty;
			if (data.ContainsKey("version")) {
				serverVersion = data["version"] as string;
			}
			if (data.ContainsKey("message")) {
				message = data["message"] as string;
			}
			
			// Versions are compared only when the server sends a non-empty version that differs
			// from the client string. For example, "1.2.10" against client "1.2.9" compares
			// greater and shows the dialog, while an older server version shows nothing. The
			// System.Version constructor throws on a malformed string.
			if (!string.IsNullOrEmpty(serverVersion) && !serverVersion.Equals(GameDataManager.GAME_VERSION)) {
				System.Version clientVer = new System.Version(GameDataManager.GAME_VERSION);
				System.Version serverVer = new System.Version(serverVersion);
				if (serverVer.CompareTo(clientVer) > 0) {
					Debug.Log("New version is available for update.");
					AndroidDialog dialog = AndroidDialog.Create("Wicked Snow White", "New version is available for update.", "Go update", "Later");
					dialog.OnComplete += onAndroidUpdateAlertDialogClose;
				}
			}
		}
	}
	
	void onIOSUpdateAlertDialogClose(IOSDialogResult result) {		
		switch (result) {
		// Only YES opens the store; NO and any other result leave the dialog closed without
		// action.
		case IOSDialogResult.YES:
			Invoke("goAppStore", 0.1f); // GUIManager.DestroySceneGuiElements() 이놈 오류때문에 딜레이 호출.
			break;
		case IOSDialogResult.NO:
			break;
		}
	}
	
	void onAndroidUpdateAlertDialogClose(AndroidDialogResult result) {
		switch (result) {
		case AndroidDialogResult.YES:
			Invoke("goAppStore", 0.1f); // GUIManager.DestroySceneGuiElements() 이놈 오류때문에 딜레이 호출.
			break;
		case AndroidDialogResult.NO:
			break;
		}
	}
	
	public void goAppStore() {
		string url = string.Empty;
		// The store link depends on the build flag; with neither flag set, an empty string is
		// passed to OpenURL.
		if (Utility.ANDROID_GOOGLE_PLAY) {
			url = "market://details?id=com.pribezo.snowwhite";
		} else if (Utility.ANDROID_AMAZON) {
			url = "amzn://apps/android?p=com.renlavio.marble";
		}
		Application.OpenURL(url);
	}
}
