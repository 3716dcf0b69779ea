using UnityEngine;

public class Close : MonoBehaviour {
	
	public GameObject Popup;
	
	void OnTouch()
	{
		// The filter is hidden here even when OnClose returns early during an animation.
		SMonoBehaviour<FilterManager>.Instance.HideFilter();
		Popup.GetComponent<BoostPopup>().OnClose();
	}
}
