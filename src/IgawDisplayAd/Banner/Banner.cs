/*
 * Wraps a native banner ad in a C# object. The constructor registers itself with a BannerPlugin as
 * the callback listener and immediately creates the banner view for the given spot key and
 * gravity. The start, pause, stop and visibility calls then forward to that plugin. Load results
 * come back through the explicit IEventCallbackListener methods and are raised again as the two
 * public events.
 */
using UnityEngine;
using System;
using IgawDisplayAd;
using IgawDisplayAd.Common;

namespace IgawDisplayAd.Banner{
	public class Banner 
	   : IEventCallbackListener
	{
		private BannerPlugin bannerPlugin;
		
		private string spotKey;
		private int gravity;

		/// <summary>
		/// Values meant for the constructor's gravity argument; they are static fields, not
		/// constants, so other code can reassign them.
		/// </summary>
		public static int GRAVITY_TOP = 0;
		public static int GRAVITY_BOTTOM = 1;

		/// <summary>
		/// Each event starts with an empty delegate, so raising it works even when nothing has
		/// subscribed.
		/// </summary>
		public event EventHandler<EventArgs> OnBannerAdReceiveSuccess = delegate{};
		public event EventHandler<ErrorResult> OnBannerAdReceiveFailed = delegate{};

		public Banner (string spotKey, int gravity)
		{
			this.spotKey = spotKey;
			this.gravity = gravity;
			
			// The plugin receives this object as its listener, so native load results reach the
			// interface methods below.
			this.bannerPlugin = new BannerPlugin(this);
			this.bannerPlugin.createBannerView(spotKey, gravity);
		}

		void IEventCallbackListener.AdLoadSuccess()
		{
			Debug.Log("BannerView.AdLoadSuccess()");
			if (OnBannerAdReceiveSuccess != null) 
				OnBannerAdReceiveSuccess(this, EventArgs.Empty);
		}

		void IEventCallbackListener.AdLoadFailed(int errorCode, string errorMessage)
		{
			Debug.Log("BannerView.AdLoadFailed() : errorCode > " + errorCode + ", errorMessage > " + errorMessage);
			if (OnBannerAdReceiveFailed != null)
			{
				ErrorResult result = new ErrorResult();
				result.errorCode = errorCode;
				result.errorMessage = errorMessage;
				
				OnBannerAdReceiveFailed(this, result);
			}
		}

		void IEventCallbackListener.AdClose()
		{

		}

		public void startBannerAd()
		{
			this.bannerPlugin.startBannerAd(spotKey);
		}

		public void pauseBannerAd()
		{
			this.bannerPlugin.pauseBannerAd(spotKey);
		}

		public void stopBannerAd()
		{
			this.bannerPlugin.stopBannerAd(spotKey);
		}

		public void setVisibility(bool visible)
		{
			Debug.Log("BannerView visible : "+visible);
			this.bannerPlugin.setVisibility(visible);
		}
	}
}
