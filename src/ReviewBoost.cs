/*
 * Shows a review prompt whose label and visibility come from server bindings, and destroys itself
 * at start when display is switched off. A touch works only once WeaponButton.isFirstBuy is set.
 * It opens a popup tagged false while a boost runs and ok otherwise. OnBuy opens the review link,
 * closes the popup and schedules DelayPresent for two seconds later.
 */
using UnityEngine;

public class ReviewBoost : MonoBehaviour {
	DataManager DM;
	SpriteRenderer sr;
	SoundManager SM;
	public GameObject Text;
	GameObject obj; 
	float delayPresentTime=300f;

	void Start () {
		DM = DataManager.Instance;
		SM = SoundManager.Instance;
		sr = GameObject.Find("ReviewIcon").GetComponent<SpriteRenderer>();
		Text.GetComponent<TextMesh>().text = VelriNex.Server.GetBind("review_popup_icon_title",0);
		if(VelriNex.Server.GetBind("is_review_popup_disp",0)=="0"){
			sr.enabled = false;
			Destroy(gameObject);
		}
	}

	void OnLongTouch(){
		GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f,1);
	}

	void OnLongTouchEnd(){
		GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
	}

	void OnTouch () {
		if(VelriNex.Server.GetBind("is_review_popup_disp",0)=="0"){
			return;
		}
		OnLongTouchEnd ();
		if(WeaponButton.isFirstBuy==false){
			return;
		}
		string path = "PurchaseScene/Share/Review/ReviewIcon.png";
		if(DM.boost>0){
			string[] mes = {	
				VelriNex.Server.GetBind("review_popup_title",0),
				VelriNex.Server.GetBind("review_popup_disc",0),
				string.Empty,
				"false"};
			PopupInit.Instance.OnPopupUpdate(mes,path,this.gameObject,0);
		}else{
			string[] mes = {	
				VelriNex.Server.GetBind("review_popup_title",0),
				VelriNex.Server.GetBind("review_popup_disc",0),
				string.Empty,
				"ok"};
			
			PopupInit.Instance.OnPopupUpdate(mes,path,this.gameObject,0);
		}
	}

	void OnBuy () {
		Application.OpenURL (VelriNex.Server.GetBind("review_url",0));

		Invoke("DelayPresent",2);

		PopupInit.Instance.OnClose(false);
	}

	void DelayPresent () {
		// The PlayerPrefs flag makes the reward one-time. It is written before the point check, so
		// later calls return here even if the binding gave no points.
		if(PlayerPrefs.HasKey("is_review")==false){
			PlayerPrefs.SetInt("is_review",1);
		}else{
			return;
		}

		int reviewPoint = 0;
		int.TryParse(VelriNex.Server.GetBind("reviewPoint",0),out reviewPoint);
		if(reviewPoint<=0){
			return;
		}
		// The points are added to the user's chips and pushed to the server straight away.
		VelriNex.User.chip+=reviewPoint;
		SM.PlaySE(1);
		StartCoroutine(ServerManager.Instance.LocalToServer(true,false));
	}
}
