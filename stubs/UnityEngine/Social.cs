// Stands in for Unity's Social API (UnityEngine.SocialPlatforms): the default Game Center platform, nobody signed in
// unless a test sets GameCenterPlatform.user.mayAuthenticate (or Social.Active to another platform).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		string userID { get; }
		long value { get; }
		string formattedValue { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public class UserProfile : IUserProfile
	{
		public string id { get; set; } = "0";
		public string userName { get; set; } = "";
		public Texture2D image { get; }
	}

	// signs in only when a test has set the user that may sign in
	public class LocalUser : UserProfile, ILocalUser
	{
		public UserProfile mayAuthenticate;
		public bool authenticated { get; set; }
		public void Authenticate(Action<bool> callback)
		{
			// Succeeds at once and synchronously, and only if mayAuthenticate is set, unlike Game
			// Center's asynchronous sign-in.
			if (mayAuthenticate != null) { id = mayAuthenticate.id; userName = mayAuthenticate.userName; authenticated = true; }
			callback?.Invoke(authenticated);
		}
	}

	public class Score : IScore
	{
		public string leaderboardID { get; set; }
		public long value { get; set; }
		public string userID { get; set; }
		public string formattedValue { get { return value.ToString(); } }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform : ISocialPlatform
	{
		public LocalUser user = new LocalUser();
		public List<Score> scores = new List<Score>();
		public List<string> achievements = new List<string>();
		public int shownUI;

		public ILocalUser localUser { get { return user; } }
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated) scores.Add(new Score { leaderboardID = board, value = score, userID = user.id });
			callback?.Invoke(user.authenticated);
		}
		public void ReportProgress(string achievementID, double value, Action<bool> callback)
		{
			// The progress value is ignored; the ID is recorded whatever its value.
			if (user.authenticated) achievements.Add(achievementID);
			callback?.Invoke(user.authenticated);
		}
		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			callback?.Invoke(user.authenticated ? scores.FindAll(s => s.leaderboardID == leaderboardID).ToArray() : new IScore[0]);
		}
		/// <summary>
		/// userIDs are ignored and the result is always empty, unlike Game Center, which loads the
		/// profiles asked for.
		/// </summary>
		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { callback?.Invoke(new IUserProfile[0]); }
		public void ShowAchievementsUI() { if (user.authenticated) shownUI++; }
		public void ShowLeaderboardUI() { if (user.authenticated) shownUI++; }
		/// <summary>
		/// Empty body: the banner setting is not kept, unlike Unity, which turns the banner on or
		/// off.
		/// </summary>
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
	}
}

namespace UnityEngine
{
	public static partial class Social
	{
		public static ISocialPlatform Active = new GameCenterPlatform();
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { Active.LoadUsers(userIDs, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}
