// Stands in for the FiveRocks (Tapjoy) analytics plug-in: records each call in a list a test can read.
using System.Collections.Generic;

namespace FiveRocksUnity
{
	public static class FiveRocks
	{
		public static readonly List<string> calls = new List<string>();

		public static void SetUserLevel(int level)
		{
			calls.Add("SetUserLevel(" + level + ")");
		}

		public static void TrackEvent(string category, string name, string parameter1)
		{
			calls.Add("TrackEvent(" + category + ", " + name + ", " + parameter1 + ")");
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
		{
			calls.Add("TrackEvent(" + category + ", " + name + ", " + parameter1 + ", " + parameter2 + ", " + value + ")");
		}

		public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId)
		{
			calls.Add("TrackPurchase(" + productId + ", " + currencyCode + ", " + price + ", " + campaignId + ")");
		}
	}
}
