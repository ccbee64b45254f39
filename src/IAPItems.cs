using UnityEngine;
using Soomla.Store;
/// <summary>
/// 
/// Defines the initial games structure for the game's store.
/// 
/// This class defines: <c>VirtualItem</c>s, <c>MarketItem</c>s, <c>VirtualCategory</c>s.
/// </summary>
public class IAPItems : IStoreAssets {
	
	/// <summary>
	/// A lifetime good is bought once and kept. Its item id must match the id IAPManager queries.
	/// </summary>
	public static VirtualGood REMOVE_ADS = new LifetimeVG(
		"No Ads",						// name
		"Remove Ads",                   // description
		"remove_ads",						// item id
		new PurchaseWithMarket("com.cyriren.hoodeehero.iap.removeads", 1.99)
		);

	public static VirtualGood UNLOCK_CHARACTERS = new LifetimeVG(
		"Unlock characters",					// name
		"Unlock all characters",			// description
		"unlock_characters",							// item id
		new PurchaseWithMarket("com.cyriren.hoodeehero.iap.unlockcharacters", 0.99)
		);
	
	/// <summary>
	/// Version of this store definition.
	/// </summary>
	public int GetVersion() {
		return 1;
	}
	
	public VirtualCurrency[] GetCurrencies() {
		// These return empty arrays rather than null. This store has no currencies, packs or
		// categories.
		return new VirtualCurrency[]{};
	}

	public VirtualGood[] GetGoods() {
		return new VirtualGood[] {UNLOCK_CHARACTERS, REMOVE_ADS};
	}
	
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{};
	}
	
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{};
	}
}
