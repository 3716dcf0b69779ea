/*
 * Fills its TextMesh once at start with a fixed description and the player's chip count, and
 * blanks the sub-explain text; later chip changes are not shown.
 */
using UnityEngine;
using VelriNex;

public class BoostText : MonoBehaviour
{
	public TextMesh tm;
	public GameObject SubExplain;
	TextMesh Stm;
	void Start()
	{
		tm = GetComponent<TextMesh>();
		tm.text = string.Empty;
		Stm = SubExplain.GetComponent<TextMesh>();
		Stm.text = string.Empty;
		Show();
	}
	
	void Show()
	{
		string str;
		
		//説明文
		str =  "ＭＰが大幅に上がる魔力の結晶。" + "\n";
		str += "ＭＰがぐんと上がる。" + "\n\n";
		
		str += "所持数:" + User.chip + "個";
		GetComponent<TextMesh>().text = str;
	}
}
