/*
 * Sends the game's player, friend and score requests to a remote HTTP API and hands each parsed
 * reply back to a caller-supplied callback. Each public request method builds a parameter
 * dictionary, usually seeded by getDefaultParam, serializes it to JSON as the "token" form field,
 * registers the callback under a new transaction id, and starts coroutineNetworkHandler. The
 * coroutine posts the form, waits for the reply, looks up the callback by id, invokes it with a
 * NetworkResult and drops the entry. Awake must run before any request, because it creates the
 * callback dictionary. NetworkResult turns a JSON reply into a success flag, code, value and data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class NetworkHandler : SceneSingleton<NetworkHandler> {

	/// <summary>
	/// Base address; coroutineNetworkHandler appends each request's endpoint name to it to form the
	/// full URL.
	/// </summary>
	public static string SERVER_IP = "https://game-server.example:8080/wicked/api/";

	// transact delegate id related to network request
	protected static int _transaction_id	= 0;
	
	// delegate container
	protected Dictionary<int, OnNetworkResult>	dicTransaction;

	
	private void Awake() {
		dicTransaction = new Dictionary<int, OnNetworkResult>();
	}

	private void Start() {

	}

	private void Update() {

	}

	/// <summary>
	/// Adds the platform and user id shared by most requests. When neither store flag is set, no
	/// "platform" key is added, and an empty uid leaves out "fbid".
	/// </summary>
	private void getDefaultParam(Dictionary<string, object> dicParam)
	{
		if (Utility.ANDROID_GOOGLE_PLAY) 
		{
			dicParam.Add("platform", "GL");	// GooglePlay
		}
		else if (Utility.ANDROID_AMAZON) 
		{
			dicParam.Add("platform", "AZ");	// Amazon
		}

		string fb_id = UserDataManager.Instance.uid;
		if(!string.IsNullOrEmpty(fb_id))
		{
			dicParam.Add("fbid", fb_id);
		}
		
	}
	

	/*
	 * To sender
	 */ 
	public void version(string version, OnNetworkResult responseCallback)
	{
		Debug.Log("NetworkHandler::version()");
		
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		
		getDefaultParam(dicParam);
		
		//접속한 Client side의 version을 체크하여 강제업데이트 인지 아닌지를 알려준다.
		dicParam.Add("version", version);
		
		string param = Json.Serialize(dicParam);
		Debug.Log("Token = " + param);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d", "y");
		
		// Post-increment: the first request gets id 0 and the counter moves to 1.
		int tid = _transaction_id++;
		dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(coroutineNetworkHandler(tid, "version.jsp", wwwForm));
	}

	/*
	 * To sender
	 */ 
	public void push_token(string push_token, string device_id, string version, OnNetworkResult responseCallback)
	{
		Debug.Log("NetworkHandler::push_token()");

		// When offline, the callback runs at once, before this method returns, with code "999" and
		// success false. No transaction id is used and no coroutine starts.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("Please check network connection!!");
			NetworkResult resultState = new NetworkResult();
			resultState._code = "999"; //Network Error Code
			resultState._success = false;
			responseCallback.Invoke(resultState);
			return;
		}
		
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		
		getDefaultParam(dicParam);

		dicParam.Add("version", version);
		dicParam.Add("device_id", device_id);
		dicParam.Add("push_token", push_token);

		// Japanese maps to "JPN", Korean to "KOR", and every other system language to "ENG".
		string lang = "ENG";
		if(Application.systemLanguage == SystemLanguage.Japanese)
		{
			lang = "JPN";
		}
		else if(Application.systemLanguage == SystemLanguage.Korean)
		{
			lang = "KOR";
		}
		else
		{
			lang = "ENG";
		}
		dicParam.Add("language", lang);
		
		string param = Json.Serialize(dicParam);
		Debug.Log("Token = " + param);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d", "y");
		
		int tid = _transaction_id++;
		dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(coroutineNetworkHandler(tid, "insertPushToken.jsp", wwwForm));
	}

	/*
	 * To sender
	 */ 
	public void access(string device_id, string fb_id, string fb_name, string fb_photo, string push_token, string version, OnNetworkResult responseCallback)
	{
		Debug.Log("NetworkHandler::access()");
		
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("Please check network connection!!");
			NetworkResult resultState = new NetworkResult();
			resultState._code = "999"; //Network Error Code
			resultState._success = false;
			responseCallback.Invoke(resultState);
			return;
		}
		
		// Builds its parameters without getDefaultParam, so "fbid" comes from the argument rather
		// than the stored uid, and "platform" is always set: "AZ" for Amazon, "GL" otherwise.
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		
		dicParam.Add("version", version);
		dicParam.Add("platform", Utility.ANDROID_AMAZON ? "AZ" : "GL");	// Amazon / GooglePlay

		dicParam.Add("ticket", "ticket");

		dicParam.Add("device_id", device_id);

		dicParam.Add("fbid", fb_id);

		dicParam.Add("fbname", fb_name);

		dicParam.Add("fbphoto", fb_photo);

		// An empty token leaves the "push_token" key out of the request.
		if (push_token.Length > 0) {
			dicParam.Add("push_token", push_token);
		}

		string param = Json.Serialize(dicParam);
		Debug.Log("Token = " + param);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d", "y");
		
		int tid = _transaction_id++;
		dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(coroutineNetworkHandler(tid, "access.jsp", wwwForm));
	}

	/*
	 * To sender
	 */		
	public void insertRelation(List<Buddy> listFriends, OnNetworkResult responseCallback)
	{
		Debug.Log("NetworkHandler::insertRelations()");
		
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("Please check network connection!!");
			NetworkResult resultState = new NetworkResult();
			resultState._code = "999"; //Network Error Code
			resultState._success = false;
			responseCallback.Invoke(resultState);
			return;
		}
		
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		
		getDefaultParam(dicParam);
		
		// Each friend becomes a small object holding only its id. "count" always equals the list
		// length; for example, three friends send count 3 and three entries, and an empty list
		// sends count 0 and an empty array.
		List<object> arrData = new List<object>();
		foreach(Buddy item in listFriends)
		{
			Dictionary<string, object> friend_list = new Dictionary<string, object>();
			friend_list.Add("fbid", item.id);
			arrData.Add(friend_list);
		}

		dicParam.Add("count", arrData.Count);
		dicParam.Add("friend_list", arrData);
		
		string param = Json.Serialize(dicParam);
		Debug.Log("Token = " + param);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d", "y");
		
		int tid = _transaction_id++;
		dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(coroutineNetworkHandler(tid, "insertRelation.jsp", wwwForm));
	}
	
	/*
	 * To sender
	 */	
	public void selectFriendScore(OnNetworkResult responseCallback)
	{
		Debug.Log("NetworkHandler::selectFriendScore()");
		
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("Please check network connection!!");
			NetworkResult resultState = new NetworkResult();
			resultState._code = "999"; //Network Error Code
			resultState._success = false;
			responseCallback.Invoke(resultState);
			return;
		}
		
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		getDefaultParam(dicParam);
		
		string param = Json.Serialize(dicParam);
		Debug.Log("Token = " + param);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d", "y");
		
		int tid = _transaction_id++;
		dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(coroutineNetworkHandler(tid, "selectFriendScore.jsp", wwwForm));
	}


	/*
	 * To sender
	 */	
	public void userdata(string target_uid, OnNetworkResult responseCallback)
	{
		Debug.Log("NetworkHandler::userdata()");
		
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("Please check network connection!!");
			NetworkResult resultState = new NetworkResult();
			resultState._code = "999"; //Network Error Code
			resultState._success = false;
			responseCallback.Invoke(resultState);
			return;
		}
		
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		getDefaultParam(dicParam);
		// The target id is sent in addition to the caller's own "fbid" from getDefaultParam.
		dicParam.Add("target_fbid", target_uid);
		
		string param = Json.Serialize(dicParam);
		Debug.Log("Token = " + param);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d", "y");
		
		int tid = _transaction_id++;
		dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(coroutineNetworkHandler(tid, "userdata.jsp", wwwForm));
	}

	
	/*
	 * To sender
	 */		
	public void selectStageScore(int stage, OnNetworkResult responseCallback)
	{
		Debug.Log("NetworkHandler::stage()");
		
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("Please check network connection!!");
			NetworkResult resultState = new NetworkResult();
			resultState._code = "999"; //Network Error Code
			resultState._success = false;
			responseCallback.Invoke(resultState);
			return;
		}
		
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		
		getDefaultParam(dicParam);
		
		dicParam.Add("stage", stage);
		
		string param = Json.Serialize(dicParam);
		Debug.Log("Token = " + param);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d", "y");
		
		int tid = _transaction_id++;
		dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(coroutineNetworkHandler(tid, "selectStageScore.jsp", wwwForm));
	}

	/*
	 * To sender
	 */		
	public void updateUserScore(int stage, int score, int ticket, OnNetworkResult responseCallback)
	{	
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("Please check network connection!!");
			NetworkResult resultState = new NetworkResult();
			resultState._code = "999"; //Network Error Code
			resultState._success = false;
			responseCallback.Invoke(resultState);
			return;
		}
		
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		
		getDefaultParam(dicParam);
		
		dicParam.Add("stage", stage);
		dicParam.Add("score", score);
		dicParam.Add("ticket", ticket);
		
		string param = Json.Serialize(dicParam);
		Debug.Log("[Network :: updateUserScore -> Token = " + param);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d", "y");

		int tid = _transaction_id++;
		dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(coroutineNetworkHandler(tid, "updateUserScore.jsp", wwwForm));
	}
	
	
	/*
	 * To sender
	 */	
	public void updateStageScore(List<Score> listStageScore, OnNetworkResult responseCallback)
	{
		Debug.Log("NetworkHandler::insertRelations()");
		
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("Please check network connection!!");
			NetworkResult resultState = new NetworkResult();
			resultState._code = "999"; //Network Error Code
			resultState._success = false;
			responseCallback.Invoke(resultState);
			return;
		}
		
		Dictionary<string, object> dicParam = new Dictionary<string, object>();
		
		getDefaultParam(dicParam);
		// Each score becomes a {stage, score} object. For example, two cleared stages give count 2
		// and a two-entry "clear_info" array.
		List<object> arrData = new List<object>();
		foreach(Score item in listStageScore)
		{
			Dictionary<string, object> stage_score = new Dictionary<string, object>();
			stage_score.Add("stage", item.stage);
			stage_score.Add("score", item.score);

			arrData.Add(stage_score);
		}
		
		
		dicParam.Add("count", arrData.Count);
		dicParam.Add("clear_info", arrData);
		
		string param = Json.Serialize(dicParam);
		Debug.Log("Token = " + param);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("token", Json.Serialize(dicParam));
		wwwForm.AddField("d", "y");
		
		int tid = _transaction_id++;
		dicTransaction.Add(tid, responseCallback);
		
		StartCoroutine(coroutineNetworkHandler(tid, "updateStageScore.jsp", wwwForm));
	}


	/* --------------------------------------------------------------------
	 * Coroutines
	 * 
	 * 
	 *  -------------------------------------------------------------------*/
	
	private IEnumerator coroutineNetworkHandler(int tid, string method, WWWForm wwwForm)
	{
		string target_url = SERVER_IP + method;
		// The WWW object starts the POST; yielding it resumes this coroutine only after the
		// download finishes or fails.
		WWW www = new WWW(target_url, wwwForm);
		
		yield return www;
		
		string response = www.text;
		
		// The key check means a callback runs at most once per id, even if the dictionary was
		// changed while the request was pending.
		if(dicTransaction.ContainsKey(tid))
		{
			OnNetworkResult responseCallback = dicTransaction[tid];
			
			// A non-empty body is trimmed and parsed. An empty or missing body, which is what a
			// failed request produces, is reported as code "500" with success false.
			if(! string.IsNullOrEmpty(response))
			{
				NetworkResult result = new NetworkResult(response.Trim());
				responseCallback.Invoke(result);
			}
			else
			{
				NetworkResult result = new NetworkResult();
				result._code = "500"; //Network Error Code
				result._success = false;
				responseCallback.Invoke(result);
			}
			
			// Removed after the callback returns, so a callback that starts a new request gets a
			// new id and never overwrites this entry.
			dicTransaction.Remove(tid);
		}
		
	}

}



/// <summary>
/// Holds one server reply. The parameterless constructor makes a failed result, and callers set the
/// code themselves; the string constructor parses a JSON body.
/// </summary>
public class NetworkResult
{
	public bool _success;
	public string response = string.Empty;
	public string _code = string.Empty;
	public string _value = string.Empty;
	private Dictionary<string, object> _data = null;
	
	public NetworkResult()
	{
	}
	
	public NetworkResult(string response)
	{
		this.response = response;
		
		// A body that is not a JSON object, or has no "code" key, yields success false with an
		// empty code, value and data.
		Dictionary<string, object> dics = Json.Deserialize(response) as Dictionary<string, object>;
		if (dics != null && dics.ContainsKey("code"))
		{
			_code = dics["code"] as string;
			// Only the exact string "200" counts as success. For example,
			// {"code":"200","value":"ok"} gives success true, value "ok" and data null, while
			// {"code":"404"} gives success false and code "404".
			if(_code.Equals("200"))
			{
				_success = true;
			}
			else
			{
				_success = false;
			}
		}
		else
		{
			_success = false;
			return;
		}
		
		if (dics.ContainsKey("value")) 
		{
			_value = dics["value"] as string;
		}
		
		if (dics.ContainsKey("data")) 
		{
			// The "data" field stays null unless the reply holds a JSON object under "data".
			_data = dics["data"] as Dictionary<string, object>;
		}
	}
	
	public bool success
	{
		get { return _success; }
	}
	
	public string code
	{
		get { return _code; }
	}
	
	public string value
	{
		get { return _value; }
	}
	
	public Dictionary<string, object> data
	{
		get { return _data; }
	}
}
