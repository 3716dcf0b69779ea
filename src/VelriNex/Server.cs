/*
 * Holds the server endpoint URLs and a table of settings mapping keys to strings. SetBind parses
 * the file at App.confPath as comma-separated key,value lines, keeps the first value for each key,
 * and picks the language file and directory names from User.language. GetBind looks keys up and
 * counts each use in useKeyCheck, which KeyCheck writes to the log.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using VelriNex;

namespace VelriNex
{
	// AMS通信用初期化
	// Server.SetBind()でバインド情報の初回読み込み
	// Server.GetBind(key)で情報の参照
	public static class Server
	{
		// サーバービルドに依存
		public static string SERVER_ROOT = "http://game-server.example/spapp";
		// アプリ個別
		public static string APP_ROOT_DIRECTORY = "magicdisciple";
		/// <summary>
		/// These are built from SERVER_ROOT during static initialization, so changing SERVER_ROOT
		/// later leaves them as they were.
		/// </summary>
		public static string APP_ROOT = VelriNex.Server.SERVER_ROOT+"/"+APP_ROOT_DIRECTORY;
		public static string AMS_UPLOAD = VelriNex.Server.SERVER_ROOT+"/upload.php";
		public static string AMS_DOWNLOAD = VelriNex.Server.SERVER_ROOT+"/download.php";
		public static string AMS_TIME = VelriNex.Server.SERVER_ROOT+"/time.php";
		public static string AMS_TIMEFORMAT = VelriNex.Server.SERVER_ROOT+"/time_format.php";
		// サーバー情報同期用
		public static string AMS_CHIP_API = VelriNex.Server.SERVER_ROOT+"/"+Server.APP_ROOT_DIRECTORY + "Android/chip_api.php";
		public static string AMS_LOCAL_TO_SERVER = VelriNex.Server.SERVER_ROOT+"/"+Server.APP_ROOT_DIRECTORY + "Android/local_to_server.php";
		public static string AMS_SERVER_TO_LOCAL = VelriNex.Server.SERVER_ROOT+"/"+Server.APP_ROOT_DIRECTORY + "Android/server_to_local.php";
		
		public static Dictionary<string,string> bind;
		public static Dictionary<string,int> useKeyCheck;
		public static void SetBind(){
			if(!File.Exists(App.confPath))
			{
				return;
			}
			var t = File.ReadAllText(App.confPath);
			bind = new Dictionary<string, string>();
			useKeyCheck = new Dictionary<string, int>();
			// Carriage returns are removed first so CRLF files split cleanly; only the text
			// between the first and second comma is kept, so a value cannot contain a comma.
			var strs = t.Replace("\r",string.Empty).Split("\n"[0]);
			foreach(var str in strs){
				string[] dd = str.Split(","[0]);
				string key = dd[0];
				if(key == string.Empty) continue;
				if(dd.Length < 2){
					Debug.Log("Failed SetBind length:"+key);
					continue;
				}
				if(bind.ContainsKey(key)){
					Debug.Log("Failed SetBind duplicate:"+key);
					continue;
				}
				bind.Add(key,dd[1]);
				useKeyCheck.Add(key,0);
			}
			
			// 言語バインド
			if(User.language=="Japanese"){
				User.languageFile = "jp";
				User.languageDir = "la_JP";
			}else{
				User.languageFile = "en";
				User.languageDir = "la_EN";
			}
		}
		/// <summary>
		/// Before SetBind has run, GetBind creates empty tables and returns an empty string, so
		/// callers that parse the result fail to parse. Each hit adds one to the key's count, which
		/// starts at 0. A missing key is set to -99999 so that KeyCheck shows it.
		/// </summary>
		public static string GetBind(string key,int n = 0){
			if(bind == null){
				bind = new Dictionary<string, string>();
				useKeyCheck = new Dictionary<string, int>();
				Debug.Log("初期化される前に GetBindが呼び出されました");
				return string.Empty;
			}
			if(bind.ContainsKey(key)){
					useKeyCheck[key]++;
				return bind[key];
			}else{
				useKeyCheck[key] = -99999;
				return string.Empty;
			}
		}
		public static void KeyCheck(){
			StringBuilder lines = new StringBuilder();
			foreach(var a in useKeyCheck){
				lines.AppendLine(a.Key+","+a.Value);
			}
			Debug.Log(lines.ToString());
		}
	}
}
