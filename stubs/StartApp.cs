// Stand-in for the StartApp ad SDK: no network, it only keeps whether its banner shows.
namespace StartApp {
	public static class StartAppWrapper {
		public enum BannerType {
			AUTOMATIC
		}

		public enum BannerPosition {
			BOTTOM
		}

		public static bool bannerShown;

		public static void addBanner (BannerType type, BannerPosition position) {
			bannerShown = true;
		}

		public static void removeBanner (BannerPosition position) {
			bannerShown = false;
		}
	}
}
