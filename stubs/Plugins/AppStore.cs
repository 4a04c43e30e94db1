// Stand-in for the app store's billing service that BQIAPManager buys from: it answers every
// purchase as not paid. Only a test's own call to PayNextPurchase makes the next one pay.
using System;
using UnityEngine;

public static class AppStore
{
	static bool payNext;

	/// <summary>For tests: the next purchase is paid.</summary>
	public static void PayNextPurchase() { payNext = true; }

	/// <summary>Answers paid with a receipt naming the product, the payload and an order, or not paid with none.</summary>
	public static void Buy(string productId, string payload, Action<bool, string> done)
	{
		bool paid = payNext;
		payNext = false;
		Device.Show("Store", (paid ? "paid for " : "not paid: ") + productId);
		done(paid, paid ? JsonUtility.ToJson(new Receipt { orderId = Guid.NewGuid().ToString("N"), productId = productId, developerPayload = payload }) : null);
	}

	[Serializable]
	class Receipt { public string orderId, productId, developerPayload; }
}
