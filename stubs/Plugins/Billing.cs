// Stand-in for the store's billing (Stan's Assets' UM_InAppPurchaseManager). It is not the store:
// products and their prices come from catalog.json (the store console's part), and a purchase
// answers unpaid unless a test's own call has set the stand-in to pay.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class UM_InAppProduct
{
	public string id { get; internal set; }

	public string LocalizedPrice { get; internal set; }
}

public class UM_PurchaseResult
{
	public bool isSuccess { get; internal set; }

	public UM_InAppProduct product { get; internal set; }

	public string TransactionId { get; internal set; }

	public string purchaseData { get; internal set; }

	public string signature { get; internal set; }
}

public class UM_InAppPurchaseManager : SA.Pattern.Singleton<UM_InAppPurchaseManager>
{
	static readonly Dictionary<string, string> catalog = ReadCatalog();
	static bool paying;

	/// <summary>Setting: the store can be reached (STUB_BILLING=0 says it cannot).</summary>
	public static bool BillingAvailable = Environment.GetEnvironmentVariable("STUB_BILLING") != "0";

	public static event Action<UM_PurchaseResult> OnPurchaseFinished;

	static UM_InAppPurchaseManager()
	{
		Host.Resetting += () =>
		{
			paying = false;
			OnPurchaseFinished = null;
		};
	}

	static Dictionary<string, string> ReadCatalog()
	{
		using (var stream = typeof(UM_InAppPurchaseManager).Assembly.GetManifestResourceStream("catalog.json"))
		{
			return JsonSerializer.Deserialize<Dictionary<string, string>>(stream);
		}
	}

	/// <summary>For a test's own call only: makes the next purchases succeed (true) or fail.</summary>
	public static void PayForTest(bool pays)
	{
		paying = pays;
	}

	public static UM_InAppPurchaseManager Client
	{
		get { return Instance; }
	}

	public bool IsConnected { get; private set; }

	// The store answers on the next frame.
	public void Connect()
	{
		Host.OnNextFrame(() =>
		{
			IsConnected = BillingAvailable;
			Debug.Log("[billing] " + (IsConnected ? "connected" : "not available"));
		});
	}

	public static UM_InAppProduct GetProductById(string id)
	{
		return catalog.TryGetValue(id, out var price) ? new UM_InAppProduct { id = id, LocalizedPrice = price } : null;
	}

	public void Purchase(string productId)
	{
		var result = new UM_PurchaseResult { product = GetProductById(productId), isSuccess = paying && IsConnected };
		if (result.isSuccess)
		{
			result.TransactionId = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 16);
			result.purchaseData = JsonSerializer.Serialize(new { orderId = result.TransactionId, productId });
			result.signature = "stand-in";
		}
		Debug.Log("[billing] purchase of " + productId + (result.isSuccess ? " paid" : " not paid"));
		Host.OnNextFrame(() => OnPurchaseFinished?.Invoke(result));
	}
}
