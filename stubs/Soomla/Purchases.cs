// Stand-in for the Soomla store SDK: how an item is paid for (with another item or on the market).
using System;
using System.Globalization;

namespace Soomla.Store
{
	public class PurchaseWithVirtualItem : PurchaseType
	{
		public readonly string TargetItemId;
		public readonly int Amount;

		public PurchaseWithVirtualItem(string targetItemId, int amount)
		{
			TargetItemId = targetItemId;
			Amount = amount;
		}

		public override void Buy(string payload)
		{
			if (!CanAfford())
			{
				throw new InvalidOperationException("not enough " + TargetItemId + " to buy " + AssociatedItem.ItemId);
			}

			StoreInventory.TakeItem(TargetItemId, Amount);
			StoreInventory.GiveItem(AssociatedItem.ItemId, 1);

			if (StoreEvents.OnItemPurchased != null)
			{
				StoreEvents.OnItemPurchased(AssociatedItem, payload);
			}
		}

		public override bool CanAfford()
		{
			return StoreInventory.GetItemBalance(TargetItemId) >= Amount;
		}

		public override string GetPrice()
		{
			return Amount.ToString(CultureInfo.InvariantCulture);
		}
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public readonly MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price)
		{
			MarketItem = new MarketItem(productId, price);
		}

		public override void Buy(string payload)
		{
			SoomlaStore.BuyMarketItem(MarketItem.ProductId, payload);
		}

		/// <summary>
		/// The market takes the money, so the player can always try.
		/// </summary>
		public override bool CanAfford()
		{
			return true;
		}

		public override string GetPrice()
		{
			return MarketItem.MarketPriceAndCurrency;
		}
	}

	public class MarketItem
	{
		public readonly string ProductId;
		public readonly double Price;

		/// <summary>
		/// Empty until SoomlaStore.RefreshMarketItemsDetails fills it, e.g. "$0.99".
		/// </summary>
		public string MarketPriceAndCurrency = string.Empty;

		public MarketItem(string productId, double price)
		{
			ProductId = productId;
			Price = price;
		}
	}
}
