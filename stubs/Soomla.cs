// Stand-in for the store SDK and its market, a billing stand-in: the market answers unpaid, so a
// purchase never raises a balance. Only a test's own GiveItem call may.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soomla.Store {
	public interface IStoreAssets {
		int GetVersion ();
		VirtualCurrency[] GetCurrencies ();
		VirtualGood[] GetGoods ();
		VirtualCurrencyPack[] GetCurrencyPacks ();
		VirtualCategory[] GetCategories ();
	}

	public class VirtualGood {
		internal string itemId;
	}

	/// <summary>
	/// A good bought once and kept: it holds at most 1.
	/// </summary>
	public class LifetimeVG : VirtualGood {
		public LifetimeVG (string name, string description, string itemId, PurchaseWithMarket purchaseType) {
			this.itemId = itemId;
		}
	}

	public class PurchaseWithMarket {
		public PurchaseWithMarket (string productId, double price) {
		}
	}

	public class VirtualCurrency {
	}

	public class VirtualCurrencyPack {
	}

	public class VirtualCategory {
	}

	public static class StoreEvents {
		public static Action OnSoomlaStoreInitialized;
	}

	public static class SoomlaStore {
		/// <summary>
		/// Keeps the goods of the assets, with the balances that the market holds for them: none.
		/// </summary>
		public static void Initialize (IStoreAssets assets) {
			StoreInventory.balances = assets.GetGoods ().ToDictionary (g => g.itemId, g => 0);
			StoreEvents.OnSoomlaStoreInitialized?.Invoke ();
		}
	}

	public static class StoreInventory {
		internal static Dictionary<string, int> balances = new Dictionary<string, int> ();

		/// <summary>
		/// Throws for an id that the store's assets don't define.
		/// </summary>
		public static int GetItemBalance (string itemId) {
			return balances [itemId];
		}

		/// <summary>
		/// The market answers unpaid: nothing is bought.
		/// </summary>
		public static void BuyItem (string itemId) {
		}

		/// <summary>
		/// For tests only: the good as if paid for. A lifetime good holds at most 1.
		/// </summary>
		public static void GiveItem (string itemId, int amount) {
			balances [itemId] = Math.Min (balances [itemId] + amount, 1);
		}
	}
}
