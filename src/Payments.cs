using UnityEngine;
using Soomla.Store;

/// <summary>
/// Real-money purchases of the ruby packs through the store. The scene's store object sets the store
/// up as it wakes: the packs (BankGoods) are loaded from Data/bank_rubys and the store's purchase
/// event is followed. A completed purchase marks the player as paying, on that day (FirstPay); that
/// of a bank pack (type 0) reaches Bank.BuyItemFinish, one of an offer (any other type)
/// OfferPopup.BuyOffer. A purchase left unpaid turns the bank's or the offer's buy buttons back on
/// (CanselBuy).
/// </summary>
public class Payments : MonoBehaviour
{
	public static Payments Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
		BankGoods.Initialize(new JSONObject(Resources.Load("Data/bank_rubys").ToString()));
		SoomlaStore.OnMarketPurchase += OnMarketPurchase;
		SoomlaStore.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
	}

	/// <summary>
	/// Starts the purchase; refer (where the bank or offer was opened) goes to the store as payload.
	/// </summary>
	public void BuyCoins(string storeId, string refer)
	{
		SoomlaStore.BuyMarketItem(storeId, refer);
	}

	private void OnMarketPurchase(string productId)
	{
		BankEntity entity = BankGoods.GetItem(productId);
		if (entity == null)
		{
			Debug.LogError("Payments: unknown product " + productId);
			return;
		}
		EventAnalysis.RealPayment(productId, entity.cost, productId, "USD");
		// A real payment makes the player a paying one, whose offers count the days from it; the
		// prices of this session stay the same.
		Main.user.Pays = true;
		PlayerPrefs.SetInt("FirstPay", System.DateTime.UtcNow.DayOfYear);
		Globals.PaySession = true;
		if (entity.type == 0)
		{
			Bank.Instance.BuyItemFinish(entity);
		}
		else
		{
			OfferPopup.Instance.BuyOffer(entity);
		}
	}

	private void OnMarketPurchaseCancelled(string productId)
	{
		if (BankGoods.GetItem(productId).type == 0)
		{
			Bank.Instance.CanselBuy();
		}
		else
		{
			OfferPopup.Instance.CanselBuy();
		}
	}
}
