// Stands in for the Flurry Android analytics plug-in (FlurryAgent): records each call in a list a test can read.
using System.Collections.Generic;

public class FlurryAgent
{
	public static readonly FlurryAgent Instance = new FlurryAgent();
	public static readonly List<string> calls = new List<string>();

	public void setReportLocation(bool report)
	{
		calls.Add("setReportLocation(" + report + ")");
	}

	public void onStartSession(string apiKey)
	{
		calls.Add("onStartSession(" + apiKey + ")");
	}

	public void logEvent(string eventId)
	{
		calls.Add("logEvent(" + eventId + ")");
	}

	public void logEvent(string eventId, Dictionary<string, string> parameters)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> p in parameters) pairs.Add(p.Key + "=" + p.Value);
		calls.Add("logEvent(" + eventId + ", {" + string.Join(", ", pairs) + "})");
	}

	public void onEndSession()
	{
		calls.Add("onEndSession()");
	}
}
