/*
 * Bridges Java callbacks into C#. As an AndroidJavaProxy it stands for the named Java listener
 * interface, and Unity routes the Java calls to these private methods by matching their names.
 * Load success and failure are logged and forwarded to the wrapped listener when one is set;
 * AdClose is only logged.
 */
using UnityEngine;
using IgawDisplayAd.Common;

namespace IgawDisplayAd.Banner{

	internal class BannerEventCallbackListener
			   : AndroidJavaProxy
	{
		public const string ANDROID_UNITY_COMMON_CALLBACK_CLASS_NAME = "com.igaworks.displayad.unity.IgawDisplayAdUnityCallbackListener";

		private IEventCallbackListener listener;
		
		internal BannerEventCallbackListener(IEventCallbackListener listener)
			: base(ANDROID_UNITY_COMMON_CALLBACK_CLASS_NAME)
		{
			this.listener = listener;
		}
	
		private void AdLoadSuccess()
		{
			Debug.Log("BannerEventCallbackListener : AdLoadSuccess");
			if(listener != null)
			{
				listener.AdLoadSuccess();
			}
		}

		private void AdLoadFailed(int errorCode, string errorMessage)
		{
	        Debug.Log("BannerEventCallbackListener : AdLoadFailed : errorCode > " + errorCode + ", errorMessage > " + errorMessage);
	        if(listener != null)
	        {
	        	listener.AdLoadFailed(errorCode, errorMessage);
	        }
		}
	
		private void AdClose()
		{
			Debug.Log("BannerEventCallbackListener : AdClose");
		}
	}
}
