/*
 * Popup that holds the boost buy buttons. The first update moves it to the camera height, plays
 * its open animation and finds its parts by name. It closes by destroying itself, and after a
 * purchase it pushes local data to the server first. The isAnim flag blocks closing and shaking
 * while an animation runs; OnAnimation or CheckState clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VelriNex;
using VelriNex.UI;

public class BoostPopup : MonoBehaviour
{
	ServerManager SM;
	SoundManager Sm;
	
	public GameObject Popup;
	public GameObject Title;
	public GameObject Desc;
	
	public GameObject[] bt_buy;
	public GameObject bt_close;
	
	Animator animator;
	//アニメ状態
	public bool isAnim;
	public bool isFirstOpen;
	
	int state;
	
	void Start()
	{
		SM = ServerManager.Instance;
		Sm = SoundManager.Instance;
		animator = GetComponent<Animator>();
		isFirstOpen = false;
	}
	
	//データ読み込み、表示用更新
	static Dictionary<string, int> bw;
	
	public void OnPopupUpdate(GameObject targetBuy)
	{
		if(animator == null)
		{
			animator = GetComponent<Animator>();
		}
		
		// Only the first call after opening moves, animates and resets bt_buy; later calls just
		// show the filter again and refresh the references.
		if(!isFirstOpen)
		{
			OnCameraFollow();
		isAnim = true;
		bt_buy = new GameObject[4];
		//再生
		animator.SetBool("open", true);
		isFirstOpen = true;
		SoundManager.Instance.PlaySE(3);
		}
		SMonoBehaviour<FilterManager>.Instance.ShowFilter(-79);
		
		//子オブジェクトからPopupを取得
		foreach(Transform child in transform)
		{
			// Each pass overwrites Popup, so it ends up as the last child.
			Popup = child.gameObject;
		}
		Popup.SetActive(true);
		
		foreach(Transform child in Popup.transform)
		{
			GameObject obj = child.gameObject;
			switch(obj.name)
			{
				case "Title":
				Title = obj;
				break;
				
				case "Explain":
				Desc = obj;
				break;
				
				case "bt_buy1":
				bt_buy[0] = obj;
				break;
				
				case "bt_buy2":
				bt_buy[1] = obj;
				break;
				
				case "bt_buy3":
				bt_buy[2] = obj;
				break;
				
				case "bt_buy4":
				bt_buy[3] = obj;
				break;
				
				case "bt_close":
				bt_close = obj;
				break;
			}
		}
		
	}
	
	//閉じる
	public void OnClose(bool isBuy = false)
	{
		// A close or buy request that comes while an animation runs is dropped, and the popup
		// stays open.
		if(isAnim)
			return;
			
		isFirstOpen = false;
		
		if(isBuy)
		{
			StartCoroutine(Renew());
		}
		else
		{
			SMonoBehaviour<FilterManager>.Instance.HideFilter();
			//終了
			Destroy(gameObject);
		}
	}
	
	IEnumerator Renew()
	{
		yield return StartCoroutine(SMonoBehaviour<ServerManager>.Instance.LocalToServer(false, false));
		SMonoBehaviour<FilterManager>.Instance.HideFilter();
		Destroy(gameObject);
	}
	
	public void OnShake()
	{
		if(isAnim)
			return;
			
		animator.SetBool("shake", true);
		isAnim = true;
		Sm.PlaySE(2);
		// CheckState compares the animator's current state with this hash.
		state = Animator.StringToHash("Base Layer.CantBuy");
		StartCoroutine(CheckState());
	}
	
	//再生を止める
	public void OnAnimation()
	{
		animator.SetBool("open", false);
		animator.SetBool("shake", false);
		isAnim = false;
	}
	
	public void OnCameraFollow()
	{
		transform.position = new Vector3(transform.position.x,
										 Camera.main.transform.position.y,
										 transform.position.z);
	}
	
	IEnumerator CheckState()
	{
		// Clears the shake flag and isAnim every 0.1 s while the CantBuy state plays; if that
		// state has not begun yet, the loop ends at once and isAnim stays true until OnAnimation.
		while(animator.GetCurrentAnimatorStateInfo(0).nameHash == state )
		{
			animator.SetBool("shake", false);
			isAnim = false;
			yield return new WaitForSeconds(0.1f);
		}
	}
}
