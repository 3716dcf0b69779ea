/*
 * Declares two popup callbacks: a click on the popup and on its cancel button.
 */
using UnityEngine;

namespace IgaworksUnityAOS.IgawLiveOpsPopupEventManager {
	interface IgawLiveOpsPopupUnityEventListener {
		void onPopupClick ();
		void onCancelPopupBtnClick ();
	}
}
