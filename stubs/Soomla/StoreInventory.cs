// Stand-in for the Soomla store SDK: item balances, kept across starts in a file of the game's data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Soomla.Store
{
	public static class StoreInventory
	{
		private static Dictionary<string, int> s_balances;

		private static string FilePath
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, "store_balances.txt"); }
		}

		/// <summary>
		/// An id with no store item gives 0 here without any lookup, while Soomla's StoreInventory
		/// throws VirtualItemNotFoundException for an unknown id.
		/// </summary>
		public static int GetItemBalance(string itemId)
		{
			int balance;
			Balances().TryGetValue(itemId, out balance);
			return balance;
		}

		/// <summary>
		/// A currency pack gives its currency; a lifetime item never goes above 1.
		/// </summary>
		public static void GiveItem(string itemId, int amount)
		{
			VirtualItem item = Find(itemId);

			VirtualCurrencyPack pack = item as VirtualCurrencyPack;
			if (pack != null)
			{
				GiveItem(pack.CurrencyItemId, pack.CurrencyAmount * amount);
				return;
			}

			int balance = GetItemBalance(itemId) + amount;
			if (item is LifetimeVG)
			{
				balance = Math.Min(balance, 1);
			}
			SetBalance(itemId, balance);
		}

		public static void TakeItem(string itemId, int amount)
		{
			Find(itemId);
			SetBalance(itemId, Math.Max(0, GetItemBalance(itemId) - amount));
		}

		public static bool CanAfford(string itemId)
		{
			PurchasableVirtualItem item = SoomlaStore.GetItem(itemId) as PurchasableVirtualItem;
			return item != null && item.PurchaseType.CanAfford();
		}

		public static void BuyItem(string itemId, string payload)
		{
			PurchasableVirtualItem item = Find(itemId) as PurchasableVirtualItem;
			if (item == null)
			{
				throw new ArgumentException(itemId + " cannot be bought");
			}
			item.PurchaseType.Buy(payload);
		}

		/// <summary>
		/// An unknown id throws ArgumentException here, whereas Soomla throws
		/// VirtualItemNotFoundException.
		/// </summary>
		private static VirtualItem Find(string itemId)
		{
			VirtualItem item = SoomlaStore.GetItem(itemId);
			if (item == null)
			{
				throw new ArgumentException("no store item " + itemId);
			}
			return item;
		}

		private static Dictionary<string, int> Balances()
		{
			if (s_balances == null)
			{
				s_balances = new Dictionary<string, int>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int separator = line.LastIndexOf('=');
						if (separator > 0)
						{
							s_balances[line.Substring(0, separator)] = int.Parse(line.Substring(separator + 1), CultureInfo.InvariantCulture);
						}
					}
				}
			}
			return s_balances;
		}

		private static void SetBalance(string itemId, int balance)
		{
			Balances()[itemId] = balance;

			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> entry in s_balances)
			{
				lines.Add(entry.Key + "=" + entry.Value.ToString(CultureInfo.InvariantCulture));
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, lines);
		}
	}
}
