// Stand-in for the Soomla store (billing), Soomla.Store.SoomlaStore: it answers unpaid. The store is
// shown and, on the next frame, the purchase flow ends unpaid (OnMarketPurchaseCancelled); the order
// stays pending, like a payment that may still come later, and never completes on its own: nothing
// is ever granted unless a test completes it through CompletePendingPurchase.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	public static class SoomlaStore
	{
		/// <summary>
		/// Product ids of the purchases started and not completed, in order.
		/// </summary>
		public static List<string> Pending = new List<string>();

		/// <summary>
		/// Raised with the product id when a purchase completes.
		/// </summary>
		public static event Action<string> OnMarketPurchase;

		/// <summary>
		/// Raised with the product id when the purchase flow ends without payment.
		/// </summary>
		public static event Action<string> OnMarketPurchaseCancelled;

		/// <summary>
		/// Takes the game's IStoreAssets (declared in src/, which the stand-ins cannot reference).
		/// </summary>
		public static void Initialize(object storeAssets)
		{
			Debug.Log("[Soomla] store initialized");
		}

		public static void BuyMarketItem(string productId, string payload)
		{
			Pending.Add(productId);
			Debug.Log("[Soomla] purchase of " + productId + " started (payload " + payload + "), pending");
			NextFrame.Run(() =>
			{
				Debug.Log("[Soomla] purchase of " + productId + " not paid");
				if (OnMarketPurchaseCancelled != null)
				{
					OnMarketPurchaseCancelled(productId);
				}
			});
		}

		/// <summary>
		/// Test hook, never called by the program: completes the oldest pending purchase of the
		/// product and raises OnMarketPurchase. Returns false (and raises nothing) when no purchase
		/// of it is pending.
		/// </summary>
		public static bool CompletePendingPurchase(string productId)
		{
			if (!Pending.Remove(productId))
			{
				return false;
			}
			Debug.Log("[Soomla] purchase of " + productId + " completed");
			if (OnMarketPurchase != null)
			{
				OnMarketPurchase(productId);
			}
			return true;
		}
	}
}
