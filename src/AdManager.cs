/*
 * Chooses among ad networks by server-supplied weights and decides when banners and interstitials
 * appear. Banner and interstitial shares are read per language file through Server.GetBind,
 * summed, and a random point in that total picks one network. Init waits for the server, shows an
 * optional start interstitial, parses the auto-prod and total-prod trigger settings, then runs an
 * endless banner rotation. Showing an interstitial pauses banners and opens a one-second window in
 * which further interstitial requests are dropped; Update counts it down and resumes banners. One
 * optional caller callback is stored and fired once by DelayInterCallback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using ChartboostSDK;
using VelriNex;
using VelriNex.Models;


public class AdManager : MonoBehaviour {
    public static AdManager ins = null;
    public static AdManager instance {
        get {
            return ins;
        }
    }
    private ServerManager SM;
    private int bannerAdSwitchingSeconds;
    [NonSerialized] public string interstitial_type = "start_inter";

    private bool isShowBanner = true;
    /// <summary>
    /// Length in seconds of the window after an interstitial request during which new requests are
    /// refused.
    /// </summary>
    private float interDeactiveTime = 1.0f;
    private float interDeactiveTimer = 0.0f;
    /// <summary>
    /// Pending completion callback; it is cleared after its first run, so it fires at most once per
    /// stored value.
    /// </summary>
    private Action delayCallback;
    public void DeactiveInterstitial() {
        PauseShowingBanner();
        interDeactiveTimer = interDeactiveTime;
    }
    public void DelayInterCallback() {
        if(delayCallback != null){
            delayCallback();
            delayCallback = null;
        }
    }

    public void PauseShowingBanner(){
        isShowBanner = false;
        HideBanner();
    }
    public void ResumeShowingBanner(){
        isShowBanner = true;
    }
    /// <summary>
    /// Nothing happens while banners are paused by PauseShowingBanner or an interstitial window.
    /// </summary>
    public void ShowBanner() {
        if(!isShowBanner) return;

        string keyAdmob = "banner_rate_" + User.languageFile + "_admob";
        string keyAmoAd = "banner_rate_" + User.languageFile + "_amoad";
        string keyAmoAdWV = "banner_rate_" + User.languageFile + "_amoad_webview";
        string keyChartboost = "banner_rate_" + User.languageFile + "_chartboost";

        float admobRate = 0.0f;
        float amoadRate = 0.0f;
        float amoadWVRate = 0.0f;
        float chartboostRate = 0.0f;

        float.TryParse(Server.GetBind(keyAdmob), out admobRate);
        float.TryParse(Server.GetBind(keyAmoAd), out amoadRate);
        float.TryParse(Server.GetBind(keyAmoAdWV), out amoadWVRate);
        float.TryParse(Server.GetBind(keyChartboost), out chartboostRate);

        // Worked example: admob 2, amoad 1, webview 1, chartboost 0 gives a total of 4, and a
        // target of 2.5 falls in [2,3), so the AMoAd banner is chosen. A missing or unparsable
        // rate stays 0 and takes no share.
        float targetRate = UnityEngine.Random.Range(0.0f, admobRate + amoadRate + amoadWVRate + chartboostRate);

        // Every network's banner is hidden first so only the newly chosen one can be visible.
        HideBanner();
        if(0.0f < targetRate && targetRate < admobRate) {
            StartCoroutine(AD_AdMob.ins.ShowBanner());
        }else if(admobRate <= targetRate && targetRate < (admobRate + amoadRate)){
            StartCoroutine(AD_AMoAdManager.ins.ShowBanner());
        }else if((admobRate + amoadRate) <= targetRate && targetRate < (admobRate + amoadRate + amoadWVRate)){
            StartCoroutine(AD_AMoAdManager.ins.ShowWebviewBanner());
        }else if((admobRate + amoadRate + amoadWVRate) <= targetRate && targetRate < (admobRate + amoadRate + amoadWVRate + chartboostRate)){
        }
    }
    public void ShowInterstitial(string interstitialType, Action callback = null) {
        // The callback is replaced only when one is given, so an earlier pending callback survives
        // a call without one.
        if(callback != null) delayCallback = callback;
        // Inside the deactivation window the request is refused; HideInterstitial also fires any
        // pending callback so the caller is not left waiting.
        if(interDeactiveTimer > 0.0f){
            HideInterstitial();
            return;
        }
        // With admode_inter other than "1" no interstitial is shown at all, and the callback runs
        // at once.
        if(Server.GetBind("admode_inter") != "1"){
            DelayInterCallback();
            return;
        }else if(Server.GetBind("is_start_interstitial") == "0" && interstitialType == "start_inter"){
            DelayInterCallback();
            return;
        }
        interstitial_type = interstitialType;

        string rate = "inter_rate_" + User.languageFile + "_";
        // Example: "pause_inter" becomes "pause", so the AdMob key is "inter_rate_" plus the
        // language file plus "_pause_admob".
        string randType = interstitial_type.Replace("_inter", string.Empty);
        string keyAdmob = rate + randType + "_admob";
        string keyAmoAd = rate + randType + "_amoad";
        string keyAmoAdWV = rate + randType + "_amoad_webview";
        string keyChartboost = rate + randType + "_chartboost";

        float admobRate = 0.0f;
        float amoadRate = 0.0f;
        float amoadWVRate = 0.0f;
        float chartboostRate = 0.0f;

        float.TryParse(Server.GetBind(keyAdmob), out admobRate);
        float.TryParse(Server.GetBind(keyAmoAd), out amoadRate);
        float.TryParse(Server.GetBind(keyAmoAdWV), out amoadWVRate);
        float.TryParse(Server.GetBind(keyChartboost), out chartboostRate);

        float targetRate = UnityEngine.Random.Range(0.0f, admobRate + amoadRate + amoadWVRate + chartboostRate); // 広告枠にあたる乱数を生成

        // Starting the window before showing means a second request in the next second is dropped
        // instead of stacking ads.
        DeactiveInterstitial();
        if(0.0f < targetRate && targetRate < admobRate) {
            StartCoroutine(AD_AdMob.ins.ShowInterstitial());
        }else if(admobRate <= targetRate && targetRate < (admobRate + amoadRate)){
            // The AMoAd branch runs the callback immediately; the AdMob and webview branches leave
            // it stored for a later DelayInterCallback or HideInterstitial.
            DelayInterCallback();
            StartCoroutine(AD_AMoAdManager.ins.ShowInterstitial());
        }else if((admobRate + amoadRate) <= targetRate && targetRate < (admobRate + amoadRate + amoadWVRate)){
            StartCoroutine(AD_AMoAdManager.ins.ShowWebviewInterstitial());
        }else if((admobRate + amoadRate + amoadWVRate) <= targetRate && targetRate < (admobRate + amoadRate + amoadWVRate + chartboostRate)){
            DelayInterCallback();
        }else{
            DelayInterCallback();
            // Do not show ad
        }
    }

    public void HideBanner(){
        AD_AdMob.ins.HideBanner();
        AD_AMoAdManager.ins.HideBanner();
        AD_AMoAdManager.ins.HideWebviewBanner();
    }
    public void HideInterstitial(){
        DelayInterCallback();
        AD_AdMob.ins.HideInterstitial();
        AD_AMoAdManager.ins.HideWebviewInterstitial();
        AD_AMoAdManager.ins.HideInterstitial();
    }

    // Auto Prod
    int[] autoProdRange;
    int[] autoProdCntMAX;
    int[] autoProdCnt;
    /// <summary>
    /// Counts calls whose value n falls in a configured range and shows an interstitial on every
    /// Nth hit. It relies on the arrays built in Init. Example: ranges "1-5|6-10" and counts "3|5",
    /// then n = 4 hits bucket 0 and the third such hit resets it to 0 and shows an ad. Only the
    /// first matching bucket is updated, and its count is saved so progress survives restarts.
    /// </summary>
    public void ShowAutoProdInter(int n){
        for(int i = 0; i < autoProdCnt.Length; ++i){
            if(autoProdRange[i * 2] <= n && n <= autoProdRange[i * 2 + 1]){
                ++ autoProdCnt[i];
                if(autoProdCnt[i] >= autoProdCntMAX[i]) {
                    autoProdCnt[i] = 0;
                    ShowInterstitial("autoprod_inter");
                }
                PlayerPrefs.SetInt("autoprod_cnt_" + i, autoProdCnt[i]);
                return;
            }
        }
    }

    // Total Prod
    double[] totalProdTarget;
    public Action OnShowTotalProdInter;
    int totalProdLv;
    /// <summary>
    /// When x reaches the current threshold, the interstitial is shown with OnShowTotalProdInter as
    /// its callback and the level advances and is saved. Example: targets "100|1000" at level 0,
    /// where x = 150 shows an ad and the next threshold becomes 1000.
    /// </summary>
    public void ShowTotalProdInter(double x){
        if(x >= GetTotalProdInter()) {
            ShowInterstitial("total_prod_inter", OnShowTotalProdInter);
            ++ totalProdLv;
            PlayerPrefs.SetInt("total_prod_inter_lv", totalProdLv);
        }
    }
    /// <summary>
    /// Returns double.MaxValue before Init has parsed targets or after the last one is passed, so
    /// ShowTotalProdInter can no longer trigger.
    /// </summary>
    public double GetTotalProdInter(){
        if(totalProdTarget == null || totalProdTarget.Length <= totalProdLv){
            return double.MaxValue;
        }
        return System.Math.Floor(totalProdTarget[totalProdLv]);
    }

    /// <summary>
    /// Drops the pending callback so it cannot run after the component is disabled.
    /// </summary>
    void OnDisable(){
        delayCallback = null;
    }

    /// <summary>
    /// Polls every 0.1 s until the server is ready, because every setting below comes from
    /// Server.GetBind.
    /// </summary>
    IEnumerator Init() {
        SM = ServerManager.Instance;
        while(!SM.isServerInited){
            yield return new WaitForSeconds(0.1f);
        }

        if(Server.GetBind("is_start_interstitial") == "1"){
            ShowInterstitial("start_inter");
        }
        // 広告バナーサインの切り替え
        int.TryParse(Server.GetBind("banner_ad_switching_seconds"), out bannerAdSwitchingSeconds);


        // Aut Prod Interstitial
        string[] autoProdRange_string = Server.GetBind("autoprod_interstitial_range").Split('|');
        // Two slots per "a-b" entry hold its lower and upper bounds; empty entries are skipped and
        // keep the bounds 0 and 0.
        autoProdRange = new int[autoProdRange_string.Length * 2];
        for(int i = 0; i < autoProdRange_string.Length; ++i){
            if(autoProdRange_string[i] == string.Empty) continue;
            string[] parse = autoProdRange_string[i].Split('-');
            // int.Parse throws on a malformed entry, which would end this coroutine before the
            // banner loop starts.
            autoProdRange[i * 2] = int.Parse(parse[0]);
            autoProdRange[i * 2 + 1] = int.Parse(parse[1]);
        }
        string[] autoProdCnt_s = Server.GetBind("autoprod_interstitial_cnt").Split('|');
        autoProdCnt = new int[autoProdCnt_s.Length];
        autoProdCntMAX = new int[autoProdCnt_s.Length];
        for(int i = 0; i < autoProdCnt_s.Length; ++i){
            if(autoProdCnt_s[i] == string.Empty) continue;
            autoProdCntMAX[i] = int.Parse(autoProdCnt_s[i]);
            // Saved per-bucket counts are restored so a partly filled count carries over between
            // sessions.
            if(PlayerPrefs.HasKey("autoprod_cnt_" + i)){
                autoProdCnt[i] = PlayerPrefs.GetInt("autoprod_cnt_" + i);
            }else{
                autoProdCnt[i] = 0;
            }
        }

        // Total Prod Interstitial
        string[] totalProdTarget_s = Server.GetBind("total_prod_interstitial_timing").Split('|');
        totalProdTarget = new double[totalProdTarget_s.Length];
        for(int i = 0; i < totalProdTarget_s.Length; ++i){
            // An unparsable target is left as 0.
            double.TryParse(totalProdTarget_s[i], out totalProdTarget[i]);
        }
        if(PlayerPrefs.HasKey("total_prod_inter_lv")){
            totalProdLv = PlayerPrefs.GetInt("total_prod_inter_lv");
        }else{
            totalProdLv = 0;
        }
        // IUpdate never finishes, so this coroutine stays suspended here for the object's
        // lifetime.
        yield return StartCoroutine(IUpdate());
    }

    IEnumerator IUpdate() {
        while (true) {
            yield return new WaitForSeconds(1.0f);
            ShowBanner();
            // If banner_ad_switching_seconds is missing or unparsable, it stays 0 and the banner
            // is redrawn about once per second.
            yield return new WaitForSeconds(bannerAdSwitchingSeconds);
        }
    }

    /// <summary>
    /// Keeps one persistent instance; a later copy destroys itself before starting Init.
    /// </summary>
    void Start() {
        if(ins == null){
            ins = this;
        }else{
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        gameObject.name = "AdManager";

        StartCoroutine(Init());
    }

    // Update is called once per frame
    void Update () {
        // While the device reports no network, ServerManager's error dialog is requested on every
        // frame.
        if(!ServerManager.instance.isServerInited) return;
        if(Application.internetReachability == NetworkReachability.NotReachable){
            ServerManager.instance.ServerErrorDialog();
        }

        if(interDeactiveTimer > 0.0f){
            interDeactiveTimer -= Time.deltaTime;
            // Banners come back once the one-second interstitial window runs out.
            if(interDeactiveTimer <= 0.0f){
                ResumeShowingBanner();
            }
        }
    }


    void OnApplicationPause (bool pauseStatus){
        if(!ServerManager.instance.isServerInited) return;
        // Returning from the background shows the "pause_inter" interstitial.
        if(!pauseStatus) {
            // バックグラウンドからの復帰時
            ShowInterstitial("pause_inter");
        }
    }
}
