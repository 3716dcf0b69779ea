/*
 * Offers sharing for a reward, with popup text that depends on whether a boost is active; the
 * popup is tagged server when no boost runs. OnBuy sets the post-boost flag and hands the share
 * text, the link and an image path to the share intent. The image is picked by PopupInit's share
 * type. DelayPresent grants 20 chips once, records the grant in a file named by a server binding,
 * then syncs with the server.
 */
using UnityEngine;
using System.IO;
using System;

public class ShareBoost : MonoBehaviour {
	DataManager DM;
	SpriteRenderer sr;
	SoundManager SM;
	public GameObject Text;
	GameObject obj; 
	float delayPresentTime=6f;

	void Start () {
		DM = DataManager.Instance;
		SM = SoundManager.Instance;
		sr = GetComponent<SpriteRenderer>();
		Text.GetComponent<TextMesh>().text = "シェアして\n賢者の石GET!" ;
	}

	void OnLongTouch(){
		sr.color = new Color(0.5f,0.5f,0.5f,1);
	}

	void OnLongTouchEnd(){
		sr.color = new Color(1,1,1,1);
	}

	void OnTouch () {
		OnLongTouchEnd ();
		if(WeaponButton.isFirstBuy==false){
			return;
		}
		string path = "PurchaseScene/Share/Share/TwitterIcon.png";
		if(DM.boost>0){
			string[] mes = {	
				"ＭＰブースト中",
				"SNSにシェアすると\n1分間生産スピードが\n2倍にアップできる\n賢者の石がもらえる！",
				string.Empty,
				"false"};
			PopupInit.Instance.OnPopupUpdate(mes,path,this.gameObject,0);
		}else{
			string[] mes = {	
				"シェアしてＭＰブースト！",
				"SNSにシェアすると\n1分間生産スピードが\n2倍にアップできる\n賢者の石がもらえる！",
				string.Empty,
				"server"};
			
			PopupInit.Instance.OnPopupUpdate(mes,path,this.gameObject,0);
		}
	}

	void OnBuy () {
		VelriNex.App.isPostBoost = true;
		string text = DataManager.Instance.Rep(VelriNex.Server.GetBind("share_text",0));
		string url = VelriNex.Server.GetBind("share_url",0);
		if(PopupInit.Instance.shareType=="screenshot"){
			Intent.Share(text,url,Application.persistentDataPath+"/Img/src.png",VelriNex.Server.GetBind("facebook_url",0),"line://msg/image/" + Application.persistentDataPath+"/Img/src.png");

		}else if(PopupInit.Instance.shareType=="server"){
			Intent.Share(text,url,Application.persistentDataPath+"/title.png",VelriNex.Server.GetBind("facebook_url",0),"line://msg/image/" + Application.persistentDataPath+"/title.png");

		}else if(PopupInit.Instance.shareType=="achievement"){
			// Achievement shares prefer a large variant of the popup image, so Icons/A.png becomes
			// Icons/AL.png; Replace changes every .png in the path. If that sprite fails to load,
			// the original image path is shared.
			string path = PopupInit.Instance.path.Replace(".png","L.png");
			Debug.Log(path);
			Sprite sprite = VelriNex.Util.GetSprite(path,new Vector2(0.5f,0.5f));
			if(sprite!=null){
				Intent.Share(text,url,Application.persistentDataPath+"/Img/"+path,VelriNex.Server.GetBind("facebook_url",0),"line://msg/image/" + Application.persistentDataPath+"/Img/"+path);
			}else{
				Intent.Share(text,url,Application.persistentDataPath+"/Img/"+PopupInit.Instance.path,VelriNex.Server.GetBind("facebook_url",0),"line://msg/image/" + Application.persistentDataPath+"/Img/"+PopupInit.Instance.path);

			}
		}

		SM.PlaySE(1);
	}

	void DelayPresent () {
		// The existence of this marker file is what limits the 20-chip reward to a single grant.
		if(File.Exists(Application.persistentDataPath+"/"+VelriNex.Server.GetBind("is_share_file",0))==false){
			File.WriteAllText(Application.persistentDataPath+"/"+VelriNex.Server.GetBind("is_share_file",0),"1");
		}else{
			return;
		}
		VelriNex.User.chip+=20;
		SM.PlaySE(1);
		StartCoroutine(ServerManager.Instance.LocalToServer(true,false));
	}
}
