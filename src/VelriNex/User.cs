/*
 * Holds static player state and a save file of key,value lines. Init turns vsync off, caps the
 * frame rate at 30, points confPath at savedata.txt under persistentDataPath, reads the system
 * language and calls Load. Load creates the file if it is absent and fills savedata. SetData and
 * GetData work on that in-memory table, and Save rewrites the whole file from it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace VelriNex
{
	public static class User
	{
		// コンフィグデータ用
		public static string confPath = string.Empty;
		static Dictionary<string, string> savedata;
		public static int chip;
		public static string language = string.Empty;
    // 言語ファイル名（デフォルト英語）
    public static string languageFile = string.Empty;
    // 言語ファイルのディレクトリ名（デフォルト英語）
    public static string languageDir = string.Empty;
    // 開発作業者のデバイスかどうか
    public static bool isMyDevice;
		
		public static void Init(){
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 30;
			confPath = Application.persistentDataPath+"/"+"savedata.txt";
			language = Application.systemLanguage.ToString();
			chip = 0;
			isMyDevice = false;
			Load();
		}
		public static void Load(){
			if(!File.Exists(confPath)){ File.WriteAllText(confPath,String.Empty); }
			var t = File.ReadAllText(confPath);
			savedata = new Dictionary<string, string>();
			// Unlike Server.SetBind, lines are split on '\n' without removing '\r', so in a CRLF
			// file each value keeps a trailing '\r'.
			string[] lines = t.Split("\n"[0]);
			foreach(var a in lines){
				string[] dd = a.Split(","[0]);
				string key = dd[0];
				if(key == String.Empty) continue;
				if(dd.Length < 2){
					Debug.Log("Failed SetBind length:"+key);
					continue;
				}
				if(savedata.ContainsKey(key)){
					Debug.Log("Failed SetBind duplicate:"+key);
					continue;
				}
				savedata.Add(key,dd[1]);
			}
		}
		/// <summary>
		/// Writes one 'key,value' line per entry in dictionary order; a value that contains a comma
		/// or a newline does not read back the same.
		/// </summary>
		public static void Save(){
			// Bind情報の更新
			string t = String.Empty;
			foreach(var a in savedata){
				t += a.Key + "," + a.Value + "\n";
			}
			File.WriteAllText(confPath,t);
		}
		/// <summary>
		/// An existing key takes the new value; a new key is added.
		/// </summary>
		public static void SetData(string key, string val){
			if(savedata.ContainsKey(key)){
				savedata[key] = val;
			}else{
				savedata.Add(key, val);
			}
		}
		/// <summary>
		/// Needs Load to have run first, since savedata is null until then; a missing key is logged
		/// and returns an empty string instead of throwing.
		/// </summary>
		public static string GetData(string key){
			if(savedata.ContainsKey(key)){ return savedata[key]; }
			Debug.Log("Failed GetData : " + key);
			return String.Empty;
		}
    public static string GetDeviceID()
    {
	    // The telephony manager is the activity's "phone" system service; it has no public constructor.
	    using (AndroidJavaClass unityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ))
	    using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity"))
	    using (AndroidJavaObject TelephonyManager = activity.Call<AndroidJavaObject> ("getSystemService", "phone"))
	    {
		    return TelephonyManager.Call<string> ("getDeviceId");
	    }
    }
  }
}
