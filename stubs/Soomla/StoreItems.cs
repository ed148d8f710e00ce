// Stand-in for the Soomla store's item model (Soomla.Store): the types that src/Soomla/ names in its
// events and IStoreAssets. Nothing in the game reads their members, so they carry none.
namespace Soomla.Store
{
	public class MarketItem
	{
	}

	public class PurchasableVirtualItem
	{
	}

	public class VirtualCategory
	{
	}

	public class VirtualCurrency
	{
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
	}

	public class VirtualGood : PurchasableVirtualItem
	{
	}
}
