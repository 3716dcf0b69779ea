/*
 * Receives share results as status strings and persists across scenes. For "OK" it asks
 * ServerManager.limitCallShare whether the share counts; if it does and App.isPostBoost is set, it
 * adds 20 chips and syncs with LocalToServer. The Facebook and Twitter handlers behave the same.
 */
using UnityEngine;
using System;
using VelriNex;

public class SNSManager : SMonoBehaviour<SNSManager> {

	int max_share_cnt;
	int cnt;

	void Awake(){
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void OnPostFacebook(string status) {
		if (string.Equals(status, "OK")) {
			Debug.Log("OnPostFacebook OK");
			StartCoroutine(ServerManager.Instance.limitCallShare((resLimitCallShare) => {
				if( resLimitCallShare == true ) {
					Debug.Log ("OnPostFacebook OK boost:" + App.isPostBoost);
					if (App.isPostBoost == true) {
						User.chip = User.chip + 20;
						StartCoroutine(ServerManager.Instance.LocalToServer( true, true ));
					}
				}
				// Reset on every path, including "Cancel" and unknown statuses, so each boost
				// request is used up by the next reported result.
				App.isPostBoost = false;
			}));
		} else if (string.Equals(status, "Cancel")) {
			Debug.Log("OnPostFacebook Cancel");
			App.isPostBoost = false;
		} else {
			Debug.Log("OnPostFacebook NotFound");
			App.isPostBoost = false;
		}
	}
	
	public void OnPostTwitter(string status) {
		if (string.Equals(status, "OK")) {
			Debug.Log("OnPostTwitter OK");
			StartCoroutine(ServerManager.Instance.limitCallShare((resLimitCallShare) => {
				if( resLimitCallShare == true ) {
					Debug.Log ("OnPostTwitter OK boost:" + App.isPostBoost);
					if ( App.isPostBoost == true ) {
						User.chip = User.chip + 20;
						StartCoroutine(ServerManager.Instance.LocalToServer( true, true ));
					}
				}
				App.isPostBoost = false;
			}));
		} else if (string.Equals(status, "Cancel")) {
			Debug.Log("OnPostTwitter Cancel");
			App.isPostBoost = false;
		} else {
			Debug.Log("OnPostTwitter NotFound");
			App.isPostBoost = false;
		}
	}
}
