/*
 * Hides the interstitial through AdManager when this object's collider is clicked.
 */
using UnityEngine;

public class AMoAdIndicatorView : MonoBehaviour {
    void OnMouseDown()
    {
        AdManager.ins.HideInterstitial();
    }
}
