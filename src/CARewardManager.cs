/*
 * Opens a reward offer page in a web view and closes it again. OnOpen pauses AdManager banners,
 * builds a user_id plus a SHA-1 hex digest of that id joined with a server-supplied key, and loads
 * the page with both in the query. OnClose and a move to the background report "car" through
 * ServerManager.ChipAPI, hide the back button object and destroy the view. Banners are resumed on
 * close and on return from the background. One persistent instance is kept.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using VelriNex;

public class CARewardManager : MonoBehaviour {

    public static CARewardManager instance = null;
    WebViewObject w;
    public GameObject Obj_BackApp;

    void Start(){
        // Destroy
        if(instance != null){
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        Obj_BackApp.SetActive(false);
    }

    public void OnOpen(){
        // The "car" flag is saved even when a view is already open.
        PlayerPrefs.SetInt("car", 1);
        // A live view means the page is already shown. After Destroy, Unity's null check treats w
        // as null, so the page can be opened again.
        if(w != null) return;
        if(AdManager.ins != null) {
            AdManager.ins.PauseShowingBanner();
        }
        string URL = "http://";
        string host = "car.mobadme.jp";
        string path = "/spg/spnew/";
        string marketId = Server.GetBind("careward_mediaid");
        string mediaId = "YOUR_MEDIA_ID";
        string cryptKey = Server.GetBind("careward_api_key");
        string user_id = SystemInfo.deviceUniqueIdentifier;
        System.Security.Cryptography.SHA1 crypt = new SHA1CryptoServiceProvider();
        System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();
        byte[] stringValue = enc.GetBytes(user_id + cryptKey);
        // SHA-1 yields 20 bytes, each written as two lowercase hex digits, so crypt_data is 40
        // characters long.
        byte[] encodeValue = crypt.ComputeHash(stringValue);
        StringBuilder builder = new StringBuilder();
        for (int index = 0; index < encodeValue.Length; index++){
            builder.Append(String.Format("{0,0:x2}",encodeValue[index]));
        }
        string crypt_data = builder.ToString();

        Obj_BackApp.SetActive(true);
        w = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        DontDestroyOnLoad(w);
        w.Init((msg) => {
        });
        w.SetVisibility(true);
        w.SetMargins(0,80,0,0);
        w.LoadURL(URL+host+path+mediaId+"/"+marketId+"/index.php?user_id="+user_id+"&crypt="+crypt_data, "ca");
    }

    public void OnClose(){
        ServerManager.instance.ChipAPI("car", 0, (bool res) => {
        });
        Obj_BackApp.SetActive(false);
        // The ChipAPI result is ignored, and the view is destroyed whether or not the report
        // succeeded.
        if(w != null) Destroy(w.gameObject);
        // Banners paused by OnOpen come back.
        if(AdManager.ins != null) {
            AdManager.ins.ResumeShowingBanner();
        }
    }

    void OnApplicationPause (bool pauseStatus){

        if(pauseStatus){
            Obj_BackApp.SetActive(false);
            if(w != null){
                ServerManager.instance.ChipAPI("car", 0, (bool res) => {
                });
                Destroy(w.gameObject);
            }
        }else{
            if(AdManager.ins != null) {
                AdManager.ins.ResumeShowingBanner();
            }
        }
    }
}
