/*
 * Connects the game to the IGAWorks tracking and display-ad plugins through one persistent
 * instance. Awake keeps the first instance and destroys later copies. Start then initialises the
 * tracking plugin, starts the application and a session, initialises the display-ad plugin, builds
 * the ad objects with their handlers and sets inited. FirstTimeExperience and OnApplicationPause
 * check inited, so calls that arrive before Start finishes are ignored. Sessions end when the app
 * goes to the background and start again on return, with the banner paused and resumed alongside,
 * and OnDestroy unhooks every handler.
 */
using UnityEngine;

using IgawDisplayAd.Common;
using IgawDisplayAd.Banner;
using IgawDisplayAd.Interstitial;
using IgawDisplayAd.PopupAd;
using IgawDisplayAd.NativeAd;

public class AD_IGAWorks : MonoBehaviour {

    public static AD_IGAWorks instance = null;

    /// <summary>
    /// Set at the end of Start; the methods that rely on the plugins being initialised check this
    /// flag.
    /// </summary>
    public bool inited = false;

    string appkeyIOS = "YOUR_APP_KEY";
    string seckeyIOS = "YOUR_SECRET_KEY";

    private Banner bannerAd = null;
    private Interstitial interstitialAd = null;
    private PopupAd popupAd = null;
	private NativeAd nativeAd = null;

	Rect rectangle_1 = new Rect(110,  10, 200, 200); 
	Rect rectangle_2 = new Rect(420,  10, 200, 200); 
	Rect rectangle_3 = new Rect(110, 320, 200, 200); 
	Rect rectangle_4 = new Rect(420, 320, 200, 200); 
	Rect rectangle_5 = new Rect(110, 630, 200, 200); 
	Rect rectangle_6 = new Rect(420, 630, 200, 200);

	string BANNER_SPOTKEY = "YOUR_BANNER_SPOTKEY";
	string INTERSTITIAL_SPOTKEY = "YOUR_INTERSTITIAL_SPOTKEY";
	string POPUP_SPOTKEY = "YOUR_POPUP_SPOTKEY";
	string ENDING_SPOTKEY = "YOUR_ENDING_SPOTKEY";
    string NATIVE_SPOTKEY = "YOUR_NATIVE_SPOTKEY";

	public void FirstTimeExperience( string key )
	{
		if ( inited == false ) {
			Debug.Log ("<color=#FF0000>AD_IGAWorksが初期化される前に呼び出している.</color>");
			return;
		}

		Debug.Log ("IGA FirstTimeExperience:"+key);
        // The same key is reported both as a first-time-experience event and as a retention event.
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(key);
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention(key);
	}

	public void EndSession()
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
    }

    public void StartSession()
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
    }

    void Awake()
    {
		if(instance == null) {
			instance = this;
			DontDestroyOnLoad( this.gameObject ) ;
		}else{
			Destroy(gameObject);
			return;
		}
	}

	void Start() 
	{
        // Initialises the tracking plugin before the first application and session calls use it.
        IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
        
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startApplication();
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
		    

        IgawDisplayAd.IgawDisplayAdPlugin.init();
        
        // Ad objects are built only after the display-ad plugin has been initialised.
        SetHandler();

        // Set before the first event is sent, so that FirstTimeExperience passes its own guard.
        inited = true;

        FirstTimeExperience("FirstTimeExperience");
	}

    /**
	 * --------------------------------------------
	 * 광고 관련 Activity 화면 이슈에 대응
     *  
     * - OnApplicationPause()는 게임 백그라운드 진입시에 호출됩니다.
     * ---------------------------------------------
    */
    void OnApplicationPause(bool pauseStatus) 
	{
		// Pause events that arrive before Start has finished are ignored, so no session calls
		// reach an uninitialised plugin.
		if ( inited == false ) {
			return;
		}

        Debug.Log("OnApplicationPause > pauseStatus : " + pauseStatus);
        // A value of true means the app is going to the background, and false means it is
        // returning.
        if (pauseStatus)
        {
            /*
             * 화면전환 또는 백그라운드 진입시
             */
            if (bannerAd != null)
            {
                bannerAd.pauseBannerAd();
            }

            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
        }
        else
        {
            /*
             * 게임 포그라운드 진입시
             */
            if (bannerAd != null)
            {
                bannerAd.startBannerAd();
            }

            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
        }
    }

	/*
	 * 핸들러 설정
	 */
	private void SetHandler() 
	{
	    // Each ad is created once; a repeated call keeps the existing objects and does not
	    // subscribe their handlers twice.
	    if (bannerAd == null)
	    {
	        bannerAd = new Banner(BANNER_SPOTKEY, Banner.GRAVITY_BOTTOM);
	        bannerAd.OnBannerAdReceiveSuccess += OnBannerAdReceiveSuccess;
	        bannerAd.OnBannerAdReceiveFailed += OnBannerAdReceiveFailed;
	    }


	    if (interstitialAd == null)
	    {
	        interstitialAd = new Interstitial(INTERSTITIAL_SPOTKEY);
	        interstitialAd.OnInterstitialReceiveSuccess += OnInterstitialReceiveSuccess;
	        interstitialAd.OnInterstitialReceiveFailed += OnInterstitialReceiveFailed;
	        interstitialAd.OnInterstitialClosed += OnInterstitialClosed;
	    }


	    if(popupAd == null)
	    {
	        popupAd = new PopupAd(POPUP_SPOTKEY);
	        popupAd.OnPopupAdReceiveSuccess += OnPopupAdReceiveSuccess;
	        popupAd.OnPopupAdReceiveFailed += OnPopupAdReceiveFailed;
	        popupAd.OnPopupAdClosed += OnPopupAdClosed;
	    }

        if (nativeAd == null)
        {
            nativeAd = new NativeAd(NATIVE_SPOTKEY);
            nativeAd.OnNativeAdRequestSucceeded += OnNativeAdRequestSucceeded;
            nativeAd.OnNativeAdRequestFailed += OnNativeAdRequestFailed;
        }


        //- 인터셉트 광고 버튼 선택에 의해 fullscreen으로 전환되었다가 종료되었을때 호출
        IgawDisplayAd.IgawDisplayAdPlugin.OnBtnClickListener = new IgawDisplayAd.IgawDisplayAdPlugin.onBtnClickListener(mOnBtnClickListener);
    }

    /// <summary>
    /// Unsubscribes each ad's handlers in the same groups that SetHandler added them, so a
    /// destroyed instance stops receiving plugin events. The banner is also stopped and the native
    /// ad destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (bannerAd != null)
        {
            bannerAd.OnBannerAdReceiveSuccess -= OnBannerAdReceiveSuccess;
            bannerAd.OnBannerAdReceiveFailed -= OnBannerAdReceiveFailed;
            bannerAd.stopBannerAd();
        }

        if (interstitialAd != null)
        {
            interstitialAd.OnInterstitialReceiveSuccess -= OnInterstitialReceiveSuccess;
            interstitialAd.OnInterstitialReceiveFailed -= OnInterstitialReceiveFailed;
            interstitialAd.OnInterstitialClosed -= OnInterstitialClosed;
        }

        if (popupAd != null)
        {
            popupAd.OnPopupAdReceiveSuccess -= OnPopupAdReceiveSuccess;
            popupAd.OnPopupAdReceiveFailed -= OnPopupAdReceiveFailed;
            popupAd.OnPopupAdClosed -= OnPopupAdClosed;
        }

        if (nativeAd != null)
        {
            nativeAd.OnNativeAdRequestSucceeded -= OnNativeAdRequestSucceeded;
            nativeAd.OnNativeAdRequestFailed -= OnNativeAdRequestFailed;
            nativeAd.destroyAd();
        }

        // The display-ad plugin is torn down last, after every ad has released its handlers, and
        // only by the kept instance: a duplicate destroyed in Awake leaves it to the live one.
        if (instance == this)
        {
            IgawDisplayAd.IgawDisplayAdPlugin.destroy();
        }
	}

	#region Banner Event Callback
	public void OnBannerAdReceiveSuccess(System.Object sender, System.EventArgs args)
    {
        Debug.Log("OnBannerAdReceiveSuccess event received.");
	}

	public void OnBannerAdReceiveFailed(System.Object sender, IgawDisplayAd.Common.ErrorResult errorResult)
    {
        Debug.Log("OnBannerAdReceiveFailed event received. > errorCode : " + errorResult.errorCode + ", erroMessage : " + errorResult.errorMessage);
	}
	#endregion

    #region Intersitial Event Callback
    public void OnInterstitialReceiveSuccess(System.Object sender, System.EventArgs args)
    {
        Debug.Log("OnInterstitialReceiveSuccess event received.");
    }

    public void OnInterstitialReceiveFailed(System.Object sender, IgawDisplayAd.Common.ErrorResult errorResult)
    {
        Debug.Log("OnInterstitialReceiveFailed event received. > errorCode : " + errorResult.errorCode + ", erroMessage : " + errorResult.errorMessage);
    }

    public void OnInterstitialClosed(System.Object sender, System.EventArgs args)
    {
        Debug.Log("OnInterstitialClosed event received.");
    }
    #endregion

    #region Popup Event Callback
    public void OnPopupAdReceiveSuccess(System.Object sender, System.EventArgs args)
    {
        Debug.Log("OnPopupAdReceiveSuccess event received.");
    }

    public void OnPopupAdReceiveFailed(System.Object sender, IgawDisplayAd.Common.ErrorResult errorResult)
    {
        Debug.Log("OnPopupAdReceiveFailed event received. > errorCode : " + errorResult.errorCode + ", erroMessage : " + errorResult.errorMessage);
    }

    public void OnPopupAdClosed(System.Object sender, System.EventArgs args)
    {
        Debug.Log("OnPopupAdClosed event received.");
    }
    #endregion

    /// <summary>
    /// Assigned in SetHandler as the display-ad plugin's button-click listener; it only logs the
    /// flag.
    /// </summary>
    public void mOnBtnClickListener(bool finish)
    {
        Debug.Log("mOnBtnClickListener event received : " + finish);
	}

	public void mOnEndingAdShowed()
	{
		Debug.Log ("mOnEndingAdShowed");
	}

	public void mOnEndingAdFailedToShow()
	{
		Debug.Log ("mOnEndingAdFailedToShow");
	}
    #region Event Callback

    public void OnNativeAdRequestSucceeded(System.Object sender, NativeAdModel nativeModel)
    {
        if (nativeAd != null)
        {
            // A successful native request is recorded as an impression straight away.
            nativeAd.impressionAction();
        }
    }

    public void OnNativeAdRequestFailed(System.Object sender, ErrorResult errorResult)
    {
        Debug.Log("OnNativeAdRequestFailed event received. > errorCode : " + errorResult.errorCode + ", erroMessage : " + errorResult.errorMessage);
    }

    #endregion
}
