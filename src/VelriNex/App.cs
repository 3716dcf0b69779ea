/*
 * Holds app-wide static state shared across scenes: tutorial progress, UI object references and
 * the path of the server config file. Init must run first; it sets the config path, loads user
 * data, then parses server bindings, in that order.
 */
using UnityEngine;
using VelriNex;

namespace VelriNex
{
	public static class App
	{
		// 読書インディケーター*************************
		public static GameObject indicator;
		
		public static bool isPostBoost;

    public static bool isInit;
    
    public static int stockTapPoints;

    #region Grand 固定情報
		public static string name = "magicdisciple";
		public static string displayName = "魔法使いのツンでし";
		public static string bundleid = "jp.co.sylaria.magicdisciple";
		public static string confFileName = "magicdisciple_x.txt";
	    #endregion

		public static string confPath = string.Empty;
		/// <summary>
		/// Upper bound on tutorial steps.
		/// </summary>
		public static int MAX_TUTORIAL = 50;

		/// <summary>
		/// User.Init sets User.language before Server.SetBind reads it for the language choice.
		/// </summary>
		public static void Init(){
			// Must come before Server.SetBind, which reads App.confPath; if no file exists there,
			// bindings stay null and every GetBind returns empty.
			confPath = Application.persistentDataPath + "/" + confFileName;
			User.Init();
			Server.SetBind();
		}

		public static GameObject uiEventNowTouchObj;
		public static GameObject uiEventOldTouchObj;
		
	//	本チュートリアル
		public static bool[] isTutorial;
		public static int tutorial_num = 0;
		public static GameObject tutorialPopup;

		public static GameObject waitingCanvas;
		public static GameObject arrow;
		public static bool is_follow_arrow;
	}
}
