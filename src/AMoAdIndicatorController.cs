using UnityEngine;

/// <summary>
/// Keeps the ad indicator alive across scenes and hides the interstitial when it is closed.
/// </summary>
public class AMoAdIndicatorController : MonoBehaviour {
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start () {
        DontDestroyOnLoad(this.gameObject);
	}

    /// <summary>
    /// Closes the indicator.
    /// </summary>
    public void OnClose() {
        AdManager.ins.HideInterstitial();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Called when destroyed.
    /// </summary>
    void OnDestroy()
    {
    }
}
