// Stands in for the game's Noah offer-wall manager. The wall can always open and has no offers:
// OpenWall prints the empty wall, and nothing is earned.
using UnityEngine;

public class AD_NoahManager : MonoBehaviour {
	public static AD_NoahManager instance = null;

	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}

	public void OpenWall() {
		Host.Print("[Noah] offer wall: no offers");
	}

	public bool IsOpenWallCheck() {
		return true;
	}
}
