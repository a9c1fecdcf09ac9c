/*
 * Sends messages to Unity's Debug.Log, LogWarning or LogError through one lazily created shared
 * instance, and writes each level only while that instance's matching flag is true.
 */
using UnityEngine;


/// <summary>
/// Log test용 cs
/// </summary>
public class CGLog 
{
	public bool logging;			// Log to console or not
	public bool loggingWarning;		// Log_Warning to console or not
	public bool loggingError;		// Log_Error to console or not

	/// <summary>
	/// All three flags start false, so nothing is logged until a caller turns them on through
	/// _singleton.
	/// </summary>
	public CGLog()
	{
		logging = false;
		loggingWarning = false;
		loggingError = false;
	}

	private static CGLog singletonInstance = null;
	/// <summary>
	/// Created on first access; the static Normal, Warning and Error helpers all go through it, so
	/// flags set here affect every call.
	/// </summary>
	public static CGLog _singleton
	{
		get {
			if( singletonInstance == null )
			{
				singletonInstance = new CGLog();
				
				if( singletonInstance == null ) Debug.LogWarning("CANNOT MAKE SINGLETON");
			}
			
			return singletonInstance;
		}
	}
	
	public static void Normal(object _message)
	{
		_singleton._normalLog(_message);
	}

	public void _normalLog(object _message)
	{
		if( logging ) Debug.Log(_message);	
	}

	public static void Warning(object _message)
	{
		_singleton._warningLog(_message);
	}
	
	
	public void _warningLog(object _message)
	{
		if( loggingWarning ) Debug.LogWarning(_message);
	}
	
	public static void Error(object _message)
	{
		_singleton._errorLog(_message);
	}
	
	public void _errorLog(object _message)
	{
		if( loggingError ) Debug.LogError(_message);
	}
}
