/*
 * On touch, posts to Twitter with text and URL from server binds at index 0. The image is chosen
 * by PopupInit.Instance.shareType: the saved screenshot, the title image, or the achievement
 * image. Any other shareType posts nothing, though App.isPostBoost is still set.
 */
using UnityEngine;
using VelriNex;
using VelriNex.UI;

public class LinkTwitterBoost : MonoBehaviour
{	
	void OnTouch()
	{
		App.isPostBoost = true;
		
		// The text passes through DataManager.Rep, while the URL is posted as bound.
		string text = DataManager.Instance.Rep(Server.GetBind("share_text", 0));
        string url = Server.GetBind("share_url", 0);
        if(PopupInit.Instance.shareType == "screenshot")
        {
        	Intent.OnPostToTwitter(
			text,
            url,
			Application.persistentDataPath + "/Img/src.png");
        }
        else if(PopupInit.Instance.shareType == "server")
        {
        	Intent.OnPostToTwitter(
            	text,
            	url,
            	Application.persistentDataPath + "/title.png");
        }
        else if(PopupInit.Instance.shareType == "achievement")
        {
        	// For achievements the large "L" version of the image is used when it can be loaded,
        	// and otherwise the normal one is used.
        	string pathL = PopupInit.Instance.path.Replace(".png", "L.png");
        	Debug.Log(pathL);
        	// The sprite is loaded only to test whether the L file exists.
        	Sprite sprite = Util.GetSprite(pathL, Util.center);
        	if(sprite != null)
        	Intent.OnPostToTwitter(
			text,
            url,
			Application.persistentDataPath + "/Img/" + pathL);
        	else
        	Intent.OnPostToTwitter(
			text,
            url,
			Application.persistentDataPath + "/Img/" + PopupInit.Instance.path);
			
        }
	}

}
