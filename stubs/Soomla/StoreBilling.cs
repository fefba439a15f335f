// Stand-in for the Soomla store SDK: the market's billing service. It answers unpaid (cancelled) unless a test's own call pays.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public static class StoreBilling
	{
		private static bool s_paid;

		/// <summary>
		/// What was paid in this run, kept in memory only: no file can own an item.
		/// </summary>
		private static List<string> s_owned = new List<string>();

		/// <summary>
		/// Only for a test's own code: from then on in this run, market purchases are paid. Every run starts unpaid.
		/// </summary>
		public static void SetPaid(bool paid)
		{
			s_paid = paid;
		}

		/// <summary>
		/// A paid item that is not consumable is kept for this run, so a restore gives it back.
		/// </summary>
		public static bool Buy(string productId, bool consumable)
		{
			Console.WriteLine("[billing] buy " + productId + " -> " + (s_paid ? "paid" : "cancelled"));

			if (s_paid && !consumable && !s_owned.Contains(productId))
			{
				s_owned.Add(productId);
			}

			return s_paid;
		}

		public static List<string> Restore()
		{
			Console.WriteLine("[billing] restore -> " + (s_owned.Count == 0 ? "nothing" : string.Join(",", s_owned)));
			return new List<string>(s_owned);
		}
	}
}
