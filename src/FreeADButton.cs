/*
 * Button that takes its label from the FreePopup table entry and, on tap, opens the FreePopup
 * prefab once explanation 17 has been shown.
 */
using UnityEngine;
using VelriNex;

public class FreeADButton : MonoBehaviour {
	
	SoundManager SM;
	public GameObject Text;
	
	bool isUpdate;
	
	GameObject obj;
	
	void Start()
	{
		if(Text == null)
		return;
		if(Text.GetComponent<TextMesh>() == null)
		return;
		Text.GetComponent<TextMesh>().text = DataManager.Instance.tableSomething["FreePopup"][1];
	}
	
	void OnLongTouch()
	{
		GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	}
	
	void OnLongTouchEnd()
	{
		GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
	
	void OnTouch()
	{
		OnLongTouchEnd();
		
		if(!ExplainManager.Instance.isExplained[17])
			return;
		
		GameObject FreePopup = (GameObject)Instantiate(Resources.Load("Prefab/FreePopup"));
		// Instantiate names the copy with a "(Clone)" suffix; this resets it to the plain name.
		FreePopup.name = "FreePopup";
	}
}
