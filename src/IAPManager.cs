/*
 * Copies in-app purchase ownership into PlayerPrefs flags. In the mainMenu scene it first sets up
 * the store with the IAPItems catalogue. The remove-ads and unlock-characters balances are then
 * written to the RemoveAds and UnlockCharacters keys at start, every half second and after each
 * purchase request, so the store balance overwrites those flags each time.
 */
using UnityEngine;
using Soomla.Store;

public class IAPManager : MonoBehaviour {
	private float timer;
    // Use this for initialization
	void Start () {
		if (Application.loadedLevelName == "mainMenu") {
			// Subscribing before Initialize lets the handler receive the initialization event.
			StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
			SoomlaStore.Initialize(new IAPItems());
		}

		CheckIAPStatus ();
	}

	public void onSoomlaStoreInitialized()
	{
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (timer >= 0.5f) {
			CheckIAPStatus();
			timer = 0;
		}
	}

	public void CheckIAPStatus(){
		//Remove Ads
		if (StoreInventory.GetItemBalance ("remove_ads") >= 1) {
			PlayerPrefs.SetInt ("RemoveAds", 1);
		} else {
			PlayerPrefs.SetInt ("RemoveAds", 0);
		}

		//Unlock Characters
		if (StoreInventory.GetItemBalance ("unlock_characters") >= 1) {
			PlayerPrefs.SetInt ("UnlockCharacters", 1);
        } else {
			PlayerPrefs.SetInt ("UnlockCharacters", 0);
		}
	}

	public void PurchaseRemoveAds(){
		StoreInventory.BuyItem("remove_ads");
		CheckIAPStatus ();
	}

	public void PurchaseUnlockCharacters(){
		StoreInventory.BuyItem("unlock_characters");
		CheckIAPStatus ();
	}
}
