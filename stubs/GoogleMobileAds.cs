// Stand-in for the AdMob ad SDK: no network, a banner only keeps whether it shows.
namespace GoogleMobileAds.Api {
	public enum AdSize {
		SmartBanner
	}

	public enum AdPosition {
		Bottom
	}

	public class AdRequest {
		public class Builder {
			public AdRequest Build () {
				return new AdRequest ();
			}
		}
	}

	public class BannerView {
		public bool shown;

		public BannerView (string adUnitId, AdSize size, AdPosition position) {
		}

		public void LoadAd (AdRequest request) {
		}

		public void Show () {
			shown = true;
		}

		public void Hide () {
			shown = false;
		}
	}
}
