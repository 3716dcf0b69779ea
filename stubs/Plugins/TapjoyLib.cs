// Stands in for the game's Tapjoy wrapper (offer wall and paid actions). The wall has no offers:
// GetShowOffers prints the empty wall, GetTapPoints finds a balance of 0, so nothing is earned;
// NotifyPid prints the completed action that Tapjoy would be told of.
using UnityEngine;

public class TapjoyLib : MonoBehaviour {
	public static TapjoyLib instance = null;

	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}

	public void NotifyPid(string pid) {
		Host.Print("[Tapjoy] action complete " + pid);
	}

	public void GetTapPoints() {
		Debug.Log("Tapjoy points: 0");
	}

	public void GetShowOffers() {
		Host.Print("[Tapjoy] offer wall: no offers");
	}
}
