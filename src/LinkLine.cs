/*
 * Share button. A tap restores its tint, hands the bound share text and URL, the saved title.png
 * path, a second bound URL and a scheme URI for the same image to Intent.Share, then plays sound
 * 1.
 */
using UnityEngine;
using VelriNex;

public class LinkLine : MonoBehaviour
{
	SpriteRenderer sr;
	
	// Use this for initialization
	void Start () {
		sr = GetComponent<SpriteRenderer>();
	}
	
	void OnTouch()
	{
		OnLongTouchEnd();
		
		string text = DataManager.Instance.Rep(Server.GetBind("share_text", 0));
        string url = Server.GetBind("share_url", 0);
        Intent.Share(
            text,
            url,
            Application.persistentDataPath + "/title.png",
            Server.GetBind("facebook_url", 0),
			"line://msg/image/" + Application.persistentDataPath + "/title.png");

		SoundManager.Instance.PlaySE(1);
	}

	void OnLongTouch()
	{
		sr.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	}
	
	void OnLongTouchEnd()
	{
		sr.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
}
