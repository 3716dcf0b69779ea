/*
 * Keeps string key-value pairs in a static dictionary and persists them as a UTF-8 file of
 * "key,value" lines under the persistent data path.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Memorizer class.
/// </summary>
public static class Memorizer{
	public static string SAVE_FILEPATH = Application.persistentDataPath + "/save_data";

	public static Dictionary<string, string> list = new Dictionary<string, string>();

	public static bool HasKey(string key){
		return list.ContainsKey(key);
	}
	
	public static void SetString(string key, string value){
		if(list.ContainsKey(key)){
			list[key] = value;
		}else{
			list.Add(key, value);
		}
	}
	
	public static string GetString(string key){
		return list[key];
	}
	
	public static void Save(){
		// With Global.isSaveDataClear set, nothing is written and the file keeps its previous
		// contents.
		if(Global.isSaveDataClear)  return;
		if (!Directory.Exists(Application.persistentDataPath)) {
			Directory.CreateDirectory(Application.persistentDataPath);
		}
		string fileContents = string.Empty;
		foreach(KeyValuePair<string, string> kvp in list){
			fileContents = fileContents + kvp.Key + "," + kvp.Value + "\n";
		}
		File.WriteAllText(SAVE_FILEPATH, fileContents, System.Text.Encoding.UTF8);
	}
	
	public static void Load(){
		if(!File.Exists(SAVE_FILEPATH)){
			Save();
		}
		string fileContents = File.ReadAllText(SAVE_FILEPATH, System.Text.Encoding.UTF8);
		string[] contents = fileContents.Split("\n"[0]);
		foreach(string content in contents){
			// A line whose value contains a comma splits into more than two parts and is skipped,
			// as is the empty piece after the final newline.
			string[] keyAndValue = content.Split(","[0]);
			if(keyAndValue.Length == 2){
				list.Add(keyAndValue[0], keyAndValue[1]);
			}
		}
	}

	public static void DeleteAll(){
		Debug.Log("全部消したよ");
		File.WriteAllText(SAVE_FILEPATH, string.Empty, System.Text.Encoding.UTF8);
		// Replaced before Load because Load uses Add, which throws on a key already in the
		// dictionary.
		list = new Dictionary<string, string>();
		Load();
	}
}
