/*
 * Opens a share confirmation popup on tap and, in OnBuy, sends share text, a URL and an image
 * through Intent.Share. OnBuy chooses the image from PopupInit.Instance.shareType and
 * PopupInit.Instance.path, so it relies on state held by the popup singleton. The long-touch
 * handlers only dim and restore the sprite.
 */
using UnityEngine;

/// <summary>
/// シェアボタン
/// </summary>
public class ShareButton : MonoBehaviour
{
	DataManager DM;
	SoundManager SM;

	bool isUpdate;

	GameObject obj;

	void Start()
	{
		DM = DataManager.Instance;
		SM = SoundManager.Instance;
	}

	void OnLongTouch()
	{
		// Long press tints the sprite to 50% grey; OnTouch calls OnLongTouchEnd first, so the tint
		// clears on release.
		GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
	}

	void OnLongTouchEnd()
	{
		GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
	}

	void OnTouch()
	{
		OnLongTouchEnd();
		// The fourth entry "ok" matches what AchievementButton passes for story achievements, not
		// its "achievement" value.
		string[] popupEx = { "シェアする", "SNSにシェアする", string.Empty, "ok" };
        string path = "PurchaseScene/Share/Share/TwitterIcon.png";
        PopupInit.Instance.OnPopupUpdate(popupEx,path,gameObject, 0);
	}

	void OnBuy()
	{
		// Sets the same flag as the achievement share before the intent.
		VelriNex.App.isPostBoost = true;
		// Only the share text goes through DataManager.Rep; the URL and Facebook link are passed
		// unchanged.
		string title = DataManager.Instance.Rep(VelriNex.Server.GetBind("share_text"));
		string url = VelriNex.Server.GetBind("share_url");

        // The image sent depends on the share type: a saved screenshot, a title image, or the
        // achievement icon.
        if (PopupInit.Instance.shareType == "screenshot")
        {
            Intent.Share(title,
                         url,
                         Application.persistentDataPath + "/Img/src.png",
                         VelriNex.Server.GetBind("facebook_url"), 
                         "line://msg/image/" + Application.persistentDataPath + "/Img/src.png");
        }
        else if (PopupInit.Instance.shareType == "server")
        {
            Intent.Share(title,
                         url,
                         Application.persistentDataPath + "/title.png",
                         VelriNex.Server.GetBind("facebook_url"),
                         "line://msg/image/" + Application.persistentDataPath + "/title.png");
        }
        else if (PopupInit.Instance.shareType == "achievement")
        {
            // Tries the large "L" icon first and falls back to the plain icon path if that sprite
            // is missing.
            string path = PopupInit.Instance.path.Replace(".png", "L.png");
            Debug.Log(path);
            // The sprite is loaded only so the null check can test whether the large icon exists.
            Sprite sp = VelriNex.Util.GetSprite(path, VelriNex.Util.center);

            if(sp != null)
            {
                Intent.Share(title,
                             url,
                             Application.persistentDataPath + "/Img/" + path,
                             VelriNex.Server.GetBind("facebook_url"),
                             "line://msg/image/" + Application.persistentDataPath + "/Img/" + path);
            }
            else
            {
                Intent.Share(title,
                             url,
                             Application.persistentDataPath + "/Img/" + PopupInit.Instance.path,
                             VelriNex.Server.GetBind("facebook_url"),
                             "line://msg/image/" + Application.persistentDataPath + "/Img/" + PopupInit.Instance.path);   
            }
        }
		// Sound effect 1 plays even when shareType matches no branch and nothing is shared.
		SM.PlaySE(1);
	}
}
