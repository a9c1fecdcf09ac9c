// Stands in for the game's web server (NetworkHandler's *.jsp API, the map data download, profile pictures): an HttpListener on 127.0.0.1 answering from what it was sent and stored in memory, and the latest game version it is set to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Facebook.MiniJSON;

public static class GameServer
{
	class User
	{
		public string fbid, fbname = "", fbphoto = "";
		public int current, ticket = -1, score;
		public bool accessed;
		public Dictionary<int, int> stageScores = new Dictionary<int, int>();
		public HashSet<string> friends = new HashSet<string>();
	}

	static HttpListener listener;
	static readonly Dictionary<string, User> users = new Dictionary<string, User>();
	// device id -> push token
	static readonly Dictionary<string, string> pushTokens = new Dictionary<string, string>();
	// a blank 1x1 picture
	static readonly byte[] picture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

	public static string BaseUrl { get; private set; }
	// the latest version of the game the server offers (the start sets it)
	public static string Version;

	// starts on a free port of 127.0.0.1 and answers its base URL ("http://127.0.0.1:<port>/")
	public static string Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		BaseUrl = "http://127.0.0.1:" + port + "/";
		listener = new HttpListener();
		listener.Prefixes.Add(BaseUrl);
		listener.Start();
		HttpListener current = listener;
		Task.Run(() => Listen(current));
		return BaseUrl;
	}

	public static void Stop()
	{
		listener.Close();
		listener = null;
		BaseUrl = null;
		lock (users)
		{
			users.Clear();
			pushTokens.Clear();
		}
	}

	static async Task Listen(HttpListener l)
	{
		while (l.IsListening)
		{
			HttpListenerContext context;
			try { context = await l.GetContextAsync(); }
			catch (Exception) { return; }
			Serve(context);
		}
	}

	static void Serve(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath;
		string name = path.Substring(path.LastIndexOf('/') + 1);
		byte[] body;
		int status = 200;
		if (name.EndsWith(".jsp"))
		{
			string form = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			Dictionary<string, object> token = Json.Deserialize(System.Web.HttpUtility.ParseQueryString(form)["token"] ?? "") as Dictionary<string, object>;
			Dictionary<string, object> answer;
			lock (users) answer = Api(name.Substring(0, name.Length - 4), token ?? new Dictionary<string, object>());
			body = Encoding.UTF8.GetBytes(Json.Serialize(answer));
		}
		else if (path.StartsWith("/picture/"))
			body = picture;
		else
		{
			string file = name.EndsWith(".xml") ? FindResource(name) : null;
			status = file == null ? 404 : 200;
			body = file == null ? new byte[0] : File.ReadAllBytes(file);
		}
		context.Response.StatusCode = status;
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	// map/<table>.xml and map_test/<table>.xml: the shipped tables in the output's Resources folder
	static string FindResource(string fileName)
	{
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
		if (!Directory.Exists(dir)) return null;
		string[] found = Directory.GetFiles(dir, fileName, SearchOption.AllDirectories);
		return found.Length > 0 ? found[0] : null;
	}

	static Dictionary<string, object> Api(string method, Dictionary<string, object> token)
	{
		if (method == "version")
			return Ok(Dict("version", Version, "message", ""));
		if (method == "insertPushToken")
		{
			pushTokens[(string)token["device_id"]] = (string)token["push_token"];
			return Ok(null);
		}
		if (method == "access")
		{
			User me = Find((string)token["fbid"], true);
			me.fbname = (string)token["fbname"];
			me.fbphoto = (string)token["fbphoto"];
			me.accessed = true;
			if (token.ContainsKey("push_token")) pushTokens[(string)token["device_id"]] = (string)token["push_token"];
			return Ok(UserData(me));
		}
		User user = token.ContainsKey("fbid") ? Find((string)token["fbid"], false) : null;
		if (user == null)
			return Dict("code", "404", "value", "unknown user");
		switch (method)
		{
			case "insertRelation":
				foreach (object each in (List<object>)token["friend_list"])
				{
					string friendId = (string)((Dictionary<string, object>)each)["fbid"];
					user.friends.Add(friendId);
					Find(friendId, true).friends.Add(user.fbid);
				}
				return Ok(null);
			case "selectFriendScore":
				List<object> friendScores = new List<object>();
				foreach (User f in Friends(user))
					friendScores.Add(Dict("fbid", f.fbid, "fbname", f.fbname, "fbphoto", f.fbphoto, "stage", f.current, "score", f.score));
				return Ok(Dict("friend_list", friendScores));
			case "userdata":
				User target = Find((string)token["target_fbid"], false);
				return target == null ? Dict("code", "404", "value", "unknown user") : Ok(UserData(target));
			case "selectStageScore":
				int stage = Convert.ToInt32(token["stage"]);
				List<object> ranks = new List<object>();
				List<User> players = Friends(user);
				players.Add(user);
				foreach (User p in players)
					if (p.stageScores.ContainsKey(stage))
						ranks.Add(Dict("fbid", p.fbid, "fbname", p.fbname, "fbphoto", p.fbphoto, "score", p.stageScores[stage]));
				return Ok(Dict("count", ranks.Count, "friend_list", ranks));
			case "updateUserScore":
				user.current = Convert.ToInt32(token["stage"]);
				user.score = Convert.ToInt32(token["score"]);
				user.ticket = Convert.ToInt32(token["ticket"]);
				return Ok(null);
			case "updateStageScore":
				foreach (object each in (List<object>)token["clear_info"])
				{
					Dictionary<string, object> info = (Dictionary<string, object>)each;
					int s = Convert.ToInt32(info["stage"]);
					int score = Convert.ToInt32(info["score"]);
					if (!user.stageScores.ContainsKey(s) || user.stageScores[s] < score) user.stageScores[s] = score;
				}
				return Ok(null);
		}
		return Dict("code", "404", "value", "unknown method " + method);
	}

	static User Find(string fbid, bool create)
	{
		if (!users.ContainsKey(fbid) && create) users[fbid] = new User { fbid = fbid };
		return users.ContainsKey(fbid) ? users[fbid] : null;
	}

	// friends that have accessed the server
	static List<User> Friends(User user)
	{
		List<User> list = new List<User>();
		foreach (string id in user.friends)
			if (users[id].accessed) list.Add(users[id]);
		return list;
	}

	static Dictionary<string, object> UserData(User user)
	{
		List<object> clearInfo = new List<object>();
		foreach (KeyValuePair<int, int> s in user.stageScores) clearInfo.Add(Dict("stage", s.Key, "score", s.Value));
		return Dict("fbid", user.fbid, "fbname", user.fbname, "fbphoto", user.fbphoto,
			"stage", Dict("current", user.current, "ticket", user.ticket, "clear_info", clearInfo));
	}

	static Dictionary<string, object> Ok(Dictionary<string, object> data)
	{
		Dictionary<string, object> answer = Dict("code", "200", "value", "OK");
		if (data != null) answer["data"] = data;
		return answer;
	}

	static Dictionary<string, object> Dict(params object[] pairs)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		for (int i = 0; i < pairs.Length; i += 2) dict[(string)pairs[i]] = pairs[i + 1];
		return dict;
	}
}
