// Stands in for the Google Mobile Ads Unity plugin's AdSize and AdPosition: the banner size the
// game asks for (the full-width smart banner) and where the banner sits.
namespace GoogleMobileAds.Api {
	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

		private string name;

		private AdSize(string name) {
			this.name = name;
		}

		public override string ToString() {
			return name;
		}
	}

	public enum AdPosition {
		Top,
		Bottom
	}
}
