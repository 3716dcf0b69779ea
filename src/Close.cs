using UnityEngine;

public class Close : MonoBehaviour {
	
	public GameObject Popup;
	
	void OnTouch()
	{
		// The filter stays while an animation plays, as the popup does (OnClose returns early).
		if(!Popup.GetComponent<BoostPopup>().isAnim)
			SMonoBehaviour<FilterManager>.Instance.HideFilter();
		Popup.GetComponent<BoostPopup>().OnClose();
	}
}
