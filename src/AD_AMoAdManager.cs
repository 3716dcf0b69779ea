/*
 * Drives AMoAd banner and interstitial ads, plus web-view versions of both, through one persistent
 * instance. Start keeps the first instance, destroys later copies and launches Init. Init waits
 * for the server, then reads ad IDs and file names from the server bind table. It also builds both
 * web views and registers the native ads. Each Show coroutine that goes ahead waits on isInited,
 * which Init sets only as its last step, so the web views and registration flags exist before they
 * are used. Interstitial lookups go through AdManager.ins.interstitial_type. A bind value of "0"
 * for admode_inter stops Init before any interstitial setup and makes the interstitial Show and
 * Hide calls return at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AD_AMoAdManager : MonoBehaviour
{
    public static AD_AMoAdManager ins;

    //　インジケーター　//
    public GameObject indicator;

    //　通常バナー　//
    public string bannerSID = string.Empty;                                     // IDをコードに付ける場合　

    //　インタースティシャル　//
    public Dictionary<string, string> interstitialSID;                          // interType で複数指定できるように

    //  WEBバージョンのバナーとインタースティシャル
    public string webview_banner_file = string.Empty;                           //　WebViewファイル名
    /// <summary>
    /// Keyed like interstitialSID, by the type name Init derives from each bind key, e.g.
    /// "start_inter"; it holds entries only for types that have a web-view file key.
    /// </summary>
    public Dictionary<string, string> webview_interstitial_file;                //　WebViewファイル名 interType で複数指定できるように

    //　内部的に利用するようのフラグ　//
    public bool isRegistBanner;
    /// <summary>
    /// Per-type flag that becomes true only once Init has registered a non-empty SID for that type;
    /// ShowInterstitial refuses any type still marked false.
    /// </summary>
    public Dictionary<string, bool> isRegistInterstitial;

    //　内部的に利用するための値　//
    private WebViewObject webview_banner;
    /// <summary>
    /// Created only when interstitials are enabled and left null when admode_inter is "0", which is
    /// why its Show and Hide methods check that value first.
    /// </summary>
    private WebViewObject webview_interstitial;
    private ServerManager SM;
    private bool isInited;

    ///////////////////////
    //　バナーを表示する　//
    ///////////////////////
    public IEnumerator ShowBanner()
    {
        // Returns without waiting when Init registered no banner, which happens when
        // amoad_banner_sid was empty.
        if (!isRegistBanner){
            yield break;
        }

        while (!isInited){
            yield return null;
        }
		AMoAdUnityPlugin.Show( bannerSID );
    }

    ///////////////////////////
    //　WebViewバナーを表示する　//
    ///////////////////////////
    public IEnumerator ShowWebviewBanner()
    {
        while (!isInited){
            yield return null;
        }

        webview_banner.SetVisibility( true );
        // The page comes from the server's app root; for example, file banner.html becomes
        // APP_ROOT + "/banner.html".
        webview_banner.LoadURL( VelriNex.Server.APP_ROOT + "/" + webview_banner_file, string.Empty );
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
        // The current type must be a key built by Init, or the dictionary lookup throws; types
        // whose SID was empty stay false and end here.
        if ( !isRegistInterstitial[AdManager.ins.interstitial_type] ) {
            yield break;
        }
		AMoAdUnityPlugin.ShowInterstitialAd( interstitialSID[AdManager.ins.interstitial_type] );
    }

    //////////////////////////////////
    //　WebViewインタースティシャルを表示する　//
    //////////////////////////////////
    public IEnumerator ShowWebviewInterstitial()
    {
        
        if ( VelriNex.Server.GetBind("admode_inter",0) == "0") {
            yield break;
        }

        while (!isInited){
            yield return null;
        }
        // The indicator is shown together with the web view and is hidden again only by
        // HideWebviewInterstitial.
        indicator.SetActive( true );
        webview_interstitial.SetVisibility( true );
        webview_interstitial.LoadURL( VelriNex.Server.APP_ROOT + "/" +webview_interstitial_file[AdManager.ins.interstitial_type], string.Empty );
    }

    ///////////////////////
    //　バナーを隠す　//
    ///////////////////////
    public void HideBanner()
    {
        if ( !isRegistBanner ) {
            return;
        }

		AMoAdUnityPlugin.Hide(bannerSID);
    }

    ///////////////////////////
    //　WEBバージョンのバナーを隠す　//
    ///////////////////////////
    public void HideWebviewBanner()
    {
        webview_banner.SetVisibility( false );
    }

    //////////////////////////////////
    //　インタースティシャル広告を隠す　//
    //////////////////////////////////
    public void HideInterstitial()
    {

        if (VelriNex.Server.GetBind("admode_inter",0) == "0") {
            return;
        }

        // Closes every interstitial SID that Init found, not just the current type, so whichever
        // one is open gets closed.
        foreach( KeyValuePair<string,string> p in interstitialSID ) {
        	AMoAdUnityPlugin.CloseInterstitialAd( p.Value );
        }
    }

    /////////////////////////////
    //　WebViewインタースティシャルを隠す　//
    /////////////////////////////
    public void HideWebviewInterstitial()
    {
        
        if ( VelriNex.Server.GetBind("admode_inter",0) == "0") {
            return;
        }
        webview_interstitial.SetVisibility( false );
        indicator.SetActive( false );
    }

    ////////////////////////
    //　初期化　//
    ////////////////////////
    private void Start()
    {

        if( ins == null ) {
            ins = this;
        }else {
            Destroy( gameObject );
            return;
        }
        DontDestroyOnLoad( gameObject );

        indicator.SetActive( false );
        isRegistBanner = false;
       
        //　初期化　//
        StartCoroutine( Init() );
    }

    private IEnumerator Init()
    {
        SM = SMonoBehaviour<ServerManager>.Instance;
        // Bind values are read only after ServerManager reports that it is initialised, polling
        // once per frame.
        while( !SM.isServerInited ) {
            yield return null;
        }

        bannerSID = VelriNex.Server.GetBind("amoad_banner_sid",0);

        //　extraのjsonからすべてのキーを検索して複数のインタースティシャルに対応させる　//
        interstitialSID                 = new Dictionary<string,string>();
        isRegistInterstitial            = new Dictionary<string,bool>();
        webview_interstitial_file       = new Dictionary<string,string>();
        foreach( KeyValuePair<string,string> pair in VelriNex.Server.bind ) {

            // Keys containing both fragments map to a type name. For example,
            // "amoad_start_interstitial_sid" loses both fragments to give "start", then gains
            // "_inter" to become "start_inter". The SID test runs before the web-view test, and
            // Add throws if two keys reduce to the same type.
            if ( pair.Key.IndexOf("amoad_") >= 0 && pair.Key.IndexOf("_interstitial_sid") >= 0 ) {
                string interType = pair.Key.Replace("amoad_","").Replace("_interstitial_sid","") + "_inter";
                interstitialSID.Add(interType,pair.Value);
                isRegistInterstitial.Add(interType,false);
            }else if ( pair.Key.IndexOf("amoad_") >= 0 && pair.Key.IndexOf("_webview_interstitial_file") >= 0 ) {
                // The same reduction applies to web-view files:
                // "amoad_start_webview_interstitial_file" becomes "start_inter", which pairs it
                // with the matching SID entry.
                string interType = pair.Key.Replace("amoad_","").Replace("_webview_interstitial_file","") + "_inter";
                webview_interstitial_file.Add(interType,pair.Value);
            }
        }

        webview_banner_file        = VelriNex.Server.GetBind("amoad_webview_banner_file",0);

        webview_banner              = new GameObject("WebViewObject").AddComponent<WebViewObject>();
        DontDestroyOnLoad(webview_banner);
        webview_banner.Init(
            (msg) => {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));
            }
            ,false
        );
        // A top margin of 90% of screen height leaves the bottom strip for the banner. On a
        // 1920-pixel screen that margin is 1728, so 192 pixels show. Multiplying before dividing
        // keeps the integer result exact to the pixel.
        webview_banner.SetMargins( 0 , Screen.height*90/100 , 0 , 0 );
        webview_banner.SetVisibility( false );

        // Registration is skipped when no banner ID is bound, which leaves isRegistBanner false so
        // that ShowBanner and HideBanner do nothing.
        if ( bannerSID != string.Empty ) {
            AMoAdUnityPlugin.Register(
                bannerSID,
                AMoAdUnityPlugin.BannerSize.B320x50,
                AMoAdUnityPlugin.HorizontalAlign.Center,
                AMoAdUnityPlugin.VerticalAlign.Bottom,
                AMoAdUnityPlugin.AdjustMode.Responsive,
                AMoAdUnityPlugin.RotateTransition.FlipFromLeft,
                AMoAdUnityPlugin.ClickTransition.Jump,
                "amoad_panel.png",
                0,
                0,
                AMoAdUnityPlugin.AndroidRotateTransition.None,
                AMoAdUnityPlugin.AndroidClickTransition.None
            );
            isRegistBanner = true;
        }

        // With interstitials off, Init ends here: webview_interstitial is never created and every
        // isRegistInterstitial entry stays false.
        if (VelriNex.Server.GetBind("admode_inter",0) == "0") {
            isInited = true;
            yield break;
        }        

        webview_interstitial        = new GameObject("WebViewObject").AddComponent<WebViewObject>();
        DontDestroyOnLoad(webview_interstitial);
        webview_interstitial.Init(
            (msg) => {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));
            }
            ,false
        );
        // Margins of 30% at top and bottom leave the middle 40% of the screen; a height of 1000
        // gives margins of 300 and 300, showing 400 pixels.
        webview_interstitial.SetMargins( 0 , 30 * Screen.height/100 , 0 , 30 * Screen.height/100 );
        webview_interstitial.SetVisibility( false );

        foreach( KeyValuePair<string,string> pair in interstitialSID ) {
            // Empty SIDs are not registered, so their flag stays false and ShowInterstitial skips
            // that type.
            if ( pair.Value != string.Empty ) {
                AMoAdUnityPlugin.RegisterInterstitialAd (
                    pair.Value
                );
                AMoAdUnityPlugin.SetInterstitialPanel(
                    pair.Value,
                    "amoad_panel.png"
                );
                isRegistInterstitial[pair.Key] = true;
            }
        }

        // Set last so that waiting Show coroutines resume only after every object above exists.
        isInited = true;
    }
}
