using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A data table from Resources/DataFile: the rows by their key (column 0, kept in the row), in
/// the order of the file. Lines that are empty or start with '#' are not rows.
/// </summary>
public class DataTable : IEnumerable<KeyValuePair<string, string[]>>
{
	List<KeyValuePair<string, string[]>> rows = new List<KeyValuePair<string, string[]>>();
	Dictionary<string, string[]> index = new Dictionary<string, string[]>();

	public DataTable(string path)
	{
		TextAsset file = Resources.Load(path) as TextAsset;
		foreach (string line in file.text.Replace("\r", string.Empty).Split('\n'))
		{
			if (line == string.Empty || line[0] == '#')
			{
				continue;
			}
			string[] row = line.Split(',');
			rows.Add(new KeyValuePair<string, string[]>(row[0], row));
			index.Add(row[0], row);
		}
	}

	public int Count { get { return rows.Count; } }

	public string[] this[string key] { get { return index[key]; } }

	public bool ContainsKey(string key) { return index.ContainsKey(key); }

	/// <summary>
	/// An unknown key gives an empty row.
	/// </summary>
	public string[] At(string key) { return index.ContainsKey(key) ? index[key] : new string[0]; }

	public IEnumerator<KeyValuePair<string, string[]>> GetEnumerator() { return rows.GetEnumerator(); }

	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}

/// <summary>
/// The player's state and the game's tables. Columns (column 0 is the key):
/// Item: 1 type (1 touch, 2 weapon limit, 3 producer, 4 weapon auto, 5 energy, 6 story), 2 status
/// (0 bought, 1 buyable, 2 locked, 3 and 4 hidden), 3 cost, 4 value (MP per tap, limit, producer
/// speed, energy), 5 title, 6 text, 7 taps or producers to unlock, 8 item required, 9 helpers per
/// tap, producer name or story number.
/// Prod: 1 name|reading, 2 text, 3 cost, 4 speed, 5 count at first, 6 status at first (0 open).
/// Weapon: 1 title, 2 text, 3 cost, 4 cost growth, 5 limit.
/// Enemy: 1 number, 2 title, 3 text, 4 alias, 5 encounter weight, 6 weak weapons' positions (for
/// the background service), 7 "energy% MP%" taken, 8 weak weapons.
/// CharaStatus: 1 title, 2 text, 3 speed for the next level, 4 helpers' spawns a second, 5 helpers
/// a spawn, 6 stage picture.
/// Achievement: 1 title, 2 text, 3 type (0 enemy, 4 story, others shared), 4 story number.
/// Something: rows NotificationInterval, BackGroundMessage, StatusBoard, FreePopup, Energy (2 energy
/// at first, 3 energy lost a second in the background).
/// The state is kept in Memorizer: lists as "a|b", dictionaries as "key:value|key:value".
/// </summary>
public class DataManager : SMonoBehaviour<DataManager>
{
	const int LOG_SIZE = 10;
	const decimal MAX = 999999999999999999m;

	public bool isLoadedAll;

	public DataTable tableItem;
	public DataTable tableProd;
	public DataTable tableWeapon;
	public DataTable tableEnemy;
	public DataTable tableCharaStatus;
	public DataTable tableAchievement;
	public DataTable tableSomething;

	public decimal Prod;
	public decimal sumprod;
	public decimal maxprod;
	public decimal Speed;
	public decimal boost;
	public decimal boostX = 1;
	public float energy;
	public float damage;

	public decimal touch;
	public decimal touchSumProd;
	public int touchLevel;
	public string TouchprodName = "touchProd0";

	public int charaLevel;
	public int tensei;
	public string firstProdTime;

	public Dictionary<string, int> itemStatus;
	public Dictionary<string, int> itemNum;
	public Dictionary<string, string> itemAnnotation;
	public Dictionary<string, int> achievement;
	public Dictionary<string, int> weaponNum;
	public Dictionary<string, int> weaponStatus;
	public Dictionary<string, int> weaponLimit;
	public Dictionary<string, int> autoprodNum;
	public Dictionary<string, int> autoprodStatus;
	public Dictionary<string, decimal> autoprodSpeed;

	public int enemyType;
	public int enemyEncount;
	public int enemyBreakOnApp;
	public int enemyBreakOnBack;
	public float enemyDamage;
	public decimal enemyDestroy;
	public int nowID;
	public int logID;
	//新しい順
	public string[] enemyNameLog;
	public string[] enemyStatusLog;
	public float[] enemyDamageLog;
	public decimal[] enemyDestroyLog;

	public double onPauseTime;
	public double onResumeTime;
	public double OnAppTime;
	public string isQuitBack;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	IEnumerator Start()
	{
		tableItem = new DataTable("DataFile/Item");
		tableProd = new DataTable("DataFile/Prod");
		tableWeapon = new DataTable("DataFile/Weapon");
		tableEnemy = new DataTable("DataFile/Enemy");
		tableCharaStatus = new DataTable("DataFile/CharaStatus");
		tableAchievement = new DataTable("DataFile/Achievement");
		tableSomething = new DataTable("DataFile/Something");
		enemyType = tableEnemy.Count;
		LoadSaveData();
		isLoadedAll = true;

		//サーバー時間から滞在時間を数える。バックグラウンドのまま終了していたらその分を計算
		ServerManager SM = ServerManager.Instance;
		yield return StartCoroutine(SM.Inited());
		onResumeTime = double.Parse(SM.time);
		OnAppTime = 0;
		if (isQuitBack == "true")
		{
			isQuitBack = "false";
			yield return StartCoroutine(BackGroundManager.Instance.OnBackGroundCalc(null, 0, 0, 0, 0, null, false));
		}
	}

	/// <summary>
	/// Waits until the data is loaded and the server sync is done (binds and art are there).
	/// </summary>
	public IEnumerator Inited()
	{
		while (!isLoadedAll || !ServerManager.Instance.isServerInited)
		{
			yield return new WaitForSeconds(0.1f);
		}
	}

	void Update()
	{
		if (!isLoadedAll)
		{
			return;
		}
		OnAppTime += Time.unscaledDeltaTime;
		// Speed is per second; a boost multiplies it by boostX while its seconds last.
		decimal dt = (decimal)Time.deltaTime;
		decimal inc = Speed * dt;
		if (boost > 0)
		{
			inc *= boostX;
			boost = System.Math.Max(0, boost - dt);
		}
		SetAddProd(inc, false);
	}

	public string[] TableItemAt(string key) { return tableItem.At(key); }
	public string[] TableProdAt(string key) { return tableProd.At(key); }
	public string[] TableWeaponAt(string key) { return tableWeapon.At(key); }
	public string[] TableEnemyAt(string key) { return tableEnemy.At(key); }

	public void ResetSpeed()
	{
		Speed = 0;
		foreach (KeyValuePair<string, int> data in autoprodNum)
		{
			Speed += data.Value * autoprodSpeed[data.Key];
		}
	}

	/// <summary>
	/// Adds MP, up to MAX, counted in the total made (sumprod) and the highest held (maxprod); a tap
	/// is also counted in touch and touchSumProd.
	/// </summary>
	public void SetAddProd(decimal x, bool isTouch)
	{
		Prod = System.Math.Min(Prod + x, MAX);
		sumprod = System.Math.Min(sumprod + x, MAX);
		maxprod = System.Math.Max(maxprod, Prod);
		if (isTouch)
		{
			touch++;
			touchSumProd += x;
			ReviewManager.instance.CheckPoint_Tap(touch);
		}
		if (AdManager.ins != null)
		{
			AdManager.ins.ShowTotalProdInter((double)sumprod);
		}
	}

	/// <summary>
	/// isEnemy: MP taken by an enemy, counted in enemyDestroy.
	/// </summary>
	public void SetSubProd(decimal x, bool isEnemy)
	{
		Prod -= x;
		if (isEnemy)
		{
			enemyDestroy += x;
		}
	}

	public void SetAddEnergy(float x)
	{
		energy += x;
	}

	/// <summary>
	/// isEnemy: energy taken by an enemy, counted in enemyDamage.
	/// </summary>
	public void SetSubEnergy(float x, bool isEnemy)
	{
		energy = Mathf.Max(0, energy - x);
		if (isEnemy)
		{
			enemyDamage += x;
		}
	}

	/// <summary>
	/// Puts an entry at the top of the log (slot 0), the oldest falls off; returns its id.
	/// </summary>
	public int PushEnemyLog(string name, string status, float damage, decimal destroy)
	{
		Array.Copy(enemyNameLog, 0, enemyNameLog, 1, LOG_SIZE - 1);
		Array.Copy(enemyStatusLog, 0, enemyStatusLog, 1, LOG_SIZE - 1);
		Array.Copy(enemyDamageLog, 0, enemyDamageLog, 1, LOG_SIZE - 1);
		Array.Copy(enemyDestroyLog, 0, enemyDestroyLog, 1, LOG_SIZE - 1);
		enemyNameLog[0] = name;
		enemyStatusLog[0] = status;
		enemyDamageLog[0] = damage;
		enemyDestroyLog[0] = destroy;
		return logID + 1;
	}

	public void CountEncountEnemy()
	{
		enemyEncount++;
	}

	/// <summary>
	/// The enemy of the latest log entry was beaten in the background: its achievement unlocks.
	/// </summary>
	public void BreakEnemyOnBack()
	{
		enemyBreakOnBack++;
		if (achievement.ContainsKey(enemyNameLog[0]) && achievement[enemyNameLog[0]] == 0)
		{
			achievement[enemyNameLog[0]] = 1;
		}
	}

	/// <summary>
	/// Fills the share text: %prod%, %sumprod%, %maxprod%, %speed% (MP in Japanese units),
	/// %touch%, %level% (from 1), %newline%.
	/// </summary>
	public string Rep(string text)
	{
		return text.Replace("%prod%", VelriNex.Math.FormatFiveLength(Prod))
			.Replace("%sumprod%", VelriNex.Math.FormatFiveLength(sumprod))
			.Replace("%maxprod%", VelriNex.Math.FormatFiveLength(maxprod))
			.Replace("%speed%", VelriNex.Math.FormatFiveLength(Speed))
			.Replace("%touch%", touch.ToString("G"))
			.Replace("%level%", (charaLevel + 1).ToString())
			.Replace("%newline%", "\n");
	}

	public void SaveSaveData()
	{
		Set("Prod", Prod);
		Set("sumprod", sumprod);
		Set("maxprod", maxprod);
		Set("boost", boost);
		Set("boostX", boostX);
		Set("energy", energy.ToString("R"));
		Set("touch", touch);
		Set("touchSumProd", touchSumProd);
		Set("touchLevel", touchLevel);
		Set("TouchprodName", TouchprodName);
		Set("charaLevel", charaLevel);
		Set("tensei", tensei);
		Set("firstProdTime", firstProdTime);
		Set("itemStatus", Join(itemStatus));
		Set("itemNum", Join(itemNum));
		Set("itemAnnotation", Join(itemAnnotation));
		Set("achievement", Join(achievement));
		Set("weaponNum", Join(weaponNum));
		Set("weaponStatus", Join(weaponStatus));
		Set("weaponLimit", Join(weaponLimit));
		Set("autoprodNum", Join(autoprodNum));
		Set("autoprodStatus", Join(autoprodStatus));
		Set("autoprodSpeed", Join(autoprodSpeed));
		Set("enemyEncount", enemyEncount);
		Set("enemyBreakOnApp", enemyBreakOnApp);
		Set("enemyBreakOnBack", enemyBreakOnBack);
		Set("enemyDamage", enemyDamage.ToString("R"));
		Set("enemyDestroy", enemyDestroy);
		Set("logID", logID);
		Set("enemyNameLog", string.Join("|", enemyNameLog));
		Set("enemyStatusLog", string.Join("|", enemyStatusLog));
		Set("enemyDamageLog", string.Join("|", enemyDamageLog.Select(d => d.ToString("R")).ToArray()));
		Set("enemyDestroyLog", string.Join("|", enemyDestroyLog.Select(d => d.ToString()).ToArray()));
		Set("onPauseTime", onPauseTime.ToString("R"));
		Set("onResumeTime", onResumeTime.ToString("R"));
		Set("isQuitBack", isQuitBack);
	}

	/// <summary>
	/// Reads the saved state back; what was never saved starts from the tables (itemStatus -1: the
	/// table's status).
	/// </summary>
	void LoadSaveData()
	{
		Memorizer.Load();
		Prod = decimal.Parse(Get("Prod", "0"));
		sumprod = decimal.Parse(Get("sumprod", "0"));
		maxprod = decimal.Parse(Get("maxprod", "0"));
		boost = decimal.Parse(Get("boost", "0"));
		boostX = decimal.Parse(Get("boostX", "1"));
		energy = float.Parse(Get("energy", tableSomething["Energy"][2]));
		damage = float.Parse(tableSomething["Energy"][3]);
		touch = decimal.Parse(Get("touch", "0"));
		touchSumProd = decimal.Parse(Get("touchSumProd", "0"));
		touchLevel = int.Parse(Get("touchLevel", "0"));
		TouchprodName = Get("TouchprodName", TouchprodName);
		charaLevel = int.Parse(Get("charaLevel", "0"));
		tensei = int.Parse(Get("tensei", "0"));
		firstProdTime = Get("firstProdTime", DateTime.Now.ToString("yyyy/MM/dd"));
		itemStatus = Keep("itemStatus", tableItem, row => -1, int.Parse);
		itemNum = Keep("itemNum", tableItem, row => 0, int.Parse);
		itemAnnotation = Keep("itemAnnotation", tableItem, row => "false", s => s);
		achievement = Keep("achievement", tableAchievement, row => 0, int.Parse);
		weaponNum = Keep("weaponNum", tableWeapon, row => 0, int.Parse);
		weaponStatus = Keep("weaponStatus", tableWeapon, row => 0, int.Parse);
		weaponLimit = Keep("weaponLimit", tableWeapon, row => 0, int.Parse);
		autoprodNum = Keep("autoprodNum", tableProd, row => int.Parse(row[5]), int.Parse);
		autoprodStatus = Keep("autoprodStatus", tableProd, row => int.Parse(row[6]), int.Parse);
		autoprodSpeed = Keep("autoprodSpeed", tableProd, row => decimal.Parse(row[4]), decimal.Parse);
		ResetSpeed();
		enemyEncount = int.Parse(Get("enemyEncount", "0"));
		enemyBreakOnApp = int.Parse(Get("enemyBreakOnApp", "0"));
		enemyBreakOnBack = int.Parse(Get("enemyBreakOnBack", "0"));
		enemyDamage = float.Parse(Get("enemyDamage", "0"));
		enemyDestroy = decimal.Parse(Get("enemyDestroy", "0"));
		logID = int.Parse(Get("logID", "0"));
		enemyNameLog = List("enemyNameLog", string.Empty);
		enemyStatusLog = List("enemyStatusLog", string.Empty);
		enemyDamageLog = Array.ConvertAll(List("enemyDamageLog", "0"), float.Parse);
		enemyDestroyLog = Array.ConvertAll(List("enemyDestroyLog", "0"), decimal.Parse);
		onPauseTime = double.Parse(Get("onPauseTime", "0"));
		onResumeTime = double.Parse(Get("onResumeTime", "0"));
		isQuitBack = Get("isQuitBack", "false");
	}

	static void Set(string key, object value)
	{
		Memorizer.SetString(key, Convert.ToString(value));
	}

	static string Get(string key, string value)
	{
		return Memorizer.HasKey(key) ? Memorizer.GetString(key) : value;
	}

	static string Join<T>(Dictionary<string, T> dic)
	{
		return string.Join("|", dic.Select(p => p.Key + ":" + p.Value).ToArray());
	}

	static string[] List(string key, string value)
	{
		return Get(key, string.Join("|", Enumerable.Repeat(value, LOG_SIZE).ToArray())).Split('|');
	}

	/// <summary>
	/// One entry a row of the table, in its order, with the saved values of the rows still there.
	/// </summary>
	static Dictionary<string, T> Keep<T>(string key, DataTable table, Func<string[], T> first, Func<string, T> parse)
	{
		Dictionary<string, T> dic = new Dictionary<string, T>();
		foreach (KeyValuePair<string, string[]> data in table)
		{
			dic.Add(data.Key, first(data.Value));
		}
		foreach (string pair in Get(key, string.Empty).Split('|'))
		{
			string[] kv = pair.Split(':');
			if (kv.Length == 2 && dic.ContainsKey(kv[0]))
			{
				dic[kv[0]] = parse(kv[1]);
			}
		}
		return dic;
	}
}
