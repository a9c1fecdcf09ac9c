/*
 * Wraps the current Unity Android activity so game code can invoke Java methods on it by name. The
 * constructor fetches the activity once from UnityPlayer's static currentActivity. The shared
 * instance is built lazily on first use, and the static Call routes through it. Calls return false
 * instead of throwing when no activity was obtained or the Java call raised an exception.
 */
using UnityEngine;

public class AndroidLinkManager 
{
	private AndroidJavaObject androidObject = null;

	public AndroidLinkManager()
	{
		this.androidObject = null;
		AndroidJavaClass tmpClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if (tmpClass != null) {
			this.androidObject = tmpClass.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}


	#region Properties
	
	private static AndroidLinkManager singletonInstance = null;
	public static AndroidLinkManager sharedManager
	{
		get {
			if (singletonInstance == null) {
				singletonInstance = new AndroidLinkManager();
				if (singletonInstance == null) {
					CGLog.Normal("AndroidLinkManager make FAIL.");
				}
			}
			return singletonInstance;
		}
	}
	
	#endregion

	public bool _call(string _method, params object[] _args)
	{
		if (this.androidObject == null) {
			return false;
		}

		// Any exception from the Java side, such as a missing method, is logged as a warning and
		// reported as false.
		try
		{
			this.androidObject.Call(_method, _args);
			return true;
		} catch(System.Exception e) {
			CGLog.Warning("CANNOT FIND METHOD, " + e);
		}
		return false;
	}

	public static bool Call(string _method, params object[] _args)
	{
		return AndroidLinkManager.sharedManager._call(_method, _args);
	}

	// 현재 엑티비티 정보를 가져옴.
	public AndroidJavaObject context
	{
		get {
			if (this.androidObject == null) {
				return null;
			}
			// Asks the activity for its application context on every read, and returns null when
			// no activity was obtained.
			return this.androidObject.Call<AndroidJavaObject>("getApplicationContext");
		}
	}

}
