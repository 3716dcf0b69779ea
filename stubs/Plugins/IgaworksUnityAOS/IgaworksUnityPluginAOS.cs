// Stands in for the IGAWorks analytics plugin for Android (IgaworksUnityPluginAOS) with its
// Common (application and session) and Adbrix (first-time experience and retention) calls: each
// prints the event the analytics would send.
using UnityEngine;

namespace IgaworksUnityAOS {
	public static class IgaworksUnityPluginAOS {
		public static void InitPlugin() {
			Debug.Log("IgaworksUnityPluginAOS.InitPlugin");
		}

		public static class Common {
			public static void startApplication() {
				Host.Print("[IGAWorks] startApplication");
			}

			public static void startSession() {
				Host.Print("[IGAWorks] startSession");
			}

			public static void endSession() {
				Host.Print("[IGAWorks] endSession");
			}
		}

		public static class Adbrix {
			public static void firstTimeExperience(string name) {
				Host.Print("[IGAWorks] firstTimeExperience " + name);
			}

			public static void retention(string name) {
				Host.Print("[IGAWorks] retention " + name);
			}
		}
	}
}
