/*
 * Opens the boost purchase popup from a button. Start caches the managers and runs Init, which
 * polls DataManager.isLoadedAll every 0.1 s and then sets isUpdate; until then Update and OnTouch
 * do nothing. OnTouch resets the tint and refuses while a boost is active. It then starts a
 * server-to-local sync, instantiates the popup and hands it this button through OnPopupUpdate.
 */
using UnityEngine;
using System.Collections;
using VelriNex;

public class BoostStart : MonoBehaviour
{
	SpriteRenderer SR;
	DebugButton DB;
	
	bool isUpdate;
	
	DataManager DM;
	
	void Start()
	{
		DM = DataManager.Instance;
		SR = GetComponent<SpriteRenderer>();
		DB = DebugButton.Instance;
		isUpdate = false;
		StartCoroutine(Init());
	}
	
	IEnumerator Init()
	{
		while(!DM.isLoadedAll)
		{
			yield return new WaitForSeconds(0.1f);
		}
		isUpdate = true;
	}
	
	void Update()
	{
		if(!isUpdate)
		{
			return;
		}
		
		// Dims the button while a boost is active.
		if(DataManager.Instance.boost > 0)
		{
			SR.color = new Color(0.1f, 0.1f, 0.1f, 0.5f);
		}
		else
		{
			SR.color = Color.white;
		}
	}
		
	
	void OnTouch()
	{
		//init for nomal
			OnLongTouchEnd();
		//
		if(!isUpdate)
		{
			return;
		}
		if(DataManager.Instance.boost > 0)
		{
			return;
		}
		
		// The popup opens only after WeaponButton.isFirstBuy is set.
		if(!WeaponButton.isFirstBuy)
		{
			return;
		}
		
		// This call is not awaited, so the popup may open before the server data arrives.
		StartCoroutine(ServerManager.Instance.ServerToLocal(false));
		
		GameObject BoostPopup = (GameObject)Instantiate(Resources.Load("PurchaseScene/BoostStart/BoostPopup"));
		BoostPopup.name = "BoostPopup";
		BoostPopup.SetActive(true);
		
		// The popup receives this button's GameObject as the message argument.
		BoostPopup.SendMessage("OnPopupUpdate", gameObject);
	}
	
	void OnBuy()
	{
		
		Debug.Log(User.chip);
		if(User.chip < 20)
		{
			return;
		}
		
		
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
