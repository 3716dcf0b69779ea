// Stands in for the WebView plug-in's WebViewObject, a native web page laid over the game within
// margins. It prints the page it would show, and when it goes away, only while it is visible with
// a page loaded; the stand-in's page never calls back into the game.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour {
	private Action<string> callback;
	private string margins = "0,0,0,0";
	private bool visible;
	private string url;

	public void Init(Action<string> cb, bool transparent = false) {
		callback = cb;
	}

	public void SetMargins(int left, int top, int right, int bottom) {
		margins = left + "," + top + "," + right + "," + bottom;
	}

	public void SetVisibility(bool v) {
		if (v == visible) {
			return;
		}
		visible = v;
		if (url == null) {
			return;
		}
		if (visible) {
			PrintPage();
		} else {
			Host.Print("[WebView] hidden " + url);
		}
	}

	// The second argument names the page's caller; the stand-in has no use for it.
	public void LoadURL(string url, string id) {
		this.url = url;
		if (visible) {
			PrintPage();
		}
	}

	private void PrintPage() {
		Host.Print("[WebView] " + url + " (margins " + margins + ")");
	}

	private void OnDestroy() {
		if (visible && url != null) {
			Host.Print("[WebView] closed " + url);
		}
	}
}
