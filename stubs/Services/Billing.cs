// Stand-in for the in-app purchase plugin IAPManager: every purchase answers unpaid; only a test completes one.
using System;

public static class IAPManager
{
	public static event Action<string> OnPurchaseCompleted, OnPurchaseRevoked, OnPurchaseFailed;

	/// <summary>The store is never paid here, so a purchase always fails.</summary>
	public static void Purchase(string id)
	{
		if (OnPurchaseFailed != null) OnPurchaseFailed(id);
	}

	public static void CompletePurchase(string id)
	{
		if (OnPurchaseCompleted != null) OnPurchaseCompleted(id);
	}

	public static void RevokePurchase(string id)
	{
		if (OnPurchaseRevoked != null) OnPurchaseRevoked(id);
	}
}
