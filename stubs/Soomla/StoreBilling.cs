// Stand-in for the Soomla store SDK: the market's billing service. It answers unpaid (cancelled) unless a test's own call pays.
using System;
using System.Collections.Generic;
using System.IO;

namespace Soomla.Store
{
	public static class StoreBilling
	{
		private static bool s_paid;

		/// <summary>
		/// The billing account's record of what it keeps for the player (not the game's own data).
		/// </summary>
		private static string FilePath
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, "billing_owned.txt"); }
		}

		/// <summary>
		/// Only for a test's own code: from then on in this run, market purchases are paid. Every run starts unpaid.
		/// </summary>
		public static void SetPaid(bool paid)
		{
			s_paid = paid;
		}

		/// <summary>
		/// A paid item that is not consumable is kept, so a restore gives it back.
		/// </summary>
		public static bool Buy(string productId, bool consumable)
		{
			Console.WriteLine("[billing] buy " + productId + " -> " + (s_paid ? "paid" : "cancelled"));

			if (s_paid && !consumable)
			{
				List<string> owned = Owned();
				if (!owned.Contains(productId))
				{
					owned.Add(productId);
					Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
					File.WriteAllLines(FilePath, owned);
				}
			}

			return s_paid;
		}

		public static List<string> Restore()
		{
			List<string> owned = Owned();
			Console.WriteLine("[billing] restore -> " + (owned.Count == 0 ? "nothing" : string.Join(",", owned)));
			return owned;
		}

		private static List<string> Owned()
		{
			if (!File.Exists(FilePath))
			{
				return new List<string>();
			}
			return new List<string>(File.ReadAllLines(FilePath));
		}
	}
}
