/*
 * Supplies a store version plus currency, good, pack and category arrays.
 */
namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();

		VirtualCurrency[] GetCurrencies();

		VirtualGood[] GetGoods();

		VirtualCurrencyPack[] GetCurrencyPacks();

		VirtualCategory[] GetCategories();
	}
}
