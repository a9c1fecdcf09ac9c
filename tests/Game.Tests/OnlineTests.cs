/*
 * Three tests drive the map scene with scripted Run commands, a stubbed Facebook login and a local
 * game server. Logging in and out rebuilds the buddy list and friend markers. A login's access
 * merges server and device stage scores, which then feed the stage rank popup. Startup and pausing
 * schedule local pushes, read back from the stubs' call logs. Each login sequence sits in
 * try/finally, so FB.SignOutForTest runs even when a step throws, and the next test starts signed
 * out.
 */
using System.Collections.Generic;
using System.Linq;
using FiveRocksUnity;
using UnityEngine;
using Xunit;
using static GameStart;

[Collection("game")]
public class OnlineTests
{
	[Fact]
	public void FacebookLoginMakesMeAndServerFriendsBuddiesWithPicturesOnTheMap()
	{
		Map();
		try {
			// Bob logs in on this device first: his friend Ann has not played, so no friend is shown
			Run("facebook fb-bob:Bob,fb-ann:Ann", "click FacebookButton", "wait 1");
			Assert.Equal("Bob", SceneSingleton<BuddyManager>.Instance.Me().name);
			Assert.Empty(Object.FindObjectsOfType<FriendPosObject>());
			// The first account is disconnected and the stub's account list is reordered, so the
			// second account logs in and finds the first, who has now played on this device, as a
			// friend; one marker is expected below.
			Run("click FacebookButton", "facebook fb-ann:Ann,fb-bob:Bob", "click FacebookButton", "wait 1");
		} finally {
			FB.SignOutForTest();
		}
		FacebookButton button = Find<FacebookButton>();
		Assert.Equal("Disconnect", button.labelButton.text);
		Assert.Equal("fb-ann", UserDataManager.Instance.uid);
		BuddyManager buddies = SceneSingleton<BuddyManager>.Instance;
		Assert.Equal("Ann", buddies.Me().name);
		Assert.False(buddies.findBuddy("fb-bob").isMe);
		FriendPosObject friend = Assert.Single(Object.FindObjectsOfType<FriendPosObject>());
		Assert.NotNull(friend.texturePhoto.mainTexture);
		Assert.NotNull(Find<CurrentPosObject>().texturePhoto.mainTexture);

		// Disconnecting sets the label back to Connect, drops the friend from BuddyManager and
		// removes the markers.
		Run("click FacebookButton", "wait 0.5");
		Assert.Equal("Connect", button.labelButton.text);
		Assert.Null(buddies.findBuddy("fb-bob"));
		Assert.Empty(Object.FindObjectsOfType<FriendPosObject>());

		// a picture the server lacks is not kept as the blank one
		string url = GameServer.BaseUrl + "nopicture.png";
		SceneSingleton<WebTextureCacheManager>.Instance.getTexture(url, null);
		Run("wait 0.5");
		// The cache file is named by the lowercase hex MD5 of the URL's UTF-8 bytes, so no such
		// file means the failed download was not stored.
		Assert.False(System.IO.File.Exists(SaveFile(System.Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(url))).ToLowerInvariant())));

		// observers that remove themselves and post a delayed notification, or watch one sender
		NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
		GameObject me = new GameObject("sender");
		List<string> seen = new List<string>();
		// Declared null first so the lambda can pass itself to RemoveObserver.
		NotificationCenter.Observer once = null;
		once = n => { seen.Add("once"); center.RemoveObserver(once); center.PostNotification("later", null, 0f); };
		center.AddObserver(once, "ping");
		center.AddObserver(n => seen.Add("mine"), "ping", me);
		center.AddObserver(n => seen.Add("from me"), null, me);
		center.AddObserver(n => seen.Add("later"), "later");
		// Expected order: the one-shot observer runs, removes itself and queues "later"; "mine"
		// matches name and sender; "from me" has no name, so any notice from that sender matches;
		// "later" arrives after the wait.
		center.PostNotification(Notification.Instantiate("ping", me), 0f);
		Run("wait 0.2");
		// This unsent-by-anyone ping adds nothing: the one-shot observer is gone, and the other
		// two need the sender.
		center.PostNotification("ping");
		Assert.Equal(new[] { "once", "mine", "from me", "later" }, seen);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AccessMergesServerAndLocalStageScoresAndTheRankPopupListsFriends()
	{
		Map();
		// This device score of 900 is what the first login uploads.
		UserDataManager.Instance.saveScore(0, 900);
		try {
			// Bob, then Ann log in here: each uploads this device's scores on the first access
			Run("facebook fb-bob:Bob,fb-ann:Ann", "click FacebookButton", "wait 1", "click FacebookButton",
				"facebook fb-ann:Ann,fb-bob:Bob", "click FacebookButton", "wait 1", "click FacebookButton");
			// Ann's other device reports stage 2; here she beats her stage 1 score
			List<Score> other = new List<Score> { new Score(1, -1, 1500) };
			// Stage index 1 with 1500, as if from another device.
			SceneSingleton<NetworkHandler>.Instance.updateStageScore(other, r => { });
			UserDataManager.Instance.saveScore(0, 1200);

			// the stage rank popup while logged out: only my best score, no list
			Run("click INDEX:0/1-1", "wait 1");
			StageRankPopup popup = Find<StageRankPopup>();
			Assert.Equal("1200", popup.labelMyScore.text);
			Assert.False(popup.objectScrollview.activeSelf);
			Run("call MapSceneManager mapSceneUnselected", "wait 1");

			Run("click FacebookButton", "wait 1");
			// After login, stage 1 takes the server's 1500, and stage 0 keeps the higher local
			// 1200.
			Assert.Equal(1500, UserDataManager.Instance.maxScore(1));
			Assert.Equal(1200, UserDataManager.Instance.maxScore(0));
			Run("click INDEX:0/1-1", "wait 1");
			// disconnected and connected again from the popup: the list is shown once
			Run("call StageRankPopup facebookButtonClicked", "wait 1", "call StageRankPopup facebookButtonClicked", "wait 1");
		} finally {
			FB.SignOutForTest();
		}
		StageRankItemCell[] cells = Object.FindObjectsOfType<StageRankItemCell>().OrderBy(c => c.labelRank.text).ToArray();
		Assert.Equal(new[] { "1. Ann 1200", "2. Bob 900" }, cells.Select(c => c.labelRank.text + " " + c.labelName.text + " " + c.labelScore.text));
		Assert.NotNull(cells[1].texturePhoto.mainTexture);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StartSchedulesRetentionPushesAndPauseInAGameSchedulesTheHeartPush()
	{
		AndroidNotificationManager.calls.Clear();
		FlurryAgent.calls.Clear();
		FiveRocks.calls.Clear();
		Map();
		// Pushes 1 to 3 are due after 86400, 259200 and 604800 seconds, that is 1, 3 and 7 days.
		Assert.Equal(new[] { "first_local_notification", "second_local_notification", "third_local_notification" }.Select((k, i) =>
			"ScheduleLocalNotification(" + (i + 1) + ", Wicked Snow White, " + Localization.Get(k) + ", " + new[] { 86400, 259200, 604800 }[i] + ")"),
			AndroidNotificationManager.calls);
		Assert.Contains("onStartSession(YOUR_FLURRY_API_KEY_GOOGLE_PLAY)", FlurryAgent.calls);
		Assert.Equal("SetUserLevel(1)", FiveRocks.calls.Last());

		// hearts are full: a pause schedules no heart push
		Run("pause", "resume");
		Assert.Equal(3, AndroidNotificationManager.calls.Count);

		Run("click INDEX:0/1-1", "wait 1", "call GameStartPopup startGame", "wait 2");
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Equal(UserDataManager.Instance.maxHeart - 1, UserDataManager.Instance.currentHeart);
		Run("pause");
		Assert.InRange(UserDataManager.Instance.seconds, 1, 3);
		// If the charge time were 300 and 2 seconds had passed, due would be 300 - 2 + 5 = 303.
		int due = (int)(GameDataManager.EtcGameData.staminaChargeTime - UserDataManager.Instance.seconds) + 5;
		Assert.Equal("ScheduleLocalNotification(4, Wicked Snow White, Your lives are refilled! Save the dwarfs!, " + due + ")", AndroidNotificationManager.calls.Last());
		Run("resume");
		Assert.Equal("CancelLocalNotification(4)", AndroidNotificationManager.calls.Last());
		Assert.Empty(Engine.Errors);
	}
}
