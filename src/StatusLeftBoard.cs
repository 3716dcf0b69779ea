/*
 * Writes the label column of the status screen each frame from the StatusBoard entry of
 * tableSomething, one label per line. Two-parameter mode lists columns 1 to 10, while the other
 * mode lists columns 2 to 10.
 */
using UnityEngine;

/// <summary>
/// 各項目説明する
/// </summary>
public class StatusLeftBoard : MonoBehaviour
{

	DataManager DM;

	void Start()
	{
		DM = DataManager.Instance;
	}

	void Update()
	{
		var txt = string.Empty;
		if (Global.isTwoParamater)
		{
			// tensei is prepended without a separator, so it shares the first line with the column
			// 1 label.
			txt += DM.tensei;
			txt += DM.tableSomething["StatusBoard"][1] + "\n";
			txt += DM.tableSomething["StatusBoard"][2] + "\n";
			txt += DM.tableSomething["StatusBoard"][3] + "\n";
			txt += DM.tableSomething["StatusBoard"][4] + "\n";
			txt += DM.tableSomething["StatusBoard"][5] + "\n";
			txt += DM.tableSomething["StatusBoard"][6] + "\n";
			txt += DM.tableSomething["StatusBoard"][7] + "\n";
			txt += DM.tableSomething["StatusBoard"][8] + "\n";
			txt += DM.tableSomething["StatusBoard"][9] + "\n";
			txt += DM.tableSomething["StatusBoard"][10] + "\n";
			GetComponent<TextMesh>().text = txt;
		}
		else
		{
			// Every label line is written even when it is empty, whereas StatusBoard drops the
			// value for an empty label.
			txt += DM.tableSomething["StatusBoard"][2] + "\n";
			txt += DM.tableSomething["StatusBoard"][3] + "\n";
			txt += DM.tableSomething["StatusBoard"][4] + "\n";
			txt += DM.tableSomething["StatusBoard"][5] + "\n";
			txt += DM.tableSomething["StatusBoard"][6] + "\n";
			txt += DM.tableSomething["StatusBoard"][7] + "\n";
			txt += DM.tableSomething["StatusBoard"][8] + "\n";
			txt += DM.tableSomething["StatusBoard"][9] + "\n";
			txt += DM.tableSomething["StatusBoard"][10] + "\n";
			GetComponent<TextMesh>().text = txt;
		}

	}
}
