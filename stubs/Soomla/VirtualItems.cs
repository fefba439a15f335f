// Stand-in for the Soomla store SDK: the items of a store catalogue.
namespace Soomla.Store
{
	public abstract class VirtualItem
	{
		public readonly string ItemId;

		protected VirtualItem(string itemId)
		{
			ItemId = itemId;
		}
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string itemId) : base(itemId)
		{
		}
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public readonly PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string itemId, PurchaseType purchaseType) : base(itemId)
		{
			PurchaseType = purchaseType;
			PurchaseType.AssociatedItem = this;
		}
	}

	/// <summary>
	/// Giving one pack gives CurrencyAmount of the currency; the pack itself has no balance.
	/// </summary>
	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public readonly int CurrencyAmount;
		public readonly string CurrencyItemId;

		public VirtualCurrencyPack(string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType) : base(itemId, purchaseType)
		{
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
		}
	}

	/// <summary>
	/// Bought once and kept for life: its balance is 0 or 1.
	/// </summary>
	public class LifetimeVG : PurchasableVirtualItem
	{
		public LifetimeVG(string itemId, PurchaseType purchaseType) : base(itemId, purchaseType)
		{
		}
	}
}
