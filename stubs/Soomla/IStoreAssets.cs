// Stand-in for the Soomla store SDK: the catalogue a game hands to SoomlaStore.Initialize.
namespace Soomla.Store
{
	public interface IStoreAssets
	{
		VirtualCurrency[] GetCurrencies();
		VirtualCurrencyPack[] GetCurrencyPacks();
		LifetimeVG[] GetGoods();
	}
}
