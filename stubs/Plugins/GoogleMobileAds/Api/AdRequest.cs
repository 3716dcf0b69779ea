// Stands in for the Google Mobile Ads Unity plugin's AdRequest, its Builder and Gender. The
// targeting only steers which ad the network would pick; the stand-in has none, so the request
// carries nothing.
using System;

namespace GoogleMobileAds.Api {
	public enum Gender {
		Unknown,
		Male,
		Female
	}

	public class AdRequest {
		private AdRequest() {
		}

		public class Builder {
			public Builder AddTestDevice(string deviceId) {
				return this;
			}

			public Builder AddKeyword(string keyword) {
				return this;
			}

			public Builder SetGender(Gender gender) {
				return this;
			}

			public Builder SetBirthday(DateTime birthday) {
				return this;
			}

			public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) {
				return this;
			}

			public Builder AddExtra(string key, string value) {
				return this;
			}

			public AdRequest Build() {
				return new AdRequest();
			}
		}
	}
}
