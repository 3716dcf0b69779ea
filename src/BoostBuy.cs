/*
 * A buy button for a boost. Its number, taken from the object name, picks a chip cost and a
 * multiplier. A tap charges the chips through a server sync, then either applies the boost or
 * shakes the popup.
 */
using UnityEngine;
using System.Collections;
using VelriNex;

public class BoostBuy : MonoBehaviour
{
	SoundManager SM;
	//Buy
	public int id;//0 : bt_buy1 - 3 : bt_buy4
	/// <summary>
	/// Indexed by id after Start, so bt_buy3 gives id 2 and costs 80 chips.
	/// </summary>
	int[] cost = new int[4]{20, 40, 80, 160};//総数Chip
	decimal[] gain = new decimal[4]{1,2,3,4};//獲得ＸBoost
	
	void Start()
	{
		SM = SoundManager.Instance;
		id = 0;
		// "bt_buy3" parses to 3; a name that fails to parse leaves id at 0, which the next check
		// discards.
		int.TryParse(gameObject.name.Replace("bt_buy", ""), out id);
		if(id == 0 || (id > cost.Length))//input から外れた場合は破棄
		{
			Destroy(gameObject);
			return;
		}
		id = id - 1;
	}
	
	void OnTouch()
	{
		OnLongTouchEnd();
		StartCoroutine(LateBuy());
	}
	
	IEnumerator LateBuy()
	{
		//初期化
		decimal boosttime;
		decimal.TryParse(Server.GetBind("boosttime", 0), out boosttime);
		decimal boostx;
		decimal.TryParse(Server.GetBind("boostx", 0), out boostx);
		//
		if(User.chip >= cost[id])
		{
			yield return StartCoroutine(ServerManager.instance.ServerToLocal(false));//直ぐに呼ばないとデータずれ
			User.chip -= cost[id];
			yield return StartCoroutine(ServerManager.instance.LocalToServer(false, false));
			SM.PlaySE(7);
		}
		else
		{
			//もしも買えなかったら、警告をだして処理終了
			GameObject.Find("BoostPopup").SendMessage("OnShake");
			yield break;
		}
		//ここまで来れたら購入応対処理を行う
		SMonoBehaviour<DataManager>.Instance.boost = boosttime;
		// A failed parse above leaves boostx at 0; with boostx 2 and id 2 this sets boostX to 2 *
		// 3 = 6.
		SMonoBehaviour<DataManager>.Instance.boostX = boostx * gain[id];
		Debug.Log("a:" + User.chip + "-b:" + cost[id]);
		GameObject.Find("BoostPopup").SendMessage("OnClose", true);
	}
	
	void OnLongTouch()
	{
		GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	}
	
	void OnLongTouchEnd()
	{
		GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
}
