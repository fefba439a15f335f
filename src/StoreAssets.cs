using Soomla.Store;

/// <summary>
/// The game's store catalogue, handed to SoomlaStore.Initialize. Market product ids are the item ids.
/// </summary>
public class StoreAssets : IStoreAssets
{
	public const string COINS = "coins";

	/// <summary>
	/// Given by SoomlaPlugin when the store starts, so the default skins are always owned.
	/// </summary>
	public static readonly string[] OWNED_FROM_START = { "cs_bg_black", "cs_bs_normal" };

	public VirtualCurrency[] GetCurrencies()
	{
		return new VirtualCurrency[] { new VirtualCurrency(COINS) };
	}

	public VirtualCurrencyPack[] GetCurrencyPacks()
	{
		return new VirtualCurrencyPack[]
		{
			new VirtualCurrencyPack("coins_pack1", 5000, COINS, new PurchaseWithMarket("coins_pack1", 0.99)),
			new VirtualCurrencyPack("coins_pack2", 15000, COINS, new PurchaseWithMarket("coins_pack2", 1.99)),
			new VirtualCurrencyPack("coins_pack3", 40000, COINS, new PurchaseWithMarket("coins_pack3", 4.99))
		};
	}

	public LifetimeVG[] GetGoods()
	{
		return new LifetimeVG[]
		{
			new LifetimeVG("remove_ads", new PurchaseWithMarket("remove_ads", 1.99)),

			// Background colours.
			Skin("cs_bg_black", 0),
			Skin("cs_bg_grey", 500),
			Skin("cs_bg_red", 500),
			Skin("cs_bg_orange", 500),
			Skin("cs_bg_yellow", 500),
			Skin("cs_bg_green", 500),
			Skin("cs_bg_cyan", 500),
			Skin("cs_bg_blue", 500),
			Skin("cs_bg_purple", 500),
			Skin("cs_bg_magenta", 500),

			// Bubble forms.
			Skin("cs_bs_normal", 0),
			Skin("cs_bs_octagonal", 1000),
			Skin("cs_bs_square", 1500),
			Skin("cs_bs_star", 2000)
		};
	}

	private static LifetimeVG Skin(string itemId, int coins)
	{
		return new LifetimeVG(itemId, new PurchaseWithVirtualItem(COINS, coins));
	}
}
