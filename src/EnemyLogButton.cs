/*
 * Shows one slot of DataManager's enemy logs, selected by num. Each frame UpdateLog reads that
 * slot's enemy name, sets its icon and a caption with the destroyed amount, and a tap opens a
 * popup describing the enemy. Start must find the children named Icon and LogMes.
 */
using UnityEngine;
using System;

/// <summary>
/// 前回破壊履歴表示ボタンクリック
/// </summary>
public class EnemyLogButton : MonoBehaviour
{
	DataManager DM;
	SpriteRenderer sr;
	SpriteRenderer bgSR;
	SoundManager SM;
	TextMesh tm;

	string key = string.Empty;
	float damage;
	string status;

	string title;
	public string explain;

	public int num;

	GameObject obj;

	void Start()
	{
		DM = DataManager.Instance;
		SM = SoundManager.Instance;
		foreach (Transform child in transform)
		{
			if (child.gameObject.name == "Icon")
			{
				sr = child.GetComponent<SpriteRenderer>();
			}
			else if (child.gameObject.name == "LogMes")
			{
				tm = child.GetComponent<TextMesh>();
			}
		}

		sr.sprite = null;
		bgSR = GetComponent<SpriteRenderer>();
		tm.text = string.Empty;
	}

	void Update()
	{
		if (!UpdateLog())
		{
			return;
		}
	}

	void OnLongTouch()
	{
		bgSR.color = new Color(0.5f, 0.5f, 0.5f, 1f);
	}

	void OnLongTouchEnd()
	{
		bgSR.color = new Color(1f, 1f, 1f, 1f);
	}

	void OnTouch()
	{
		OnLongTouchEnd();

		if (key == string.Empty)
		{
			return;
		}

		status = DM.enemyStatusLog[num];
		damage = DM.enemyDamageLog[num];

		Debug.Log(key);
		title = DM.TableEnemyAt(key)[2];
		explain = DM.TableEnemyAt(key)[3];
        // Column 7 of the enemy row is split on a space, and its second part is parsed as the MP
        // percentage; decimal.Parse throws if that part is missing or not numeric.
        string[] popupEx = { title, "説明:" + explain + "\n" + "最大でＭＰの" + decimal.Parse(DM.TableEnemyAt(key)[7].Split(' ')[1]) + "%を削る\n" , "","false" };
        string path = "ProdScene/EnemyManager/" + key + ".png";
        PopupInit.Instance.OnPopupUpdate(popupEx, path,gameObject, 0);
	}

	public bool UpdateLog()
	{
		//最新更新
		key = DM.enemyNameLog[num];
		// An empty name means the slot has no entry, so the icon and caption are left as they
		// were.
		if (key == string.Empty)
		{
			return false;
		}

		string path = "ProdScene/EnemyManager/" + key + ".png";
		sr.sprite = VelriNex.Util.GetSprite(path, VelriNex.Util.center);

		// Zero or negative amounts show the no-damage caption.
		if (DM.enemyDestroyLog[num] <= 0)
		{
			tm.text = "被害なし";
		}
		else
		{
			decimal sendVal = DM.enemyDestroyLog[num];

			string u = string.Empty;
			// Each step divides by 10,000 and replaces the unit suffix. For 123,456,789 the first
			// step gives 12,345.68 with 万, the second gives 1.23 with 億, and N0 then displays it
			// as 1億.
			if (sendVal >= 10000)
			{
				sendVal /= 10000;
				u = "万";
			}
			if (sendVal >= 10000)
			{
				sendVal /= 10000;
				u = "億";
			}
			if (sendVal >= 10000)
			{
				sendVal /= 10000;
				u = "兆";
			}
			if (sendVal >= 10000)
			{
				sendVal /= 10000;
				u = "京";
			}

			tm.text = "-" + sendVal.ToString("N0") + u + "ＭＰ";
		}
		return true;
	}
}
