using UnityEngine;
using VelriNex;

/// <summary>
/// The popup of items, weapons, shares, the review, achievements and the enemy log. Its objects
/// are found by name below this one (a layout): Window (active while open) holding Title, Text1
/// and Text2 (TextMesh), Icon (SpriteRenderer), the buttons bt_buy, bt_ok, bt_open and bt_share
/// (the one that mes[3] names is shown) and bt_close. The buttons are UtilButtons that send
/// "OnBuy" or "OnClose" to this object; this object has an Animator (open, shake).
/// </summary>
public class PopupInit : SMonoBehaviour<PopupInit>, IRecieverMessage
{
	/// <summary>
	/// The picture that a share from this popup sends: "achievement" (the icon at path),
	/// "screenshot", or "server" (the title picture from the server).
	/// </summary>
	public string shareType = "server";
	public string path = string.Empty;
	GameObject target;
	Transform window;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		window = transform.Find("Window");
		window.gameObject.SetActive(false);
	}

	/// <summary>
	/// mes: title, two texts and the button ("buy", "ok", "open", "false" for none, or a share
	/// type for the share button); the button sends OnBuy to target. status 0 shows the icon, others
	/// its silhouette.
	/// </summary>
	public void OnPopupUpdate(string[] mes, string iconPath, GameObject target, int status)
	{
		this.target = target;
		path = iconPath;
		shareType = (mes[3] == "achievement" || mes[3] == "screenshot") ? mes[3] : "server";
		if (!window.gameObject.activeSelf)
		{
			window.gameObject.SetActive(true);
			GetComponent<Animator>().SetBool("open", true);
			FilterManager.Instance.ShowFilter(-79f);
			SoundManager.Instance.PlaySE(3);
		}
		window.Find("Title").GetComponent<TextMesh>().text = mes[0];
		window.Find("Text1").GetComponent<TextMesh>().text = mes[1];
		window.Find("Text2").GetComponent<TextMesh>().text = mes[2];
		SpriteRenderer icon = window.Find("Icon").GetComponent<SpriteRenderer>();
		icon.sprite = Util.GetSprite(iconPath, Util.center);
		icon.color = (status == 0) ? Color.white : Color.black;

		string button = (mes[3] == "buy" || mes[3] == "ok" || mes[3] == "open") ? "bt_" + mes[3] : "bt_share";
		if (mes[3] == "false")
		{
			button = string.Empty;
		}
		foreach (string name in new string[] { "bt_buy", "bt_ok", "bt_open", "bt_share" })
		{
			window.Find(name).gameObject.SetActive(name == button);
		}
	}

	/// <summary>
	/// After a purchase (isBuy) the state is saved before the popup closes.
	/// </summary>
	public void OnClose(bool isBuy)
	{
		if (isBuy)
		{
			DataManager.Instance.SaveSaveData();
			Memorizer.Save();
		}
		window.gameObject.SetActive(false);
		FilterManager.Instance.HideFilter();
	}

	public void OnShake()
	{
		GetComponent<Animator>().SetBool("shake", true);
		SoundManager.Instance.PlaySE(2);
	}

	void OnAnimation()
	{
		GetComponent<Animator>().SetBool("open", false);
		GetComponent<Animator>().SetBool("shake", false);
	}

	public void OnRecieve(string callFuncName, GameObject sender, string param)
	{
		if (callFuncName == "OnBuy")
		{
			target.SendMessage("OnBuy");
		}
		else if (callFuncName == "OnClose")
		{
			OnClose(false);
		}
	}
}
