/*
 * Records analytics through the Amazon Insights Android SDK, using JNI bridge objects for custom
 * events, purchase events and session pause and resume. startLog must run before anything else. It
 * creates the insights instance only when Utility.ANDROID_AMAZON is set and otherwise leaves it
 * null. While it is null, every save method returns false and the session and submit methods
 * return at once. All four public saveEvent overloads funnel into one private method, which
 * attaches either a string attribute or an integer metric.
 */
using UnityEngine;
using System;

public class EventLogManager {

    private static EventLogManager singletonInstance = null;
    
	/// <summary>
	/// Creates the single instance lazily on first access, with no locking.
	/// </summary>
	public static EventLogManager sharedManager {
		get {
            if (singletonInstance == null) {
				singletonInstance = new EventLogManager();
                if (singletonInstance == null) {
                    CGLog.Normal("EventLogManager make FAIL.");
                }
            }
            return singletonInstance;
		}
	}

	AndroidJavaObject insights;

	public void startLog() {

		if (Utility.ANDROID_AMAZON) {
			AndroidJavaClass insightsClass = new AndroidJavaClass("com.amazon.insights.AmazonInsights");

			string appID = "YOUR_AMAZON_INSIGHTS_APP_ID";
			string platformKey = "YOUR_AMAZON_INSIGHTS_PLATFORM_KEY";

			AndroidJavaObject credentialsObject = insightsClass.CallStatic<AndroidJavaObject>("newCredentials", appID, platformKey);
			AndroidJavaObject optionsObject = insightsClass.CallStatic<AndroidJavaObject>("newOptions", true, true);
			// Needs the Android context exposed by AndroidLinkManager, so that manager must be
			// ready before startLog runs.
			insights = insightsClass.CallStatic<AndroidJavaObject>("newInstance", credentialsObject, AndroidLinkManager.sharedManager.context, optionsObject);
		} else {
			insights = null;
		}
	}

	// String Event
	public bool saveEvent(EEventType _type, string _name, string _value) {
		return saveEvent(_type.ToString(), _name, _value);
	}

	public bool saveEvent(string _str, string _name, string _value) {
		// String events pass a dummy quantity of 0 and select the attribute path. The integer
		// overload below passes an empty value and selects the metric path.
		return saveEvent(_str, _name, _value, 0, true);
	}

	// Integer Event
	public bool saveEvent(EEventType _type, string _name, int _quantity) {
		return saveEvent(_type.ToString(), _name, _quantity);
	}

	public bool saveEvent(string _str, string _name, int _quantity) {
		return saveEvent(_str, _name, string.Empty, _quantity, false);
	}

	private bool saveEvent(string _str, string _name, string _value, int _quantity, bool _useString) {

		if (insights == null) {
			return false;
		}

		AndroidJavaObject evtClient = insights.Call<AndroidJavaObject>("getEventClient");
		AndroidJavaObject evtObject = evtClient.Call<AndroidJavaObject>("createEvent", _str);
		AndroidJavaObject event1 = null;

		if (_useString) {
			event1 = evtObject.Call<AndroidJavaObject>("withAttribute", _name, _value);
		}
		else {
			// The quantity is wrapped in a java.lang.Integer for the metric call. The wrapper is
			// disposed right after the event has been built from it.
			AndroidJavaObject bInteger = new AndroidJavaObject("java.lang.Integer", _quantity);
			event1 = evtObject.Call<AndroidJavaObject>("withMetric", _name, bInteger);
			bInteger.Dispose();
		}

		// Once the event is recorded, the local JNI references are disposed. A true result means
		// only that the event was recorded, not that it was sent.
		evtClient.Call("recordEvent", event1);
		event1.Dispose();
		evtObject.Dispose();
		evtClient.Dispose();

		return true;
	}

	// IAP Events
	public bool saveIAPEvent(string _productID, string _price, int _quantity) {

		if (insights == null) {
			return false;
		}

		AndroidJavaClass monetizeClass = new AndroidJavaClass("com.amazon.insights.monetization.AmazonMonetizationEventBuilder");

		AndroidJavaObject evtClient = insights.Call<AndroidJavaObject>("getEventClient");
		AndroidJavaObject bEvent = monetizeClass.CallStatic<AndroidJavaObject>("create", evtClient);

		// Each builder call returns the builder, so the variable is reassigned along the chain
		// until build produces the event.
		bEvent = bEvent.Call<AndroidJavaObject>("withProductId", _productID);
		bEvent = bEvent.Call<AndroidJavaObject>("withFormattedItemPrice", _price);
		bEvent = bEvent.Call<AndroidJavaObject>("withQuantity", _quantity);
		AndroidJavaObject bMonetizationEvent = bEvent.Call<AndroidJavaObject>("build");
		evtClient.Call("recordEvent", bMonetizationEvent);

		return true;
	}

	// -----------------------------------

    public void _sendEvents() {

		if (insights == null) {
			return;
		}

    	AndroidJavaObject evtClient = insights.Call<AndroidJavaObject>("getEventClient");
    	// Asks the SDK to send the events it has queued so far.
    	evtClient.Call("submitEvents");
    }

    public void onPause() {

		if (insights == null) {
			return;
		}

        AndroidJavaObject sessionClient = insights.Call<AndroidJavaObject>("getSessionClient");
        sessionClient.Call("pauseSession");
        // Queued events are submitted right after the session is paused, so they go out while the
        // app is leaving the foreground.
        _sendEvents();
    }

    public void onResume() {

		if (insights == null) {
			return;
		}

		AndroidJavaObject sessionClient = insights.Call<AndroidJavaObject>("getSessionClient");
		sessionClient.Call("resumeSession");
    }

    /// <summary>
    /// Static shortcut that goes through sharedManager, creating the instance if needed.
    /// </summary>
    public static void SendEvents() {
    	
    	sharedManager._sendEvents();
    }
}
