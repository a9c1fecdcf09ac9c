// Stands in for Stan's Assets AndroidNative Google Play billing (AndroidInAppPurchaseManager): sells what storeProducts lists; a purchase answers cancelled unless a test sets answerPaidForTest; answers come on the next frame.
using System.Collections.Generic;

/// <summary>
/// The manager changes its inventory at once and queues each answer, which Update passes to the
/// EventDispatcher listeners under its event name.
/// </summary>
public class GoogleProductTemplate
{
	public string SKU;
	public string price;
	public string title;
	public string description;
	public long priceAmountMicros;
	public string priceCurrencyCode;
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class BillingResult
{
	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
	{
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;
	public bool isSuccess { get { return response == 0; } }
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	public List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();

	public bool IsProductPurchased(string sku)
	{
		return purchases.Exists(p => p.SKU == sku);
	}
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	// the store's catalogue (filled by the start program or a test)
	public static readonly List<GoogleProductTemplate> storeProducts = new List<GoogleProductTemplate>();
	// set only by a test: purchases are paid
	public static bool answerPaidForTest;

	public AndroidInventory inventory = new AndroidInventory();
	private readonly List<string> skus = new List<string>();
	private readonly Queue<KeyValuePair<string, BillingResult>> answers = new Queue<KeyValuePair<string, BillingResult>>();

	public void resetStore()
	{
		skus.Clear();
	}

	public void addProduct(string sku)
	{
		skus.Add(sku);
	}

	public void loadStore()
	{
		answer("on_billing_setup_finished", new BillingResult(0, "Setup successful."));
	}

	public void retrieveProducDetails()
	{
		inventory.products = storeProducts.FindAll(p => skus.Contains(p.SKU));
		answer("on_retrieve_produc_finished", new BillingResult(0, "Inventory refresh done."));
	}

	public void purchase(string sku)
	{
		if (!answerPaidForTest)
		{
			answer("on_product_purchased", new BillingResult(1, "User canceled."));
			return;
		}
		// A SKU that is already owned, or is not in the catalogue, is still bought here, while
		// Google Play refuses such purchases with an error response.
		GooglePurchaseTemplate bought = new GooglePurchaseTemplate { SKU = sku };
		inventory.purchases.Add(bought);
		answer("on_product_purchased", new BillingResult(0, "Success", bought));
	}

	public void consume(string sku)
	{
		GooglePurchaseTemplate owned = inventory.purchases.Find(p => p.SKU == sku);
		if (owned == null)
		{
			answer("on_product_consumed", new BillingResult(8, "Item not owned."));
			return;
		}
		inventory.purchases.Remove(owned);
		answer("on_product_consumed", new BillingResult(0, "Success", owned));
	}

	private void answer(string eventName, BillingResult result)
	{
		answers.Enqueue(new KeyValuePair<string, BillingResult>(eventName, result));
	}

	void Update()
	{
		int count = answers.Count;
		for (int i = 0; i < count; i++)
		{
			KeyValuePair<string, BillingResult> a = answers.Dequeue();
			dispatch(a.Key, a.Value);
		}
	}
}
