/*
 * Runs Google Mobile Ads banner and interstitial ads through one persistent instance. Init waits
 * for the server, then reads the banner ID, the interstitial IDs for each type and a display
 * timeout from the server bind table. It creates a hidden banner and, unless admode_inter is "0",
 * loads the start_inter interstitial and hands over to IUpdate. IUpdate loads the other types one
 * second apart and then polls every frame. The public Show and Request methods only set
 * isInterstitialShow; IUpdate turns that flag into a paused game and a timeout countdown, then
 * shows the ad for AdManager.ins.interstitial_type once it has loaded. The shared event handlers
 * undo the pause and reload units after they close or fail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class AD_AdMob : MonoBehaviour
{
    public static AD_AdMob ins = null;

    //　インジケーター　//
    public GameObject admobIndicator;
    public bool isIndicatorCheck;

    //　バナー　//
    public string bannerID = string.Empty;                          // 使用するバナー広告
    public static BannerView bannerView;                            // 動作用バナー変数
    
    //　インタースティシャル　//
    public Dictionary<string,string> interstitialID;                // 複数対応版
    public bool isInterstitialShow;                                 // 表示するかどうか
    /// <summary>
    /// Counts down once per frame while a show request waits; any value at or below 0 means no
    /// countdown is running, so the next request starts a new one.
    /// </summary>
    public float timeoutTimer = -1f;                                // 強制終了までの残り時間
    /// <summary>
    /// IUpdate consumes this in fixed steps of 0.03 per frame rather than in real time, so a value
    /// of 3 lasts 100 frames whatever the frame rate.
    /// </summary>
    private float timeout;                                          // 表示待ちの制限時間、取得できなかったときは 3秒
    /// <summary>
    /// Holds the loaded units by type name; it stays null when admode_inter is "0" because Init
    /// returns before creating it.
    /// </summary>
    public static Dictionary<string, InterstitialAd> interstitial;  // 動作用インタースティシャル変数
    /// <summary>
    /// Type of the interstitial last shown. The close and load-failure handlers use it to reload
    /// that type, and an empty value or start_inter makes them skip the reload.
    /// </summary>
    public string nowInterKey = string.Empty;                       // 更新のため一時保管用key

    //　内部的に利用するようのフラグ　//
    private bool isInited;

    //　内部的に利用するための値　//
    private ServerManager SM;

    /////////////////////////////
    //　管理者側でバナーを表示　//
    /////////////////////////////
    public IEnumerator ShowBanner()
    {
        while (!isInited){
            yield return null;
        }

        if ( bannerView == null ) {
            yield break;
        }
        bannerView.Show();
    }

    ///////////////////////////////////////
    //　インタースティシャル広告を表示する　//
    ///////////////////////////////////////
    public IEnumerator ShowInterstitial()
    {
        
        if ( VelriNex.Server.GetBind("admode_inter",0) == "0") {
            yield break;
        }
        while (!isInited){
            yield return null;
        }

        // Only raises the flag; IUpdate shows the ad on a later frame once it has loaded.
        isInterstitialShow = true;
    }

    ////////////////////////
    //　管理者側でバナーを隠す　//
    ////////////////////////
    public void HideBanner()
    {

        if ( bannerView == null ) {
            return;   
        }
        bannerView.Hide();
    }

    //////////////////////////////////
    //　インタースティシャル広告を隠す　//
    //////////////////////////////////
    public void HideInterstitial()
    {

        if (VelriNex.Server.GetBind("admode_inter",0) == "0") {
            return;
        }

        // Clearing the flag stops IUpdate from acting on a pending request; it does not close an
        // ad already on screen.
        isInterstitialShow = false;
    }

    //////////////////////////////////////////
    //　インタースティシャルの表示を要求する　//
    //////////////////////////////////////////
    public IEnumerator RequestInterStitial()
    {

        if ( VelriNex.Server.GetBind("admode_inter",0) == "0") {
            yield break;
        }
        while (!isInited){
            yield return null;
        }

        // Has the same effect as ShowInterstitial; this overload takes no key and loads nothing.
        isInterstitialShow = true;
    }

    /////////////////////
    //　初期化　//
    /////////////////////
    private void Start()
    {
        if ( ins == null ) {
            ins = this;
        }else {
            Destroy( gameObject );
            return;
        }
        DontDestroyOnLoad( gameObject );
        gameObject.name = "AD_AdMob";

        //　非表示にする　//
        admobIndicator.SetActive( false );

        StartCoroutine( Init() );
    }

    private IEnumerator Init()
    {
        admobIndicator.SetActive( false );

        SM = SMonoBehaviour<ServerManager>.Instance;
        while( !SM.isServerInited ) {
            yield return null;
        }

        //　バナーIDを取得　//
        bannerID = VelriNex.Server.GetBind("admob_banner", 0);

        //　extraのjsonからすべてのキーを検索して複数のインタースティシャルに対応させる　//
        interstitialID = new Dictionary<string,string>();
        foreach( KeyValuePair<string,string> pair in VelriNex.Server.bind ) {
            // Keys containing "admob_" and "_inter" map to a type name: "admob_start_inter" gives
            // "start" plus "_inter", i.e. "start_inter". "admob_banner" lacks "_inter" and is left
            // out.
            if ( pair.Key.IndexOf("admob_") >= 0 && pair.Key.IndexOf("_inter") >= 0 ) {
                string interType = pair.Key.Replace("admob_","").Replace("_inter","") + "_inter";
                interstitialID.Add(interType,pair.Value);
            }
        }

        // Floatに変換できたら表示時間を設定
        if ( ! float.TryParse (VelriNex.Server.GetBind("interstitial_timeout",0), out timeout ) ) {
            // Any value that float.TryParse rejects falls back to 3.
            timeout = 3f;
        }

        // The banner is created and loaded even when interstitials are off.
        RequestBanner();

        if (VelriNex.Server.GetBind("admode_inter",0) == "0") {
            isInited = true;
            yield break;
        }
        interstitial = new Dictionary<string,InterstitialAd> ();
        // start_inter is loaded first and must exist among the bind keys, because
        // RequestInterStitial indexes interstitialID directly.
        RequestInterStitial("start_inter");

        // Dictionaryに作るのはstart_interだけでインタースティシャルの登録はこの中で行う
        isInited = true;
        // Init yields on IUpdate, which never ends, so this coroutine keeps running for the
        // lifetime of the object.
        yield return StartCoroutine( IUpdate () ); 
    }

    //////////////////////////////////////////
    //　インタースティシャルを表示するかどうか　//
    //////////////////////////////////////////
    private IEnumerator IUpdate()
    {
        foreach( KeyValuePair<string,string> pair in interstitialID ) {
            // Waits one scaled second between load requests; start_inter is skipped because Init
            // already requested it.
            yield return new WaitForSeconds(1.0f);
            if ( pair.Key != "start_inter" ) {
                RequestInterStitial(pair.Key);
            }
        }

        //　開始、ロード　//
        while (true ) {

            yield return null;

            //　nullもreturn　//
            if ( !interstitial.ContainsKey(AdManager.ins.interstitial_type) ||( interstitial.ContainsKey(AdManager.ins.interstitial_type) && interstitial[AdManager.ins.interstitial_type] == null ) ){
                // Nothing happens until the current type has a unit, which also covers types still
                // queued in the loading loop above.
                continue;
            }

            //　表示フラグがfalseのときは何もしない　//
            if ( !isInterstitialShow ) {
                continue;
            }

            // timeoutTimerの値が 0 の時
            if ( timeoutTimer <= 0 ) {
                // On the first frame of a request, this shows the indicator, freezes game time and
                // starts the countdown. The same frame still falls through to the IsLoaded check
                // below.
                admobIndicator.SetActive( true );
                Time.timeScale = 0;
                timeoutTimer = timeout;       
            }

            //　強制終了のタイマーを進める　//
            else{
                // Fixed step per frame: with a timeout of 3 the countdown lasts 100 frames, about
                // 1.7 seconds at 60 frames per second.
                timeoutTimer -= 0.03f;
                
                // 規定時間を超えたか、インターネット接続がされていない場合シークエンスを終了
                if ( timeoutTimer <= 0 || Application.internetReachability == NetworkReachability.NotReachable ) {

                    
                    // Clearing the key first means that if the reload requested below also fails,
                    // the load-failure handler returns early instead of requesting yet again.
                    nowInterKey = string.Empty;

                    admobIndicator.SetActive( false );
                    timeoutTimer = -1f;
                    isInterstitialShow = false;
                    Time.timeScale = 1;
                    // The timed-out ad is destroyed and its type loaded anew for a later show;
                    // nothing is shown this frame.
                    interstitial[AdManager.ins.interstitial_type].Destroy();
                    RequestInterStitial( AdManager.ins.interstitial_type );
                    if ( !isIndicatorCheck ) {
                        admobIndicator.SetActive( false );
                    }
                    AdManager.ins.HideInterstitial();
                    continue;
                }
            }

            // Showing resets the countdown and the flag first; Time.timeScale stays 0 until
            // HandleAdClosed restores it.
            if ( interstitial[AdManager.ins.interstitial_type].IsLoaded() ) {
                nowInterKey = AdManager.ins.interstitial_type;
                timeoutTimer = -1f;
                isInterstitialShow = false;
                interstitial[AdManager.ins.interstitial_type].Show();
            }
        }
    }

    /////////////////////////
    // バナー広告のリクエスト　//
    /////////////////////////
    public void RequestBanner()
    {

        // Each call builds a new smart banner anchored at the bottom and subscribes the shared
        // handlers to it.
        bannerView = new BannerView(bannerID, AdSize.SmartBanner, AdPosition.Bottom);

        bannerView.AdLoaded += HandleAdLoaded;
        bannerView.AdFailedToLoad += HandleAdFailedToLoad;
        bannerView.AdOpened += HandleAdOpened;
        bannerView.AdClosing += HandleAdClosing;
        bannerView.AdClosed += HandleAdClosed;
        bannerView.AdLeftApplication += HandleAdLeftApplication;
        bannerView.LoadAd(createAdRequest());
        // Hidden right after the load request, so it appears only through ShowBanner.
        bannerView.Hide();
    }

    ////////////////////////////////////
    // インタースティシャル広告のリクエスト　//
    ///////////////////////////////////

    public void RequestInterStitial(string key)
    {   
        // key must be in interstitialID, or this lookup throws.
        InterstitialAd interstitial_work = new InterstitialAd(interstitialID[key]);

        interstitial_work.AdLoaded += HandleAdLoaded;
        interstitial_work.AdFailedToLoad += HandleAdFailedToLoad;
        interstitial_work.AdOpened += HandleAdOpened;
        interstitial_work.AdClosing += HandleAdClosing;
        interstitial_work.AdClosed += HandleAdClosed;
        interstitial_work.AdLeftApplication += HandleAdLeftApplication;


        interstitial_work.LoadAd(createAdRequest());


        //  key のついた辞書配列へ登録する
        if ( interstitial.ContainsKey(key) ) {
            // An existing entry for the key is replaced by the new unit, so IUpdate always sees
            // the latest request for that type.
            interstitial[key] = interstitial_work;
        }else {
            interstitial.Add( key , interstitial_work );
        }
    }

        

    ////////////////////////////////
    //　テストデバイスのリクエスト　//
    ////////////////////////////////
    private AdRequest createAdRequest()
    {

        // Every request carries the same test-device list, keyword, targeting values and extra
        // parameter.
        return new AdRequest.Builder()
                    .AddTestDevice("SIMULATOR")
                    .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
                    .AddKeyword("game")
                    .SetGender(Gender.Male)
                    .SetBirthday(new System.DateTime(1985, 1, 1))
                    .TagForChildDirectedTreatment(false)
                    .AddExtra("color_bg", "9B30FF")
                    .Build();
    }

    private void HandleAdLeftApplication (object sender , System.EventArgs e){
        print ("HandleInterstitialLeftApplication event received");
    }

    /// <summary>
    /// Banner and interstitial events both arrive in these handlers; only HandleAdLoaded tells them
    /// apart, by sender.
    /// </summary>
    private void HandleAdClosed(object sender, System.EventArgs e)
    {

        // インタースティシャル広告の終了検知//

        // 残ったタイマーの消去　//
        AdManager.ins.DeactiveInterstitial();
        // Undoes the pause that IUpdate applied when the show started.
        admobIndicator.SetActive( false );
        Time.timeScale = 1;

        //  admobをとにかく止める　//
        AdManager.ins.HideInterstitial();

        // start_inter is never reloaded here, and an empty key means no show is recorded.
        if ( nowInterKey == "start_inter" || nowInterKey == string.Empty ) {
            return;
        }

        // The unit just shown is reloaded so the same type can be shown again; its key stays
        // pending until an interstitial has loaded, so a failed reload is tried once more.
        RequestInterStitial( nowInterKey );

        print ("HandleInterstitialClosed event received");
    }

    private void HandleAdClosing(object sender, System.EventArgs e)
    {
        print ("HandleInterstitialClosing event received");
    }

    private void HandleAdOpened(object sender, System.EventArgs e)
    {
        print ("HandleInterstitialOpened event received");
    }


    private void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {

        //　タイマーの消去　//
        admobIndicator.SetActive( false );
        // Resets the countdown, so a show request that is still pending starts a new one on the
        // next frame.
        timeoutTimer = -1f;
        Time.timeScale = 1;

        //　admobをとにかく止める　//
        AdManager.ins.HideInterstitial();

        print ("HandleInterstitialFailedToLoad event received with message: " + e.Message);
        if ( nowInterKey == "start_inter" || nowInterKey == string.Empty ) {
            return;
        }

        RequestInterStitial( nowInterKey );

        // Cleared after one reload, so a repeated failure of that unit returns early above instead
        // of requesting again.
        nowInterKey = string.Empty;
    }



    ///////////////////////////////
    //　リクエストがきたイベントの検知　//
    ///////////////////////////////
    private void HandleAdLoaded(object sender, System.EventArgs e)
    {
        print ("HandleInterstitialLoaded event received.");
        // Only interstitial loads clear the pending key; banner loads, which share this handler,
        // leave it unchanged.
        if ( sender is InterstitialAd ) {
            nowInterKey = string.Empty;
        }
    }

 }
