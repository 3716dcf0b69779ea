/*
 * Greys its sprite while held and restores it on release or tap; a tap plays a sound only once
 * WeaponButton.isFirstBuy is set.
 */
using UnityEngine;

public class ADButton : MonoBehaviour {
	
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
		
		if(!WeaponButton.isFirstBuy)
			return;
		
		SoundManager.Instance.PlaySE(0);
	}
}
