using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The tutorial's explanations, from Resources DataFile/Explain (1 text, 2 the explanation that a
/// touch shows next). Every one shown is recorded in isExplained, kept in PlayerPrefs
/// ("isExplained": '1' or '0' a step); at start, the next one of a chain that a restart cut off is
/// shown. The opening story is explanation 0: it counts once the Main scene is reached. The text
/// shows in this object's TextMesh until it is touched.
/// </summary>
public class ExplainManager : SMonoBehaviour<ExplainManager>
{
	public bool isLoaded;
	public bool[] isExplained = new bool[VelriNex.App.MAX_TUTORIAL];
	DataTable tableExplain;
	TextMesh tm;
	BoxCollider2D bc;
	string next = string.Empty;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		tm = gameObject.AddComponent<TextMesh>();
		bc = gameObject.AddComponent<BoxCollider2D>();
		bc.enabled = false;
	}

	void Start()
	{
		tableExplain = new DataTable("DataFile/Explain");
		string record = PlayerPrefs.GetString("isExplained");
		for (int i = 0; i < record.Length; i++)
		{
			isExplained[i] = record[i] == '1';
		}
		//前回の起動で途切れた説明の続きを出す
		foreach (KeyValuePair<string, string[]> row in tableExplain)
		{
			if (isExplained[int.Parse(row.Key)] && row.Value[2] != string.Empty && !isExplained[int.Parse(row.Value[2])])
			{
				Explain(int.Parse(row.Value[2]));
				break;
			}
		}
		isLoaded = true;
	}

	void Update()
	{
		//ストーリーを見てメインに来たら説明0は済み
		if (isLoaded && !isExplained[0] && Application.loadedLevelName == "Main")
		{
			Record(0);
			DataManager DM = DataManager.Instance;
			if (DM.achievement.ContainsKey("story0"))
			{
				DM.achievement["story0"] = 1;
			}
		}
	}

	public void Explain(int n)
	{
		Record(n);
		string[] row = tableExplain[n.ToString()];
		tm.text = row[1].Replace("%newline%", "\n");
		next = row[2];
		bc.enabled = true;
	}

	void OnTouch()
	{
		if (next != string.Empty)
		{
			Explain(int.Parse(next));
			return;
		}
		tm.text = string.Empty;
		bc.enabled = false;
	}

	void Record(int n)
	{
		isExplained[n] = true;
		PlayerPrefs.SetString("isExplained", string.Concat(isExplained.Select(b => b ? "1" : "0").ToArray()));
	}
}
