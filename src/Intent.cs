/*
 * Wraps Android sharing in static methods: Share sends text and an image through a Java plugin, or
 * plain text through a standard send intent, then reports "OK" to SNSManager. The two post
 * callbacks only log.
 */
using UnityEngine;

public static class Intent {
	private static AndroidJavaObject m_plugin = null;

	/// <summary>
	/// These initialisers run on first use of the class and fetch the current activity that
	/// startActivity is later called on.
	/// </summary>
	private static AndroidJavaObject unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	private static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");

	private static void share(string text, string url, string imagepath, string facebookMes="", string lineMes="")
	{
		// Created on the first share and reused afterwards.
		if(m_plugin == null) m_plugin = new AndroidJavaObject("com.sylaria.adlibrary.IntentGP");
		// An empty imagepath, the default, takes the plain-text route; the plugin gets text and
		// url joined by a space, the intent joins them without one.
		if (!string.Equals(imagepath, string.Empty)) {
			m_plugin.Call("Share", text + " " + url, imagepath, facebookMes, lineMes);
		}else{
			AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			intentObject.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", text + url);
			intentObject.Call<AndroidJavaObject>("setType", "text/plain");
			currentActivity.Call("startActivity", intentObject);
			intentObject.Dispose();
		}
		// Runs on both routes right after the share starts, with no result read back.
		SNSManager.Instance.OnPostFacebook("OK");
	}
	
	private static void onPostToFacebook (string text, string url, string imagePath) {
		Debug.Log("post to Facebook : " + text + "," + url);
	}
	
	private static void onPostToTwitter (string text, string url, string imagePath) {
		Debug.Log("post to Twitter : " + text + "," + url);
	}

	//********************** AndroidPlugin共通API ***********************//
	public static void Share(string text, string url, string imagepath = "", string facebookMes="", string lineMes="") {
		share(text, url, imagepath, facebookMes, lineMes);
	}

	public static void OnPostToFacebook(string text, string url, string imagePath) {
		onPostToFacebook(text, url, imagePath);
	}

	public static void OnPostToTwitter(string text, string url, string imagePath) {
		onPostToTwitter(text, url, imagePath);
	}
}
