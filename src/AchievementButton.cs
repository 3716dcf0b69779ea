/*
 * Turns an achievement entry into a touchable button: the parent object's name is the key into
 * DataManager's achievement table, and its title, explanation and type are read only after
 * DataManager reports that every table is loaded. A tap opens a PopupInit popup with an "ok"
 * button for the two story keys and an "achievement" button for all others. OnBuy either jumps to
 * a story scene for type 4 or shares text, a link and an image chosen by the popup's share type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementButton : MonoBehaviour
{
	DataManager DM;
	SoundManager SM;

	string key;
	string title, explain;
	public GameObject Icon;
	private string iconPath;
	bool isUpdate;
	private int type;

	GameObject obj;

	void Start()
	{
		SM = SoundManager.Instance;

		// The row key comes from the parent's name, so that name must match a key in the
		// achievement table.
		key = transform.parent.gameObject.name;
		DM = DataManager.Instance;
		iconPath = Icon.GetComponent<SpriteSetting>().path;

		StartCoroutine(Init());
	}

	IEnumerator Init()
	{
		// Polls every 0.1 seconds until all data is loaded; taps before then do nothing because
		// isUpdate is still false.
		while (!DM.isLoadedAll)
		{
			yield return new WaitForSeconds(0.1f);
		}

		// データロード終了
		title = (DM.tableAchievement[key])[1];
		// The row's columns are 1 for the title, 2 for the explanation and 3 for an integer type;
		// int.Parse throws if column 3 is not an integer.
		explain = (DM.tableAchievement[key])[2];
		type = int.Parse((DM.tableAchievement[key])[3]);
		isUpdate = true;
	}

	void OnLongTouch()
	{
		GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
	}

	void OnLongTouchEnd()
	{
		GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
	}

	void OnTouch()
	{
		OnLongTouchEnd();
		if (!isUpdate)
		{
			return;
		}

		// The story0 and story1 entries get an "ok" popup; every other key gets the "achievement"
		// variant.
		if (key != "story0" && key != "story1")
		{
            string[] pupEx = { title + "", explain + "", "", "achievement" };
            PopupInit.Instance.OnPopupUpdate(pupEx, iconPath, gameObject, 0);
		}
		else
		{
            string[] pupEx = { title + "", explain + "", "", "ok" };
            PopupInit.Instance.OnPopupUpdate(pupEx, iconPath, gameObject, 0);
		}
	}

	void OnBuy()
	{
		// Type 4 rows hold a story number in column 4, so the story scene is loaded and the popup
		// is closed.
		if (type == 4)
		{
            StoryManager.Instance.ChangeStoryScene(int.Parse((DM.tableAchievement[key])[4]));
            PopupInit.Instance.OnClose(false);
            SM.PlaySE(1);

		}
		else
		{
			// Every other type shares. The share text comes from a server binding and is passed
			// through DataManager.Rep, and the link comes from a second binding.
			VelriNex.App.isPostBoost = true;
			string title = DataManager.Instance.Rep(VelriNex.Server.GetBind("share_text"));
			string url = VelriNex.Server.GetBind("share_url");

            // The image file depends on PopupInit's share type. Any other value shares nothing,
            // but the sound still plays.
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
                // A larger image is tried first by inserting L before .png, so a.png becomes
                // aL.png. If that sprite cannot be loaded, the popup's own image is shared
                // instead.
                string path = PopupInit.Instance.path.Replace(".png", "L.png");
                Debug.Log(path);
                Sprite sp = VelriNex.Util.GetSprite(path, VelriNex.Util.center);

                if (sp != null)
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

            SM.PlaySE(1);
		}
	}
}
