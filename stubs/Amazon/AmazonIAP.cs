// Stands in for the Amazon In-App Purchasing plug-in (v1): the store sells what storeItems lists; purchases answer failed unless a test sets answerPaidForTest.
using System;
using System.Collections.Generic;

public class AmazonItem
{
	public string description;
	public string price;
	public string sku;
	public string title;
}

public class AmazonReceipt
{
	public string sku;

	public override string ToString()
	{
		return "sku: " + sku;
	}
}

public static class AmazonIAPManager
{
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action itemDataRequestFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void itemDataRequestFinished(List<string> unavailable, List<AmazonItem> items)
	{
		if (itemDataRequestFinishedEvent != null) itemDataRequestFinishedEvent(unavailable, items);
	}

	internal static void purchaseSuccessful(AmazonReceipt receipt)
	{
		if (purchaseSuccessfulEvent != null) purchaseSuccessfulEvent(receipt);
	}

	internal static void purchaseFailed(string reason)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(reason);
	}
}

public static class AmazonIAP
{
	// the store's catalogue (filled by the start program or a test); a sku it lacks is unavailable
	public static readonly List<AmazonItem> storeItems = new List<AmazonItem>();
	// set only by a test: purchases succeed
	public static bool answerPaidForTest;

	public static void initiateItemDataRequest(string[] skus)
	{
		List<string> unavailable = new List<string>();
		List<AmazonItem> items = new List<AmazonItem>();
		foreach (string sku in skus)
		{
			AmazonItem item = storeItems.Find(i => i.sku == sku);
			if (item != null) items.Add(item);
			else unavailable.Add(sku);
		}
		AmazonIAPManager.itemDataRequestFinished(unavailable, items);
	}

	public static void initiatePurchaseRequest(string sku)
	{
		if (answerPaidForTest)
			AmazonIAPManager.purchaseSuccessful(new AmazonReceipt { sku = sku });
		else
			AmazonIAPManager.purchaseFailed("FAILED: purchase cancelled");
	}

	public static void Log(string message) { }

	public static void LogWarning(string message) { }
}
