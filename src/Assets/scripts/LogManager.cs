/*
 * Mirrors log strings into an on-screen label. The static Log writes to CGLog, appends to the
 * first LogManager found and returns whether one existed. Each append sets the label's alpha to
 * zero.
 */
using UnityEngine;

public class LogManager : MonoBehaviour {	
	public UILabel logLabel;
	
	public static bool Log(string _s) {
		CGLog.Normal("IN LOGMANAGER : " + _s);
		
		LogManager logManager = (LogManager)FindObjectOfType(typeof(LogManager));
		
		if (logManager != null) {
			logManager.addStringForLogging(_s);
			
			return true;
		}
		
		CGLog.Warning("Attach LogManager if you want.");
		
		return false;
	}

	public void addStringForLogging(string _s) {
		string temp = logLabel.text;
		temp = temp + "\n" + _s;
		
		logLabel.text = temp;
		logLabel.alpha = 0f;
	}
	
	void Start () {	
		logLabel.text = string.Empty;
	}
}
