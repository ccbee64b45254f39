using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Makes the AdMob banner and its request in the menu. MainSceneManager loads, shows and hides
/// the banner through them.
/// </summary>
public class AdmobManager : MonoBehaviour {
	public string bannerUnitId;

	static public BannerView banner;
	static public AdRequest adsRequest;

	void Awake () {
		banner = new BannerView (bannerUnitId, AdSize.SmartBanner, AdPosition.Bottom);
		adsRequest = new AdRequest.Builder ().Build ();
	}
}
