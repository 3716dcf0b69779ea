/*
 * Rebuilds the value column of the status screen each frame from DataManager's counters, one per
 * line, in the order of the StatusBoard entry in tableSomething. In two-parameter mode every value
 * is shown below a blank first line. Otherwise a value is included only when its label column (2
 * to 10) is non-empty.
 */
using UnityEngine;

/// <summary>
/// 各項目を表示するやつ
/// </summary>
public class StatusBoard : MonoBehaviour
{
	DataManager DM;

	TextMesh TM;
	void Start()
	{

		DM = DataManager.Instance;
		TM = GetComponent<TextMesh>();
	}

	void Update()
	{
		string txt = string.Empty;
		if (Global.isTwoParamater)
		{
			// The leading newline leaves the first row blank, opposite the tensei value and column
			// 1 label on the label board.
			txt += "\n";
			// N1 formats with one decimal place and group separators; G gives the general format.
			txt += DM.sumprod.ToString("N1") + "\n";
			txt += DM.maxprod.ToString("N1") + "\n";
			txt += DM.firstProdTime + "\n";
			txt += DM.touchSumProd.ToString("N1") + "\n";
			txt += DM.touch.ToString("G") + "\n";
			txt += DM.enemyEncount.ToString("G") + "\n";
			txt += DM.enemyBreakOnApp.ToString("G") + "\n";
			txt += DM.enemyBreakOnBack.ToString("G") + "\n";
			txt += DM.enemyDamage.ToString("N1") + "\n";
		}
		else
		{
			//ステータス tableSomething[StatusBoard]

			//開発経験
			if (DM.tableSomething["StatusBoard"][2] != string.Empty)
			{
				txt += DM.sumprod.ToString("N1") + "\n";
			}
			//一番強力な魔法
			if (DM.tableSomething["StatusBoard"][3] != string.Empty)
			{
				txt += DM.maxprod.ToString("N1") + "\n";
			}
			//ほかの人も使えるように
			if (DM.tableSomething["StatusBoard"][4] != string.Empty)
			{
				txt += DM.firstProdTime + "\n";
			}
			//直接詠唱破棄
			if (DM.tableSomething["StatusBoard"][5] != string.Empty)
			{
				txt += DM.touchSumProd.ToString("N1") + "\n";
			}
			//詠唱結果
			if (DM.tableSomething["StatusBoard"][6] != string.Empty)
			{
				txt += DM.touch.ToString("G") + "\n";
			}
			//被害状況
			if (DM.tableSomething["StatusBoard"][7] != string.Empty)
			{
				txt += DM.enemyEncount.ToString("G") + "\n";
			}
			//維持回数
			if (DM.tableSomething["StatusBoard"][8] != string.Empty)
			{
				txt += DM.enemyBreakOnApp.ToString("G") + "\n";
			}
			//破棄回数
			if (DM.tableSomething["StatusBoard"][9] != string.Empty)
			{
				txt += DM.enemyBreakOnBack.ToString("G") + "\n";
			}
			//記憶からの消去回数
			if (DM.tableSomething["StatusBoard"][10] != string.Empty)
			{
				txt += DM.enemyDestroy.ToString("N1") + "\n";
			}
		}

		// If the TextMesh was missing at Start, it is fetched here and the text is applied from
		// the next frame on.
		if (TM == null)
		{
			TM = GetComponent<TextMesh>();
		}
		else
		{
			TM.text = txt;
		}
	}
}
