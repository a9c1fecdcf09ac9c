// Stands in for the Facebook Unity SDK 6 (FB, FBResult, FacebookDelegate): not signed in; Login answers cancelled unless a test signs a user in.
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate(FBResult result);
	public enum HttpMethod { GET, POST, DELETE }
}

public class FBResult
{
	public FBResult(string text, string error = null, Texture2D texture = null)
	{
		Text = text;
		Error = error;
		Texture = texture;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get; private set; }
}

public static class FB
{
	// the account on this device, set only by a test; pictures are served by the GameServer stand-in
	static string userId;
	static string userName;
	static Dictionary<string, string> friendNames = new Dictionary<string, string>();

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }

	// signs a user with friends (id -> name) in; after Logout, Login signs the same user in again
	public static void SignInForTest(string id, string name, Dictionary<string, string> friends)
	{
		userId = id;
		userName = name;
		friendNames = new Dictionary<string, string>(friends);
		IsLoggedIn = true;
	}

	public static void SignOutForTest()
	{
		userId = null;
		userName = null;
		friendNames.Clear();
		IsLoggedIn = false;
	}

	public static void Init(InitDelegate onInitComplete)
	{
		IsInitialized = true;
		onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		// Login opens no dialog in this stub: it succeeds only if a test has signed a user in,
		// where the SDK asks the player to log in.
		IsLoggedIn = userId != null;
		Dictionary<string, object> answer = new Dictionary<string, object>();
		answer["is_logged_in"] = IsLoggedIn;
		answer["user_id"] = IsLoggedIn ? userId : "";
		if (!IsLoggedIn) answer["cancelled"] = true;
		callback(new FBResult(Json.Serialize(answer)));
	}

	public static void Logout()
	{
		IsLoggedIn = false;
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback)
	{
		if (!IsLoggedIn)
		{
			callback(new FBResult("", "not logged in"));
			return;
		}
		string path = query.Split('?')[0];
		if (path == "me")
			callback(new FBResult(Json.Serialize(Profile(userId, userName))));
		else if (path == "me/friends")
		{
			List<object> list = new List<object>();
			foreach (KeyValuePair<string, string> f in friendNames) list.Add(Profile(f.Key, f.Value));
			Dictionary<string, object> answer = new Dictionary<string, object>();
			answer["data"] = list;
			callback(new FBResult(Json.Serialize(answer)));
		}
		else if (path.EndsWith("/picture") && (path == userId + "/picture" || friendNames.ContainsKey(path.Substring(0, path.Length - 8))))
			callback(new FBResult("", null, new Texture2D(50, 50)));
		else
			callback(new FBResult("", "unknown query: " + query));
	}

	static Dictionary<string, object> Profile(string id, string name)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["url"] = GameServer.BaseUrl == null ? "" : GameServer.BaseUrl + "picture/" + id + ".png";
		Dictionary<string, object> picture = new Dictionary<string, object>();
		picture["data"] = data;
		Dictionary<string, object> profile = new Dictionary<string, object>();
		profile["id"] = id;
		profile["name"] = name;
		profile["picture"] = picture;
		return profile;
	}

	static int requestCount;

	// the user picks, in the dialog, every friend not excluded (up to maxRecipients); none left: cancelled
	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		if (!IsLoggedIn)
		{
			callback(new FBResult("", "not logged in"));
			return;
		}
		List<object> picked = new List<object>();
		foreach (string id in friendNames.Keys)
			if ((excludeIds == null || System.Array.IndexOf(excludeIds, id) < 0) && (maxRecipients == null || picked.Count < maxRecipients))
				picked.Add(id);
		Dictionary<string, object> answer = new Dictionary<string, object>();
		if (picked.Count == 0)
			answer["cancelled"] = true;
		else
		{
			// Request ids here come from a local counter starting at 1, unlike the SDK, whose ids
			// come from Facebook.
			answer["request"] = (++requestCount).ToString();
			answer["to"] = picked;
		}
		callback(new FBResult(Json.Serialize(answer)));
	}
}
