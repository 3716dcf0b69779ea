/*
 * Holds process-wide settings as static fields: platform flags and asset paths filled by Init,
 * test, ad and save flags set by SetConfig, and layout constants for a 480x800 base screen.
 */
using UnityEngine;

/// <summary>
/// Global class.
/// </summary>
public static class Global
{	
	public static bool isEditor;
	public static bool isAndroid;
	public static bool isIPhone;

	public static string STREAMING_PATH;
	public static string RESOURCES_PATH;
	public static int interstitial_cnt = 0;
	public static bool isBackInterstitial = true;
	public static bool isTwoParamater = false;
	public static bool isAnnotation = false;
	public static decimal enemyDamage = 0;
	public static bool isTestMode = false;
	public static bool isHiddenAd = true;
	public static bool isSaveDataClear = false;

	public static string SC = string.Empty;
	public static string SP = string.Empty;
	
	public static float BaseScreenWidth = 480f;
	public static float BaseScreenHeight = 800f;
	public static float PixelToUnits = 100f;
	
	/// <summary>
	/// Half the base width in world units, negated: 480 * 0.5 / 100 gives -2.4, and the Y line
	/// gives 800 * 0.5 / 100 = 4.0.
	/// </summary>
	public static float BaseTopLeftX = -1.0f * (BaseScreenWidth * 0.5f / PixelToUnits);
	public static float BaseTopLeftY = (BaseScreenHeight * 0.5f / PixelToUnits);

	public static float TopZ = -100f;
	public static float BottomZ = 100f;

	/// <summary>
	/// Setting _isSaveDataClear makes Memorizer.Save return without writing.
	/// </summary>
	public static void SetConfig(bool _isTestMode, bool _isHiddenAd, bool _isSaveDataClear){
		isTestMode = _isTestMode;
		isHiddenAd = _isHiddenAd;
		isSaveDataClear = _isSaveDataClear;
	}

	public static void Init(){
		RESOURCES_PATH = Application.dataPath + "/Resources/";
		isEditor = false;
		isAndroid = true;
		isIPhone = false;
		STREAMING_PATH = Application.streamingAssetsPath;
	}
}
